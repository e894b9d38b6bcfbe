/*
 * A capture zone that, on the server, gives the zone's team a point when colliders named RedFlag
 * and BlueFlag both stay inside it.
 */
using System;
using UnityEngine;

[Serializable]
public class CTF : MonoBehaviour
{
	public bool isblue;
	public bool red;
	public bool blue;

	public virtual void OnTriggerStay(Collider c)
	{
		if (Network.isServer)
		{
			if (c.name.StartsWith("RedFlag"))
			{
				red = true;
			}
			if (c.name.StartsWith("BlueFlag"))
			{
				blue = true;
			}
			if (red && blue)
			{
				GameObject.FindGameObjectWithTag("CTF").SendMessage("point", isblue);
				blue = false;
				red = false;
			}
		}
	}

	/// <summary>
	/// Both marks are cleared each frame, so a flag seen earlier does not carry over to a later
	/// pairing.
	/// </summary>
	public virtual void LateUpdate()
	{
		blue = false;
		red = false;
	}
}
