/*
 * Sends the tag of each collider staying in this trigger to the parent's uncrush method.
 */
using UnityEngine;

public class CrusherDeCrush : MonoBehaviour {

	public virtual void OnTriggerStay (Collider c) {
		transform.parent.SendMessage("uncrush",c.tag);
	}
}
