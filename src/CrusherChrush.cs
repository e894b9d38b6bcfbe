/*
 * A crusher moved by its CharacterController. Once a player stays in its trigger, each physics
 * step moves it 0.5 units along its local up axis until the move reports a collision. It then
 * plays a sound, switches to the asleep texture and tweens back over 2 seconds with iTween. The
 * tween's oncomplete calls derock, which clears retract so the trigger can fire again.
 */
using UnityEngine;
using System.Collections;

public class CrusherChrush : MonoBehaviour {

	public Vector3 startpos;
	public CharacterController cc;	
	
	public Texture awake;
	public Texture asleep;
	public bool rockin;
	public bool retract;
	public float crushspeed= 1;
	private float why = 1;
	private CollisionFlags flags;
	
	public Hashtable ht = new Hashtable();
	
	public AudioClip sound;
	
	public virtual void Start () {
		iTween.Init(gameObject);
		startpos = transform.position;
		cc = (CharacterController)gameObject.GetComponent(typeof(CharacterController));
		// ht holds a boxed copy of startpos, so the tween target stays at the Start position even
		// after OnTriggerStay updates startpos.
		ht.Add("position", startpos);
		ht.Add("time", 2);
		ht.Add("oncomplete","derock");
		ht.Add("easetype", "easeInExpo");
	}

	public virtual void FixedUpdate () {
		
		if (rockin) flags = cc.Move(transform.TransformDirection(new Vector3(0, .5f, 0)));
		
		bool isonflr = (flags & CollisionFlags.Below)!=0;
		bool isside = (flags & CollisionFlags.Sides)!=0;
		bool isabove = (flags & CollisionFlags.Above)!=0;
		
		
		if (isonflr || isside || isabove) if(rockin) {
			retract = true;
			AudioSource.PlayClipAtPoint(sound,this.transform.position);
			iTween.MoveTo (this.gameObject, ht);
			
			rockin = false;
			renderer.material.SetTexture("_MainTex", asleep);
		}
	}

	public virtual void OnTriggerStay (Collider c) {
		if(c.tag == "Player" && !rockin && !retract){
			rockin = true;
			startpos = transform.position;
			renderer.material.SetTexture("_MainTex", awake);
		}
	}
	
	public virtual void derock () {retract = false;}
	
	public virtual void OnCollisionStay (Collision collision) {
		if(rockin){
			Debug.Log("Hit SOmthin ");
			retract=true;
			rockin=false;
			AudioSource.PlayClipAtPoint(sound,this.transform.position);
		}
	}
	

}
