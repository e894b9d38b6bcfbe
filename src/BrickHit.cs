/*
 * Runs a brick that may hold a pickup, chosen at random in Awake, and spawns it when the brick is
 * tapped or killed over the network. BrickTap spends pickups locally. BrickSmash asks the object
 * tagged NetCom to send a buffered Kill RPC carrying this object's name. NetDie acts only on the
 * server: it spawns pickups, then either sends DeBrick or spawns particles and sends nuke.
 * NoBreakify shows the unbreakable texture and, with ReGen set, starts a timer that Update runs
 * until it sends ReBrick.
 */
using System;
using UnityEngine;

[Serializable]
public class BrickHit : MonoBehaviour
{
	public bool ReGen;
	public AudioClip tingsound;
	public ParticleAnimator party;
	public bool hascoin;
	public bool multicoin;
	public int multicoincount = 15;
	public Texture nobreak;
	public bool dontbreak;
	public bool coinsok = true;
	public bool alwaysStuff;
	public bool multibreak;
	public Texture break1;
	public Texture break2;
	public bool ghost;
	public Texture ghosttexture;
	public bool ice;
	public bool evilbrick;
	private bool vis;
	public GameObject[] makecoins;
	public GameObject[] makeevil;
	public GameObject[] makerare;
	public GameObject makecoin;
	public float rtime = 10f;
	public float rgt;
	public bool regening;
	public Texture orgtexture;

	public virtual void OnBecameInvisible()
	{
		vis = false;
	}

	public virtual void OnBecameVisible()
	{
		vis = true;
	}

	public virtual void OnTriggerExit(Collider c)
	{
		// A ghost brick becomes solid once the player leaves its trigger volume.
		if (c.CompareTag("Player") && ghost)
		{
			((BoxCollider)gameObject.GetComponent(typeof(BoxCollider))).isTrigger = false;
			SendMessage("DeBrick");
		}
	}

	public virtual void Awake()
	{
		bool rareok = false;
		// rareok only gates the evil branch: evil pickups are possible only when the stored
		// hardness is 2 or more.
		int hard = PlayerPrefs.GetInt("hardness") + 1;
		if (hard < 3)
		{
			rareok = true;
		}
		// Ghost bricks start fully transparent, and NoBreakify sets alpha back to 1.
		if (ghost)
		{
			Color col = renderer.material.color;
			col.a = 0f;
			renderer.material.color = col;
		}
		hascoin = false;
		multicoin = false;
		if (makecoins.Length > 0)
		{
			// The inner roll is 0 to 3, so rng is 4 at the later check only from this outer roll.
			// That gives roughly 1 in 10 for a normal coin and 1 in 40 each for rare, evil and
			// multicoin.
			int rng = UnityEngine.Random.Range(0, 10);
			if (rng == 5)
			{
				rng = UnityEngine.Random.Range(0, 4);
				if (rng == 2 && makerare.Length > 0)
				{
					int wich = UnityEngine.Random.Range(0, makerare.Length);
					makecoin = makerare[wich];
					hascoin = true;
				}
				else if (!alwaysStuff && makeevil.Length > 0 && rng == 3 && !rareok)
				{
					int wich = UnityEngine.Random.Range(0, makeevil.Length);
					makecoin = makeevil[wich];
					hascoin = true;
					evilbrick = true;
				}
				else if (rng == 1 && !alwaysStuff)
				{
					makecoin = makecoins[0];
					multicoin = true;
					hascoin = true;
					// The result is 1 to 14. With 2, taps one and two each spawn, tap three clears
					// multicoin, and tap four still spawns because hascoin stays true.
					multicoincount = UnityEngine.Random.Range(1, 15);
				}
			}
			// alwaysStuff always reaches this block, so it replaces any rare pick with a normal
			// coin.
			if (rng == 4 || alwaysStuff)
			{
				int wich = UnityEngine.Random.Range(0, makecoins.Length);
				makecoin = makecoins[wich];
				hascoin = true;
			}
		}
	}

	public virtual void NoBreakify()
	{
		Color col = renderer.material.color;
		col.a = 1f;
		renderer.material.color = col;
		gameObject.SendMessage("StopRoll", SendMessageOptions.DontRequireReceiver);
		renderer.material.SetTexture("_MainTex", nobreak);
		gameObject.tag = "Untagged";
		Debug.Log("NoBreaked");
		// Update counts rgt up to rtime (default 10 seconds) before sending ReBrick.
		if (ReGen)
		{
			rgt = 0f;
			regening = true;
		}
	}

	public virtual void Update()
	{
		if (regening)
		{
			rgt += Time.deltaTime;
			if (rgt > rtime)
			{
				regening = false;
				SendMessage("ReBrick");
			}
		}
	}

	public virtual void UnBreak()
	{
		gameObject.SendMessage("Roll", SendMessageOptions.DontRequireReceiver);
		renderer.material.SetTexture("_MainTex", orgtexture);
		gameObject.tag = "Breakable";
		// With hascoin set again, the next tap or kill spawns makecoin again.
		hascoin = true;
	}

	public virtual void BrickSmash()
	{
		GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("Kill", RPCMode.AllBuffered, gameObject.name);
	}

	public virtual void NetDie()
	{
		// On clients this method does nothing.
		if (Network.isServer)
		{
			// In multicoin mode each call spends one coin and the brick is never broken here.
			if (multicoin)
			{
				if (multicoincount == 0)
				{
					multicoin = false;
				}
				else
				{
					multicoincount--;
					makeit();
				}
			}
			else
			{
				if (hascoin)
				{
					hascoin = false;
					makeit();
				}
				if (dontbreak)
				{
					SendMessage("DeBrick");
				}
				else
				{
					Network.Instantiate(party, transform.position, transform.rotation, 0);
					// vis follows camera visibility, so the sound plays only while the brick is on
					// screen.
					if (vis)
					{
						AudioSource.PlayClipAtPoint(tingsound, transform.position);
					}
					SendMessage("nuke");
				}
			}
		}
	}

	public virtual void BrickTap()
	{
		if (multicoin)
		{
			if (multicoincount == 0)
			{
				multicoin = false;
			}
			else
			{
				multicoincount--;
				makeit();
			}
		}
		else if (hascoin)
		{
			hascoin = false;
			makeit();
			if (dontbreak)
			{
				SendMessage("DeBrick");
			}
		}
	}

	public virtual void makeit()
	{
		Vector3 spos = transform.position;
		// Pickups appear 1.5 units above the brick.
		spos.y = spos.y + 1.5f;
		GameObject test = null;
		// Evil pickups are network-instantiated. Others are local instances whose prefab name,
		// instance id, position and z rotation go to other peers through a buffered NetBuild RPC,
		// and they are renamed "g" plus that id.
		if (evilbrick)
		{
			test = (GameObject)Network.Instantiate(makecoin, spos, transform.rotation, 0);
		}
		else
		{
			test = (GameObject)UnityEngine.Object.Instantiate(makecoin, spos, transform.rotation);
			GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("NetBuild", RPCMode.OthersBuffered, makecoin.name, test.GetInstanceID(), test.transform.position, transform.rotation.eulerAngles.z);
			test.name = "g" + test.GetInstanceID();
		}
	}
}
