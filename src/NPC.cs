/*
 * Shows txt while a Player is inside the trigger. If turn is set, the NPC takes an x scale of -4
 * or 4 to face the player.
 */
using UnityEngine;
public class NPC : MonoBehaviour {
	public GameObject txt;
	public bool turn;
	public NPC () {
		turn = true;
	}
	public virtual void OnTriggerEnter (Collider c) {
		if(c.tag == "Player") {
			txt.SetActiveRecursively(true);
		}
	}
	public virtual void OnTriggerExit (Collider c) {
		if(c.tag == "Player") {
			txt.SetActiveRecursively(false);
		}
	}
	public virtual void OnTriggerStay (Collider c) {
		if(c.tag == "Player") {
			if(turn) {
			Vector3 scale = transform.localScale;
			// A player at exactly the same x counts as being on the right.
			if(c.transform.position.x >= transform.position.x) {
				scale.x = -4;
			} else {
				scale.x = +4;
			}
			transform.localScale = scale;
			}
		}
	}
	public virtual void Start () {
		txt.SetActiveRecursively(false);
	}
	public virtual void Main () {
		
	}
}
