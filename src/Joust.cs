/*
 * Runs wave-based Joust play: on the server it spawns nekos from the CTF spawners, waits for every
 * BadGuy to be cleared, then raises the wave and its difficulty, while SetWave shows the wave text
 * and changes platforms. Mode picks the phase: 0 spawning, 1 waiting, 2 a pause before the next
 * wave, any other value waiting while sending extra cops to players. wavetime and checktime are
 * the shared timers each phase resets.
 */
using UnityEngine;

[System.Serializable]
public class Joust : MonoBehaviour
{

	public GameObject[] spawners;
	private GameObject Ncom;

public GameObject Neko;
	public GameObject NekoPolice;
	public TextMesh WText;
	private int Wave = 1;
	public float wavetime;
	public float checktime;
	private int nspawn;
	public int Mode;

private int HighScoreW;
private int HighScoreP;
public int snc;
public int fnc;
private float speed = 0.5f;
public  int sneko = 5;
	public int fneko;
	public float txttime;
	
	public GameObject top;
	public GameObject bridge;
	public GameObject center;
	public GameObject mid;
	void   Start()
	{
		GameObject[] a = GameObject.FindGameObjectsWithTag("GameInfo");
		foreach(GameObject g in a)
			if (!((GameInfo)g.GetComponent(typeof(GameInfo))).Joust)
			Destroy(g);
		
		
		Ncom = GameObject.FindGameObjectWithTag("NetCom");
		spawners = GameObject.FindGameObjectsWithTag("CTF");
		GameObject[] b = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject f in b)
			
			f.SendMessage("SetPower", (int)Power.neko, SendMessageOptions.DontRequireReceiver);
		
		
	}
	
	void  FixedUpdate()
	{

		// -1 marks the text timer as stopped; SetWave restarts it at 0 and the text clears after 4
		// seconds.
		if (txttime != -1)
			txttime += Time.deltaTime;
		if (txttime > 4)
		{
			txttime =-1;
			WText.text = string.Empty;
		}
		if (Network.isServer)
		{
			wavetime += Time.deltaTime;
			if (Mode == 0)
			{
				if (wavetime > 0.5f)
				{
					wavetime = 0;
					// Spawners are used round-robin, one spawn per 0.5 seconds.
					if (nspawn >= spawners.Length)
						nspawn = 0;
					if (snc < sneko)
					{
						
						Vector3 p = spawners[nspawn].transform.position;
						p.y +=1;
					GameObject g =	Network.Instantiate(Neko, p, transform.rotation, 0) as GameObject;
					snc ++;
					audio.Play();
					g.SendMessage("SetSpeed", speed);
						
					}
					else
					{
						
						// Slow nekos come first, then fast ones at speed plus 0.2; the tick that
						// finds both quotas met switches to Mode 1 and spawns nothing.
						if (fnc < fneko)
						{

							Vector3 p = spawners[nspawn].transform.position;
							p.y +=1;
							GameObject g =	Network.Instantiate(Neko, p, transform.rotation, 0) as GameObject;
							fnc ++;
							audio.Play();
							g.SendMessage("SetSpeed", speed + 0.2f);
						}
						else
						{
							
							Mode = 1;
							snc = 0;
							fnc = 0;
						}
					}
					nspawn ++;
				}
				
			}
				else if (Mode == 1)
				{
				CheckNekos();
				// wavetime was zeroed on the last spawn tick, so after 40 seconds with nekos alive
				// Mode 3 starts; setting wavetime to 5 makes the first cop call come 5 seconds
				// later.
				if (wavetime > 40)
				{
					Mode = 3;
					wavetime = 5;
				}
				}
				else if(Mode ==2)
				{
				if (wavetime > 3)
				{
					wavetime = 0;
					Mode = 0;
					WaveUp();
				}

					
				}
				else
{
				
				// Still ends the wave when no BadGuy is left, and every 10 seconds sends addcop to
				// each player.
				CheckNekos();
				if (wavetime>10)
					{wavetime = 0;
						
						GameObject[] iha = GameObject.FindGameObjectsWithTag("Player");
						foreach(GameObject h in iha)
		{
							h.networkView.RPC("addcop", RPCMode.AllBuffered);
						}
					}
		}
	}
}
	
	public void  WaveUp()
	{
		// Wave starts at 1, so the first call makes wave 2.
		Wave ++;
		if (Ncom==null)
			Ncom = GameObject.FindGameObjectWithTag("NetCom");
		Ncom.networkView.RPC("Wave", RPCMode.AllBuffered, Wave);
		// Example: by wave 4 slow speed is 0.5 + 3 × 0.05 = 0.65 and fast 0.85, with the 3 slow
		// and 2 fast quotas set at wave 3.
		speed += 0.05f;
		// Quotas change only at these waves and otherwise carry over from the last change.
		if (Wave==3)
		{
			sneko = 3;
			fneko = 2;
			
			
		}
		else if (Wave==5)
		{
			
			sneko = 5;
			
		}
		else if (Wave==7)
		{
			
			fneko = 4;
			
		}else if (Wave==9)
		{
			
			fneko = 5;
			sneko = 5;
			
		}else if (Wave==12)
		{
			
			fneko = 10;
			
		}
		
		
	}
	

	public 	void   SetWave(int  w)
	{
		txttime = 0;
		WText.text = "Wave "+w;
		if (w==3)
					bridge.SetActiveRecursively(false);
				else if (w==5)
								center.SetActiveRecursively(false);
				else if (w==7)
								top.SetActiveRecursively(false);
				else if (w==10)
				{
					top.SetActiveRecursively(true);
					center.SetActiveRecursively(true);

				}
				else if(w==13)
				{
					mid.SetActiveRecursively(false);
					top.SetActiveRecursively(false);
				}
				else if(w==15)
				{
					center.SetActiveRecursively(false);
				}else if(w==17)
				{
					top.SetActiveRecursively(true);
					center.SetActiveRecursively(true);
					mid.SetActiveRecursively(true);
				}
				else if(w==20)
				{
					mid.SetActiveRecursively(false);
					top.SetActiveRecursively(false);
					center.SetActiveRecursively(false);
				}

				// FindGameObjectsWithTag returns only active objects, so spawners on hidden
				// platforms drop out of the rotation.
				if (Network.isServer)
			spawners = GameObject.FindGameObjectsWithTag("CTF");

	}

	public	void   resetplatforms()
	{
		top.SetActiveRecursively(true);
		mid.SetActiveRecursively(true);
		center.SetActiveRecursively(true);
		bridge.SetActiveRecursively(true);
	}
	
	public	void   CheckNekos()
	{
		checktime += Time.deltaTime;
	
		// Called every fixed step but searches about once a second; with no BadGuy left it starts
		// the Mode 2 pause.
		if (checktime>1)
		{
			checktime = 0;
	
		GameObject[] a = GameObject.FindGameObjectsWithTag("BadGuy");
		if (a.Length ==0)
		{
			Mode = 2;
			wavetime = 0;
			checktime = 0;
		}}
	}
}
