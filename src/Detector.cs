/*
 * A trigger that sends StartWalking to colliders on entry and StopWalking on exit. Its scale is
 * the Awake scale times the camerafov of GameLauncher, applied two seconds after start and again
 * on each level load.
 */
using UnityEngine;
using System.Collections;

public class Detector : MonoBehaviour {
	
	public Vector3 detectorsize;
	
	public virtual void OnTriggerEnter (Collider c) {
		// && binds tighter than ||, so an object named party passes whatever its networkView or
		// tag.
		if (c.networkView != null && c.tag !="FireBall" || c.name =="party") c.SendMessage("StartWalking", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnTriggerExit (Collider c) {
		if (c.networkView != null && c.tag !="FireBall" || c.name =="party")	c.SendMessage("StopWalking", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Awake () {
		detectorsize = transform.localScale;
	}
	
	public virtual IEnumerator Start () {
		yield return new WaitForSeconds (2);
		OnLevelWasLoaded(0);
	}
	
	public virtual void OnLevelWasLoaded (int l) {
		GameObject gg = GameObject.Find("GameLauncher");
		if (gg != null){
			GameLauncher gl = (GameLauncher)gg.GetComponent(typeof(GameLauncher));
			float fov = gl.camerafov;
			transform.localScale = detectorsize * fov;
		}
	}
}
