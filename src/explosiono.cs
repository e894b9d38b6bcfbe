/*
 * On spawn, sends Die to every collider within the size radius, plus BrickSmash and Hurt when
 * their flags are set, then destroys itself three seconds later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class explosiono : MonoBehaviour {
	
	public float size = 2;
	public bool hurt = true;
	public bool smash = true;

	public IEnumerator Start () {

		Collider[] hits = Physics.OverlapSphere(transform.position, size);
		
		foreach (var hit in hits) {
			if (smash)
				hit.gameObject.SendMessage("BrickSmash", SendMessageOptions.DontRequireReceiver);
			hit.gameObject.SendMessage("Die", SendMessageOptions.DontRequireReceiver);

			if (hurt)
				hit.gameObject.SendMessage("Hurt", SendMessageOptions.DontRequireReceiver);
				
		}
		
		yield return new WaitForSeconds(3);
		Destroy(gameObject);
	}
}
