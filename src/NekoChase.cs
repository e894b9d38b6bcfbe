/*
 * On the owning peer, a Player entering the trigger starts the NekoPolice chase and its audio, and
 * a Player leaving ends it. Either event sets wait, which blocks both triggers until FixedUpdate
 * has counted ttn seconds, 5 by default. An exit during that time therefore leaves the chase
 * running.
 */
using UnityEngine;

public class NekoChase : MonoBehaviour {
	public bool wait;
	public float wt;
	public float ttn;
	public NekoChase()
	{
		ttn = 5;
	}
	public virtual void OnTriggerEnter(Collider c) {
		if(gameObject.networkView.isMine) {
			if(c.CompareTag("Player") && !wait) {
				NekoPolice d = (NekoPolice) gameObject.GetComponent(typeof(NekoPolice));
				d.Chase(c.gameObject);
				wait = true;
				audio.Play();
			}
		}
	}
	public virtual void OnTriggerExit(Collider c) {
		if(gameObject.networkView.isMine) {
			if(c.CompareTag("Player") && !wait) {
				NekoPolice d = (NekoPolice) gameObject.GetComponent(typeof(NekoPolice));
				d.ChasePlayer = null;
				wait = true;
				audio.Stop();
			}
		}
	}
	public virtual void FixedUpdate () {
		if(gameObject.networkView.isMine) {
			if(wait) {
				wt += Time.deltaTime;
				if(wt >= ttn){
					wait = false;
					wt = 0;
				}
			}

		}
	}
	public virtual void Main () {
	
	}
}
