/*
 * Stretches this object's GUI texture inset to the screen's current width and height once, on
 * wake. Update does nothing.
 */
using UnityEngine;

[System.Serializable]
public class BackgroundRes : MonoBehaviour {
	
	public void Awake() {

		Debug.Log(Screen.currentResolution.width);
		Rect inset = gameObject.guiTexture.pixelInset;
		inset.width = Screen.currentResolution.width;
		gameObject.guiTexture.pixelInset = inset;
		
		inset = gameObject.guiTexture.pixelInset;
		inset.height = Screen.currentResolution.height;
		gameObject.guiTexture.pixelInset = inset;
		
	}
	
	public void Update () {
	
	}
}
