/*
 * Hides the hides objects while this client's own player is inside the trigger and shows them
 * again on exit; other players' movements change nothing locally.
 */
using UnityEngine;

[System.Serializable]
public class HideOnTrigger : MonoBehaviour
{

	public  GameObject[]  hides;
	void   OnTriggerEnter(Collider c)
	{		
		if (c.tag=="Player")
			{
					if (c.gameObject.networkView.isMine)
				{
				foreach(GameObject h in hides)
		{
						h.SetActiveRecursively(false);
			                    }
}
		}
	}
	
	void   OnTriggerExit(Collider c)
	{		if (c.tag=="Player")
			{
				if (c.gameObject.networkView.isMine)
				{
			foreach(GameObject h in hides)
			{
				h.SetActiveRecursively(true);
			}
}

		}
	}
}
