/*
 * Makes the parent walker breathe fire at a player standing in this trigger, at most once every
 * 1.5 seconds, spawning the fire over the network, switching the parent's texture and sending the
 * fire its direction.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GunZilla : MonoBehaviour
{
	public GameObject Fire;


private float firewait;

public  Texture grr;
	void   OnTriggerStay(Collider c)
	{

if (c.tag=="Player")
{
	if (firewait > 1.5f)
{
if (c.networkView.isMine) {
firewait = 0;
Vector3 p = transform.position;
						if (((walkaround)transform.parent.GetComponent(typeof(walkaround))).left)
							p.x += 2;
						else
							p.x -= 2;

						// Random.Range with ints excludes the maximum, so the drop is 3 or 4
						// units.
						p.y -=UnityEngine.Random.Range(3,5);
						transform.parent.renderer.material.SetTexture("_MainTex" , grr);
						GameObject g = Network.Instantiate(Fire, p, transform.rotation, 0) as GameObject;

						g.networkView.RPC("leftright", RPCMode.All,
						                  !((walkaround)
						      
						  transform.parent.GetComponent(typeof(walkaround))).left);

}

}
}
	}
	
	
	

void   Update()
{
	firewait += Time.deltaTime;
}

}
