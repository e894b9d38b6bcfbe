/*
 * An enemy that fires and wanders. Every 1.5 seconds each peer shows the grr texture, while only
 * the server network-instantiates Fire two units left of it at a random height. Each second the
 * two walk textures alternate. On the owning peer, each physics step applies gravity and random
 * steering, then moves it through the CharacterController. Each Die call plays ouch and lowers
 * dmg, and reaching zero runs Hurt.
 */
using UnityEngine;

public class Dragon : MonoBehaviour {
	
	public GameObject Fire;
	private float firewait;
	private float aniwait;
	public Texture walk1;
	public Texture walk2;
	public Texture grr;
	
	public GameObject savetxt;
	
	public float speed =4;
	public float gravity = 800;
	public float jumphgt = 10;
	public float jumpSpeed = 12;
	private float thisjump;
	private float wcount;
	private bool ani;
	
	private bool Bounce;
	private Vector3 movedirection = Vector3.zero;
	private CollisionFlags flags;
	
	public int dmg = 100;
	
	public AudioClip ouch;
	
	public virtual void Update () {
		firewait += Time.deltaTime;
		if (firewait > 1.5f) {
			firewait =0;
			renderer.material.SetTexture("_MainTex", grr);
			if(Network.isServer){
				Vector3 spos = transform.position;
				spos.x = spos.x - 2;
				spos.y = spos.y + Random.Range(-1.5f,1.5f);
				Network.Instantiate(Fire, spos, transform.rotation,0);
			}
		}
		if (aniwait > 0) aniwait -= Time.deltaTime;
	}
	
	public virtual void FixedUpdate () {
		wcount += Time.fixedDeltaTime;
		if (wcount >= 1)
		{
			if (ani) renderer.material.SetTexture("_MainTex", walk1);
			else renderer.material.SetTexture("_MainTex", walk2);
			wcount = 0;
			ani = !ani;
		}
		
		if(networkView.isMine){
			CharacterController controller = (CharacterController)GetComponent(typeof(CharacterController));
			bool isonflr = (flags & CollisionFlags.Below)!=0;
			if (!isonflr) movedirection.y -= gravity * Time.deltaTime;
			else movedirection.y = 0;
			int rndm = Random.Range(0,100);
			if (rndm==0) Bounce = true;
			else Bounce = false;
			
			int rndm2 = Random.Range(0,100);
			// Out of 0 to 99, values below 20 (20%) set x to 1, values above 70 (29%) set it to
			// -1, and the rest keep the last x; a roll of 0 above gives a 1% bounce.
			if (rndm2 < 20) movedirection.x = 1;
			else if (rndm2 >70) movedirection.x = -1;
			
			if(isonflr && Bounce){
				Bounce = false;
				thisjump = 0;
				movedirection.y = jumpSpeed;
			}
			else if (jumphgt > thisjump)
			{
				thisjump+= Time.fixedDeltaTime;
				movedirection.y = jumpSpeed;
			}
			flags = controller.Move(movedirection * Time.deltaTime);
		}
	}
	
	public virtual void Die () {
		
		AudioSource.PlayClipAtPoint(ouch,this.transform.position);
		dmg--;
		
		if (dmg == 0) Hurt();
	}
	
	public virtual void Hurt () {
		GameObject.FindWithTag("NetCom").SendMessage("StopMusic");
		Network.Destroy(this.gameObject);
		savetxt.SendMessage("Activate");
	}
	
	
}
