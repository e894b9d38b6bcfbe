/*
 * Keeps the particle emitter on only while the renderer is visible, applying the visibility seen
 * during the first two seconds.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class ParticlesOn : MonoBehaviour {

	public bool vis = false;
	public void OnBecameVisible () {
		particleEmitter.enabled = true;
		vis = true;
	}

	public void OnBecameInvisible () {
		particleEmitter.enabled = false;
		vis = false;
	}

	public IEnumerator Start () {
	
	yield return new WaitForSeconds(2);
	particleEmitter.enabled = vis;
	
	}

}
