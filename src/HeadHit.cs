/*
 * Breaks the first object named Brick that enters this trigger: particles appear at once, then
 * after 0.1 seconds a sound plays and the brick is destroyed.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HeadHit : MonoBehaviour
{
	public GUIText debuggy;
	public AudioClip tingsound;

	public ParticleAnimator party;


	private string hitname;
	public bool onebrickhit;
	
	public   HeadHit()
	{
		
		hitname = String.Empty;
	}
	

	public  IEnumerator OnTriggerEnter(Collider What)
	{
		hitname = What.gameObject.name;
		
		if (hitname == "Brick")
		{
			if (!onebrickhit)
			{
				
					// Set before the wait, so a second brick entering during it is ignored.
					onebrickhit = true;
				Instantiate(party,What.transform.position,What.transform.rotation);
				yield return new WaitForSeconds(0.1f);

				AudioSource.PlayClipAtPoint(tingsound, transform.position);
				Destroy(What.gameObject);
			}
			
		}
	}
	

}
