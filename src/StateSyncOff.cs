/*
 * Turns off state synchronization on this object's network view at start.
 */
using UnityEngine;

[System.Serializable]
public class StateSyncOff : MonoBehaviour {
	public void Start () {
	
		networkView.stateSynchronization = NetworkStateSynchronization.Off;
	
	}
	public void Update () {
	
	}

}
