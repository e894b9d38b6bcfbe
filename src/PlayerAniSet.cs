using UnityEngine;

[System.Serializable]
public class PlayerAniSet : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	}
	/// <summary>
	/// Holds textures only; each plain pose has an s-prefixed counterpart.
	/// </summary>
	public Texture idle;
	public Texture walk1, walk2, jump, duck,
	sidle, swalk1, swalk2, sjump, sduck;
}
