/*
 * A pickup touched by a player: on the owning client, the player's CharControler gains 1 coin, or
 * 10 if mega. Every client then destroys the pickup and plays tingsound.
 */
using UnityEngine;

public class Collect : MonoBehaviour {

	public AudioClip tingsound;
	public bool mega= false;

	public virtual void OnTriggerEnter (Collider What) {
		if(What.gameObject.tag == "Player"){
			if(What.gameObject.networkView.isMine){
				if(mega == true)
					((CharControler)What.gameObject.transform.GetComponent(typeof(CharControler))).Coin(10);
				else
					((CharControler)What.gameObject.transform.GetComponent(typeof(CharControler))).Coin(1);
			}
			Destroy(this.gameObject);
			AudioSource.PlayClipAtPoint(tingsound,this.transform.position);
		}
	}
}
