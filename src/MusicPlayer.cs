/*
 * Plays or stops the attached audio source. A stored Music value of 0, also the default, means
 * music on.
 */
using UnityEngine;

[System.Serializable]
public class MusicPlayer : MonoBehaviour {
	
	public void Awake () {
	
		if (PlayerPrefs.GetInt("Music") == 0)
		GetComponent<AudioSource>().Play();
	
	}

	public void SpeedUp () {
	
		GetComponent<AudioSource>().pitch = 1.5f;
	
	}
	
	public void stop () {
	
		GetComponent<AudioSource>().Stop();
	
	}
	
	
	/// <summary>
	/// Uses the same encoding as the preference: 0 plays, anything else stops.
	/// </summary>
	public void Music (int s) {
	
		if (s == 0)
			GetComponent<AudioSource>().Play();
		else
			GetComponent<AudioSource>().Stop();
	
	}
}
