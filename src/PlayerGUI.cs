using UnityEngine;

/// <summary>
/// With an empty Update, this component does nothing at runtime.
/// </summary>
[System.Serializable]
public class PlayerGUI : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	}
}
