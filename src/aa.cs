using UnityEngine;

[System.Serializable]
public class aa : MonoBehaviour {
	public void Start () {
	
		networkView.stateSynchronization = NetworkStateSynchronization.Off;
	
	}
	public void Update () {
	
	}

}
