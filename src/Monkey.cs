/*
 * Drives a networked enemy through three phases: an idle animation, a throw, and a one-second
 * recovery. Only the server ends the idle phase on a random timer, tells NetCom with Deflicker,
 * and spawns the projectile. Clients enter the throw through NoBreakify. Shell hits from locally
 * owned colliders cost health, and at zero a buffered Kill RPC goes through NetCom.
 */
using UnityEngine;

public class Monkey : MonoBehaviour {
	public Texture throwtexture;
	public Texture angry1;
	public Texture angry2;

	public GameObject[] throwables;
	
	private int phase;
	private float monkeytime;
	private float anitime;
	bool aniswitch;
	
	
	
	GameObject NCom;
	float randomtime = 1;
	
	public AudioClip splat;
	public ParticleAnimator blood;
	public int HP = 10;
	
	
	public virtual void Awake () {
		NCom = GameObject.FindGameObjectWithTag("NetCom");
	}
	public virtual void Update () {
		monkeytime += Time.deltaTime;
		if(phase == 0) {
			if(Network.isServer) {
				if(monkeytime > randomtime) {
					phase = 1;
					NCom.SendMessage("Deflicker",this.name);
					monkeytime = 0;
					// Integer arguments give 1 or 2 seconds, because the upper bound is exclusive.
					randomtime = UnityEngine.Random.Range(1, 3);
				}
			}
			anitime += Time.deltaTime;
			if(anitime > .2f) {
				anitime = 0;
				// The sprite is mirrored only on every other 0.2-second tick, when angry1 is
				// shown.
				aniswitch = !aniswitch;
				if(aniswitch) {
					Vector3 scale = transform.localScale;
					scale.x = -scale.x;
					transform.localScale = scale;
					renderer.material.mainTexture = angry1;
				} else {
					renderer.material.mainTexture = angry2;
				}
			}
		}
		
		if(phase == 1) {
			Vector3 throwscale = transform.localScale;
			throwscale.x = -8;
			transform.localScale = throwscale;
			renderer.material.mainTexture = throwtexture;
			phase = 2;
			if(Network.isServer) {
				GameObject g = (GameObject)Network.Instantiate(throwables[0],transform.position + new Vector3(4.5f,0,0),transform.rotation,0);
				g.networkView.RPC("Direction", RPCMode.All,-1f);
			}
		}
		
		if(phase == 2) {
			if(monkeytime > 1) {
				phase = 0;
				monkeytime = 0;
			}
		}
	}
	
	public virtual void NoBreakify () {
		if(!Network.isServer) {
			phase = 1;
		}
	}
	
	public virtual void OnTriggerEnter(Collider c) {
		// The Kill RPC is sent on any owned contact once HP is zero or less, not only on a Shell
		// hit.
		if(c.networkView.isMine) {
			if(c.tag == "Shell") {
				HP --;
				Network.Instantiate(blood, transform.position, transform.rotation, 0);
				AudioSource.PlayClipAtPoint( splat , transform.position);
			}
			if(HP <= 0) {
				NCom.networkView.RPC("Kill",RPCMode.AllBuffered,this.name);
			}
		}
	}
	
	public virtual void NetDie () {
		Destroy(this.gameObject);
		GameObject.FindWithTag("NetCom").SendMessage("StopMusic");
	}
}
