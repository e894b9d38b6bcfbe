/*
 * A locally owned player entering this trigger gets this transform as its respawn point, and audio
 * plays.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour {
	
	public virtual void OnTriggerEnter(Collider c){
		if(c.CompareTag("Player") && c.networkView.isMine){
			CharControler oc;
			oc = (CharControler) c.gameObject.GetComponent(typeof(CharControler));
			oc.Respawn = transform;
			audio.Play();
		}
	}

	public virtual void Start () {}
	public virtual void Update () {}
}
