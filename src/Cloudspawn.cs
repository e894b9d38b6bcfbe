/*
 * Once the time in nexttime exceeds ttn, spawns a Cloud at this x with random y and z, attaches
 * cloudmover to it, and picks a next wait of 1 to 4 seconds.
 */
using UnityEngine;

public class Cloudspawn : MonoBehaviour {

	public GameObject Cloud;
	public float ttn;
	public float nexttime;
	
	public virtual void Start () {}
	
	public virtual void Update () {
		nexttime += Time.deltaTime;
		if (nexttime > ttn) {
			ttn = (Random.Range (1,5));
			nexttime = 0;
			Vector3 vec = new Vector3();
			vec.z = Random.Range(-100,100);
			vec.y = Random.Range(-20,20);
			vec.x = transform.position.x;
			GameObject t = (GameObject)Instantiate(Cloud,vec,transform.localRotation);
			t.AddComponent(typeof(cloudmover));
		}
	}
}
