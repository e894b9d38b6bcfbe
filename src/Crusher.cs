/*
 * When a player stays in its trigger, the crusher shows the awake texture and moves crushy from
 * this position toward trans2 over 1/crushspeed seconds, then plays a sound. It then moves back
 * six times slower and switches to the asleep texture. The crushing and uncrush flags block a new
 * start until it has fully returned.
 */
using UnityEngine;

public class Crusher : MonoBehaviour{

	private bool crushing = false;
	private bool uncrush = false;
	private float why;
	public Texture awake;
	public Texture asleep;
	public float crushspeed = 6;
	public AudioClip sound;
	
	public Transform trans2;
	private Vector3 pos2;
	public GameObject crushy;
	
	public virtual void OnTriggerStay (Collider c) {
		if(c.tag == "Player" && !crushing && !uncrush){
			crushing = true;
			crushy.renderer.material.SetTexture("_MainTex", awake);
		}
	}

	public virtual void Awake () {
		pos2 = trans2.position;
	}

	public virtual void Update () {
		if(crushing){
			why += Time.deltaTime * crushspeed;
			if (why >= 1){
				crushing = false;
				uncrush = true;
				why = 1;
				AudioSource.PlayClipAtPoint(sound,this.transform.position);
			}
				
			crushy.transform.position = Vector3.Lerp(transform.position, pos2, why);
		}
		else if (uncrush) {
			why -= Time.deltaTime* (crushspeed/6);
			if (why <= 0){
				uncrush = false;
				why = 0;
				crushy.renderer.material.SetTexture("_MainTex", asleep);
			}	
			crushy.transform.position = Vector3.Lerp(transform.position, pos2, why);
		}	
	}

}
