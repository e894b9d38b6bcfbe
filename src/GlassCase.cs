/*
 * A breakable glass case that counts hits from fireballs or brick smashes on the server, flashes
 * green-less while hit, and finally explodes. A hit never changes state directly: Die sends a
 * buffered "Kill" RPC through the NetCom object with this object's name, and NetDie holds the
 * server-side logic that counts HP down. blink, flickercount and flicker are shared state: NetDie
 * starts a flash and FixedUpdate plays it out and tidies up after it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GlassCase : MonoBehaviour
{

	public bool blink;
	public GameObject explodeeffect;
	/// <summary>
	/// Hits the case survives: with HP 10, nine hits bring it to 1 and the tenth takes the else
	/// branch that destroys it.
	/// </summary>
	public int HP = 10;
	/// <summary>
	/// Set once the case is destroyed, so any later NetDie call does nothing.
	/// </summary>
	private bool dead;
	public bool epic;
	public GameObject LevelTxt;
	
	void Start()
	{
	
	}
	
	void   OnCollisionEnter(Collision collision)
	{
		string s = collision.gameObject.tag;
		switch(s)
		{
		case "FireBall":
			Die();
		break;
		}
	}



	void   BrickSmash()
	{
		Die();
	}

	void   Die()
	{
		// Passing gameObject.name lets receivers find this object by name; AllBuffered also
		// replays the call for clients that join later.
		GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("Kill", RPCMode.AllBuffered, gameObject.name);
	
	}



	IEnumerator  NetDie()
	{
		
                                     // Only the server counts hits, and the dead flag stops a
                                     // second explosion if more calls arrive afterwards.
                                     if (Network.isServer && !dead) {
                                                  if (HP >1)
                                                 {
                                                        
                                                        	HP--;
                                                        	blink = true;
                                                        	// Resetting the count restarts the flash, so a hit
                                                        	// during a flash extends it.
                                                        	flickercount = 0;
                                                        	audio.Play();
                                                 }
                                                  
                                                else   {
                                                                 // Disabling stops FixedUpdate, but this coroutine
                                                                 // keeps running through the steps below.
                                                                 enabled = false;


                                                                
                                                                 Network.Instantiate(explodeeffect, transform.position, transform.localRotation, 0);
   									
                                                                  dead = true;
                                                                 if (epic)
                                                                  {
                                                                  GameObject.Find("EPICASAUR").SetActiveRecursively(false);
                                                                 // The only yield in the method, so only the epic
                                                                 // path spans more than one frame.
                                                                 yield return new WaitForSeconds(1);
                                                                  Debug.Log("Warping To Final Princess");
                                                                GameObject lt = Network.Instantiate(LevelTxt, new Vector3(0.5f,0.5f,11), transform.rotation, 0) as GameObject;
										lt.networkView.RPC("settext", RPCMode.All, "Final Princess");
								 		GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("LoadLevel", RPCMode.AllBuffered, "FinalPrincess", "Final Princess");                                                            
                                                                  }
                                                                 // Sent without DontRequireReceiver, so a component
                                                                 // on this object is expected to handle nuke.
                                                                 SendMessage("nuke");
                                                            
                                                           
                                                          }
                                      }
                                    
                      }
                  
                   bool flicker;
                  int  flickercount;


                 void   FixedUpdate()
                {
                     if (blink)
                    {
                           flickercount++;
                             // Fixed steps 1 to 10 after a hit toggle flicker, setting green to 0
                             // and 1 in turn; step 11 ends the blink.
                             if (flickercount >10)
                            {
                                      blink = false; 
                             }
                            else
                           {
                                flicker = !flicker;
                               if (flicker)
                                 {
                                   
                                       	Color c = renderer.material.color;
                                        c.g = 0;
                                        renderer.material.color = c;
                              }
                               else
                             {
                                          	Color c = renderer.material.color;
                                           c.g = 1;
                                            renderer.material.color = c;
                               }
                 }
				 }

                else if (flicker)
				{
                     // If the blink ended with green still at 0, this restores it to 1 on the
                     // following fixed step.
                     flicker = false;
				 	Color c = renderer.material.color;
					c.g = 1;
					renderer.material.color = c;
				}
}
}
