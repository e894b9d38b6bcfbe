/*
 * Keeps capture-the-flag scores and respawns lost flags. On the server, FixedUpdate calls
 * CheckFlags on every peer, and each peer reports to TallyFlags on the server whether it sees each
 * flag, loose (Shellx) or held (Shellh). Once enough reports arrive, any flag seen nowhere is
 * rebuilt at its CTFR or CTFB spawn, and OkToCheck starts the next round. point adds a score,
 * resets flags through ReFlags and broadcasts the score text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CTFScore : MonoBehaviour
{
	public GameObject redflag;
	public GameObject blueflag;
	public bool once;
	private int flaggot;
	private int bluehas;
	private int redhas;
	public bool checkagain = true;
	public GUISkin gooie;
	public int red;
	public int blue;
	public int win = 6;
	public string thescore = "Red: 0 <=> Blue: 0";

	public virtual void Start()
	{
	}

	public virtual void FixedUpdate()
	{
		if (Network.isServer)
		{
			if (checkagain)
			{
				networkView.RPC("CheckFlags", RPCMode.All);
				checkagain = false;
			}
			else if (flaggot > Network.connections.Length)
			{
				once = true;
				// A count of 0 means no peer saw that flag. If no spawn object exists, nothing is
				// rebuilt.
				if (bluehas < 1)
				{
					GameObject bs = GameObject.FindGameObjectWithTag("CTFB");
					if (bs != null)
					{
						Debug.Log("rebuilding blue flag");
						Network.Instantiate(blueflag, bs.transform.position, bs.transform.rotation, 0);
					}
				}
				if (redhas < 1)
				{
					GameObject rs = GameObject.FindGameObjectWithTag("CTFR");
					if (rs != null)
					{
						Debug.Log("rebuilding red flag");
						Network.Instantiate(redflag, rs.transform.position, rs.transform.rotation, 0);
					}
				}
				// Setting checkagain on the server makes the next FixedUpdate start a new round,
				// and the counters are cleared for it.
				networkView.RPC("OkToCheck", RPCMode.All);
				bluehas = 0;
				redhas = 0;
				flaggot = 0;
			}
		}
	}

	[RPC]
	public virtual void OkToCheck()
	{
		checkagain = true;
	}

	[RPC]
	public virtual void CheckFlags()
	{
		// r and b are presence marks of 0 or 1, not counts.
		int r = 0;
		int b = 0;
		GameObject[] loose = GameObject.FindGameObjectsWithTag("Shellx");
		for (int i = 0; i < loose.Length; i++)
		{
			if (loose[i].name.StartsWith("RedFlag"))
			{
				r = 1;
			}
			if (loose[i].name.StartsWith("BlueFlag"))
			{
				b = 1;
			}
		}
		GameObject[] held = GameObject.FindGameObjectsWithTag("Shellh");
		for (int i = 0; i < held.Length; i++)
		{
			if (held[i].name.StartsWith("RedFlag"))
			{
				r = 1;
			}
			if (held[i].name.StartsWith("BlueFlag"))
			{
				b = 1;
			}
		}
		if (Network.isServer)
		{
			TallyFlags(r, b);
		}
		else
		{
			networkView.RPC("TallyFlags", RPCMode.Server, r, b);
		}
	}

	[RPC]
	public virtual void TallyFlags(int rhas, int bhas)
	{
		// flaggot counts reports, while bluehas and redhas count how many peers saw each flag.
		flaggot++;
		if (bhas == 1)
		{
			bluehas++;
		}
		if (rhas == 1)
		{
			redhas++;
		}
	}

	public virtual void OnGUI()
	{
		GUI.skin = gooie;
		GUIStyle gi = GUI.skin.GetStyle("Label");
		gi.alignment = TextAnchor.UpperCenter;
		// Draws a 400-pixel-wide centered label 25 pixels above the bottom edge.
		GUI.Label(new Rect(Screen.width / 2 - 200, Screen.height - 25, 400, 50), thescore, gi);
	}

	public virtual void point(bool f)
	{
		if (Network.isServer)
		{
			if (!f)
			{
				red += 1;
			}
			else
			{
				blue++;
			}
			networkView.RPC("ReFlags", RPCMode.AllBuffered);
			networkView.RPC("score", RPCMode.AllBuffered, "Red: " + red + " <=> Blue: " + blue);
			// A win needs more than win points, so with the default of 6 the seventh point wins.
			// Blue is checked first and resets both scores, so the red check cannot also fire in
			// the same call.
			if (blue > win)
			{
				red = 0;
				blue = 0;
				networkView.RPC("score", RPCMode.AllBuffered, "BLUE WINS!");
			}
			if (red > win)
			{
				networkView.RPC("score", RPCMode.AllBuffered, "RED WINS!");
				red = 0;
				blue = 0;
			}
		}
	}

	[RPC]
	public virtual void score(string s)
	{
		thescore = s;
	}

	public virtual void reset()
	{
		red = 0;
		blue = 0;
	}

	[RPC]
	public virtual IEnumerator ReFlags()
	{
		Debug.Log("Reflags Activated");
		int i = 0;
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		int playerCount = players.Length;
		while (i < playerCount)
		{
			Debug.Log("Unheld a Flag");
			players[i].SendMessage("UnHold", SendMessageOptions.DontRequireReceiver);
			i++;
		}
		// Waits one frame after UnHold before the server searches for loose flags.
		yield return null;
		if (Network.isServer)
		{
			int n = 0;
			GameObject[] loose = GameObject.FindGameObjectsWithTag("Shellx");
			int looseCount = loose.Length;
			while (n < looseCount)
			{
				if (loose[n].name.StartsWith("RedFlag") || loose[n].name.StartsWith("BlueFlag"))
				{
					Vector3 away = loose[n].transform.position;
					away.x = -1000;
					loose[n].transform.position = away;
					Network.Destroy(loose[n]);
					Debug.Log("Nuke a Flag");
				}
				n += 1;
			}
			// Waits another frame after the destroys before new flags are spawned at CTFR and
			// CTFB.
			yield return null;
			GameObject rs = GameObject.FindGameObjectWithTag("CTFR");
			Network.Instantiate(redflag, rs.transform.position, rs.transform.rotation, 0);
			GameObject bs = GameObject.FindGameObjectWithTag("CTFB");
			Network.Instantiate(blueflag, bs.transform.position, bs.transform.rotation, 0);
		}
	}
}
