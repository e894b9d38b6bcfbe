/*
 * On every collision, shows the other object's tag in a debug text. When that tag is BadGuy, moves
 * the parent to z 5.
 */
using UnityEngine;

[System.Serializable]
public class BodyHit : MonoBehaviour {
	
	
	public GUIText debuggy;
	public AudioClip tingsound;
	public ParticleAnimator party;
	private string hitname = string.Empty;
	public bool onebrickhit = false;
	
	public void OnCollisionEnter(Collision collision) {
		
		hitname = collision.gameObject.tag;
		
		debuggy.text = hitname;
		if (hitname == "BadGuy")
		{
			
			if (onebrickhit == false)
			{
				onebrickhit = true;
				// The position is a struct copy, so the change only applies once it is written
				// back.
				Vector3 pos = transform.parent.position;
				pos.z = 5;
				transform.parent.position = pos;
				
				
				onebrickhit = false;
			}
			
		}
		
	}
}
