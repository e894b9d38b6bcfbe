/*
 * A carried shell that calls Die on any tagged object it touches; on the server, after timetodrop
 * seconds it tells other clients to remove the shell, spawns a snail and destroys itself.
 */
using System;
using UnityEngine;

[System.Serializable]
public class HeldShell : MonoBehaviour
{
	private bool toast;
	
	public GameObject Snail;
	public GameObject Shell;
	public float timetodrop =  10;
	private float timestill;
	



	void  OnTriggerEnter(Collider other)
	{
		 
		// Untagged colliders are ignored, and toast stops hits once the shell is dropped.
		if (other.gameObject.tag != "Untagged")
		{
			if (!toast)
			{
				
				Debug.Log("Held Shell Thwack");
				other.gameObject.SendMessage("Die", SendMessageOptions.DontRequireReceiver);
			}
		  
 
 
	}
	}
	
	void   ToastMe()
	{
		toast = true;
		enabled = false;
		Destroy(gameObject);
	}
	
	void   Update()
	{
		if (Network.isServer)
		{
			timestill += Time.deltaTime;
			gameObject.tag = "Shellx";
			if (timestill>timetodrop)
			{
				if (!toast)
				{
					
					transform.parent.networkView.RPC("NukeShell", RPCMode.OthersBuffered);
					Network.Instantiate(Snail, transform.position, transform.rotation, 0);
					ToastMe();
				}
				
			}
		
		
		}
		
	}
	
}
