/*
 * Runs a networked countdown. The server measures time since startTime, and once countDownSeconds
 * have passed it asks every peer through the NetCom RPC to load Warptoo. Whenever the shown
 * seconds change, the server sends them to the others through settime, and each peer writes
 * displaySeconds into the cntr text under the main camera. Awake starts counting at once and tells
 * the Music object to speed up.
 */
using UnityEngine;

public class CountDown : MonoBehaviour {
	
	private float startTime;
	private int restSeconds;
	private int roundedRestSeconds;
	private int displaySeconds;
	
	public int countDownSeconds = 15;
	
	private GameObject counttext;
	
	public bool thefinalcountdown = false;
	
	public string Warptoo;
	public int Warpind;
	public string Warptxt;
	
	public virtual void Awake () {
		thefinalcountdown = true;
		startTime = Time.time;
		
		GameObject.FindWithTag("Music").SendMessage("SpeedUp");
		counttext = GameObject.FindGameObjectWithTag("MainCamera").transform.FindChild("cntr").gameObject;
	}
	
	
	public virtual void StartCountDown (string Warp, string Wtxt) {
		thefinalcountdown = true;
		startTime = Time.time;
		Warptoo = Warp;
		Warptxt = Wtxt;
	}

	public virtual void FixedUpdate () {
		if (thefinalcountdown){
			if (Network.isServer){
				float timerPassed = Time.time - startTime;
				// Casting truncates toward zero, so 15 - 3.4 = 11.6 gives 11.
				restSeconds = (int)((countDownSeconds) - timerPassed);
				if (restSeconds <= 0){
					print("Time is Over");
					thefinalcountdown = false;
					restSeconds = 0;
					GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("LoadLevel",RPCMode.All,Warptoo, Warptxt); 
				}
				roundedRestSeconds = Mathf.CeilToInt(restSeconds);
				int i = (roundedRestSeconds % 60);
				if (i != displaySeconds)	{
					Debug.Log(displaySeconds.ToString());
					displaySeconds = i;
					networkView.RPC("settime",RPCMode.Others,displaySeconds);
				}
			}
			(counttext.GetComponent(typeof(TextMesh)) as TextMesh).text = displaySeconds.ToString();
		}
	}
	
	[RPC]
	public virtual void settime (int t){
		displaySeconds =t;
	}
}
