using UnityEngine;

[System.Serializable]
public class BackgroundRes : MonoBehaviour {
	
	public void Awake() {

		Debug.Log(Screen.currentResolution.width);
		var tmp = Screen.currentResolution.width;
		Rect inset = gameObject.guiTexture.pixelInset;
		inset.width = tmp;
		gameObject.guiTexture.pixelInset = inset;
		
		 tmp = Screen.currentResolution.height;
		inset = gameObject.guiTexture.pixelInset;
		inset.height = tmp;
		gameObject.guiTexture.pixelInset = inset;
		
	}
	
	public void Update () {
	
	}
}
