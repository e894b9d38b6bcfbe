/*
 * After 0.2 seconds alive, touching anything not tagged Player, other than itself,
 * network-destroys this object and spawns eggpop at its place.
 */
using UnityEngine;

[System.Serializable]
public class poponhit : MonoBehaviour {
	
	public bool ok = false;
	public GameObject eggpop;
	public float t = 0;

	public void OnCollisionEnter (Collision c) {
	
		if (!c.collider.CompareTag("Player") &&  c.collider.gameObject != gameObject && ok == true) {
			Debug.Log("POP: " + c.collider.name);

			transform.parent = null;
			Network.Destroy(gameObject);
			Network.Instantiate (eggpop, transform.position, transform.rotation, 0);

		
		}

	}

	void Update () {
		t += Time.deltaTime;
		if (t > 0.2f)
			ok = true;
	}

}
