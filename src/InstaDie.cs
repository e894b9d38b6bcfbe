/*
 * Kills any collider tagged Player that enters this trigger by sending it PlayerDie.
 */
using UnityEngine;

[System.Serializable]
public class InstaDie : MonoBehaviour
{
	
	void   OnTriggerEnter(Collider c)
	{
                                             if (c.tag=="Player") {
                                                         c.SendMessage("PlayerDie");
                                           }
                       }
}
