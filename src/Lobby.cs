/*
 * Runs the multiplayer lobby. At start it reads the difficulty and unlocks from player prefs and
 * clears leftover players and cameras. Then it either starts and registers a server or requests
 * hosts to join, depending on the game type held by GameInfo. OnGUI draws the refresh, connect,
 * exit and start buttons and the host list. Any start button sends a LoadLevel RPC through the
 * NetCom object. The ingame flag stops the ten-second host list refresh and empties the panel once
 * a game begins.
 */
using UnityEngine;

[System.Serializable]
public class Lobby : MonoBehaviour {
	
    public GUISkin gooiee;
	public TextMesh txt;
	private bool Host;
	public GameObject NCom;
	/// <summary>
	/// Master server game type: hosts register under it and host lists are requested with it, so
	/// only lobbies sharing this string find each other.
	/// </summary>
	public string GameName = "Tiny Plumbers RC1";
	private string pname;
	/// <summary>
	/// Labels indexed by the stored difficulty, or by 4, 5 or 6 for Joust, CTF or Custom. So with
	/// Custom set, the array needs at least seven entries.
	/// </summary>
	public string[] hardtexts;
	/// <summary>
	/// Registered as the host's game name, which other lobbies show after "Type:" in their host
	/// lists.
	/// </summary>
	public string howhard;
	public bool Joust;
	public bool CTF;
	public bool Custom;
	public bool warpunlock;
	public bool bossunlock;
	/// <summary>
	/// Copied from GameInfo in Start. Host makes this lobby start a server, and any other value
	/// joins.
	/// </summary>
	public gmetype gt;

	/// <summary>
	/// Starts at 1, counting this player.
	/// </summary>
	public int playerCount = 1;
	public Transform playerPrefab;
	private string lan = "192.168.0.100";
	
	private bool ingame = false;
    /// <summary>
    /// Seconds gathered toward the next automatic host list request.
    /// </summary>
    private float updatetimer = 0;
	public Vector2 scrollpos;

	public void Awake () {
	
	// Read in Awake so it is ready before Start registers it as the host comment.
	pname = PlayerPrefs.GetString("playername", "Player");
	
	}

	public void Start () {
	
		int hardness = PlayerPrefs.GetInt("hardness");
		// Joust wins over CTF and CTF over Custom, and each replaces the stored difficulty with a
		// fixed label index.
		if (Joust == true)
			hardness = 4;
		else if (CTF == true)
			hardness = 5;
		else if (Custom == true)
			hardness = 6;

		howhard = hardtexts[hardness];

		// Unlock ids are stored comma separated. For example "0,2,3" sets warpunlock (2) and
		// bossunlock (3), while the default "0" sets neither. Empty entries, as from a trailing
		// comma, are skipped.
		string un = PlayerPrefs.GetString("unlocks", "0");
		string[] unlocks = un.Split(",".ToCharArray());
		foreach (var u in unlocks) {

			if (u != string.Empty)
			{
				if (2 == int.Parse(u))
				{
					warpunlock = true;
				}

				if (3 == int.Parse(u))
				{
					 bossunlock = true;
				}
			}

		}
		// Keeps the lobby object alive across scene loads, so Exit must destroy it explicitly.
		DontDestroyOnLoad(this);

		
		// Needs an object tagged GameInfo that carries a GameInfo component.
		GameObject GI = GameObject.FindWithTag("GameInfo");
		gt = GI.GetComponent<GameInfo>().GameType;
		GI.SendMessage("Toastify");

		
		// Clears leftover Player and MainCamera objects before this lobby network-instantiates a
		// new player below.
		EatClones();
		
		if (gt == gmetype.Host)
		{
			print("I am the HOST");
			// The existing NetCom is removed here and a new one is network-instantiated after the
			// server starts.
			Network.Destroy(GameObject.FindGameObjectWithTag("NetCom"));

			Host = true;
			txt.text = "Starting Server";
			print("Starting Server");
			// Allows 7 connections on port 25002, the same port LAN Connect dials. NAT
			// punchthrough is used only when the machine lacks a public address.
			Network.InitializeServer(7, 25002, !Network.HavePublicAddress());
			MasterServer.RegisterHost(GameName, howhard, pname);
			Network.Instantiate(playerPrefab, transform.position, transform.rotation, 0);
			print("Inst New Netcom");
			Network.Instantiate(NCom, transform.position, transform.rotation, 0);
			
		} else {
			// A joining lobby clears the started flag and asks the master server for hosts under
			// GameName.
			GI.GetComponent<GameInfo>().gamestarted = false;
			print("Not host? "+gt);
			Network.Instantiate(playerPrefab, transform.position, transform.rotation, 0);
			Host = false;
			MasterServer.RequestHostList(GameName);
		}


	}
	
	/// <summary>
	/// Each loop repeats until no object with the tag is found. Deactivating before Destroy lets
	/// the loop end, because Destroy only takes effect at the end of the frame and FindWithTag
	/// skips inactive objects.
	/// </summary>
	public void EatClones () {
	
		while (GameObject.FindWithTag("Player") != null) {
			Debug.Log ("OK");
		GameObject cl = GameObject.FindWithTag("Player");
		cl.active = false;	
		Destroy(cl);
		}
		
		while (GameObject.FindWithTag("MainCamera") != null) {
			Debug.Log ("OK");
		GameObject cl = GameObject.FindWithTag("MainCamera");
		cl.active = false;	
		Destroy(cl);
		}
		
	}

	public void OnServerInitialized () {
		
		Debug.Log("Server initialized and ready");
		txt.text = "Server Started!";
		
	}
	
	/// <summary>
	/// Drops the leaving player's buffered RPCs and network-instantiated objects, then lowers the
	/// count.
	/// </summary>
	public void OnPlayerDisconnected(NetworkPlayer player) {

		Debug.Log("Clean up after player " + player);
		Network.RemoveRPCs(player);
		playerCount--;
	    Network.DestroyPlayerObjects(player);
		
		// Shows the count after the decrement, e.g. with 3 players one leaving reports "Player 2
		// disconnected".
		txt.text = "Player " + playerCount + " disconnected from "+ player.ipAddress+":"+player.port;
	}
	
	public void OnPlayerConnected(NetworkPlayer player) {
		// The count rises before it is shown, so a host starting at 1 reports its first joiner as
		// Player 2.
		playerCount++;
		txt.text = "Player "+playerCount+" connected";
		Debug.Log("Player "+ playerCount + " connected from " + player.ipAddress +":" + player.port);
	}

	
	public void OnConnectedToServer () {
	
	// Removes the lobby's own Camera component and spawns this client's player once the connection
	// succeeds.
	Destroy(transform.gameObject.GetComponent(typeof(Camera)));
	Network.Instantiate(playerPrefab, transform.position, transform.rotation, 0);
	
	}

	public void Update () {

		if (ingame == false)
		{
			// Every 10 seconds of accumulated frame time the host list is requested again.
			// Resetting to 0 drops any overshoot.
			updatetimer += Time.deltaTime;
			
			if (updatetimer >= 10)
			{
				updatetimer = 0;
				Debug.Log("Refreshing Server List");
				MasterServer.RequestHostList(GameName);				
			}
		}

		
	}
	
	public void OnGUI () {

        GUI.skin = gooiee;

        
		// The area starts 80 pixels down, and the scroll view is screen height minus 80, so it
		// reaches the bottom edge.
		GUILayout.BeginArea(new Rect(20, 80, 400, Screen.height));

        // Start a scroll view
        scrollpos = GUILayout.BeginScrollView(scrollpos, GUILayout.Width(400), GUILayout.Height(Screen.height-80));
		
		// Once ingame is set, everything in the scroll view is skipped, leaving an empty panel.
		if (ingame == false)
		{

		if (GUILayout.Button("Refresh"))
			MasterServer.RequestHostList(GameName);
			
		if (Host == false)
		{
		GUILayout.BeginHorizontal();
		
		// The field is redrawn every frame from lan, so the assignment keeps the typed edits.
		lan = GUILayout.TextField(lan);
		if (GUILayout.Button("LAN Connect")) {
			
		// Clears clones and the NetCom, connects to the typed address, marks the game started and
		// hides the IfHost object.
		EatClones();
		Network.Destroy(GameObject.FindGameObjectWithTag("NetCom"));
		Network.Connect(lan, 25002);
		ingame = true;
		txt.text = string.Empty;
		GameObject.FindGameObjectWithTag("GameInfo").SendMessage("gamestartotron");
		GameObject.Find("IfHost").SetActiveRecursively(false);	
		}
		
		GUILayout.EndHorizontal();
		}
		
		GUILayout.Space(5);
		
		// Clears all players through GameInfo and replaces the network with a single-connection
		// local server on port 12345. Then GameInfo spawns a new NetCom and starts single play,
		// and the lobby or start menu is loaded.
		if (GUILayout.Button("Exit")) {
			Debug.Log("OHKAY");
			print("nukingplayers next");
			GameObject.FindGameObjectWithTag("GameInfo").SendMessage("NukeAllPlayers");

			Debug.Log("Restarting the server");

			
			Destroy(GameObject.FindGameObjectWithTag("NetCom"));

			Network.InitializeServer(1, 12345, false);
			Network.maxConnections = -1;
			Network.minimumAllocatableViewIDs = 1000;
			GameObject.FindGameObjectWithTag("GameInfo").SendMessage("SpawnNetCom");
			print("Starting Single");
			GameObject.FindGameObjectWithTag("GameInfo").SendMessage("StartSingle");

			if (Host)
				Application.LoadLevel("Lobby");
			else
				Application.LoadLevel("StartMenu");

			// Needed because DontDestroyOnLoad would otherwise keep this lobby through the level
			// load.
			Destroy(gameObject);

		}
		
		
		// Mode flags pick a single start button, CTF first, then Custom, then Joust. The plain
		// lobby offers level 1 plus warp buttons for unlocked ids.
		if (Host == true)
		{
			if (CTF == true)
				{
				if (GUILayout.Button("START CTF"))
				{
					ingame = true;
					// Each start unregisters from the master server so the game leaves other
					// lobbies' host lists.
					MasterServer.UnregisterHost();
					txt.gameObject.SetActiveRecursively(false);
					// RPCMode.All runs LoadLevel on the host as well, passing a scene name and a
					// display title.
					GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("LoadLevel", RPCMode.All, "CTF", "Capture the Flag");
					GameObject.FindGameObjectWithTag("GameInfo").SendMessage("gamestartotron");
					txt.text = string.Empty;
				}
				
				} else if (Custom == true)
			{
				if (GUILayout.Button("START"))
				{
					ingame = true;
					MasterServer.UnregisterHost();
					txt.gameObject.SetActiveRecursively(false);
					GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("LoadLevel", RPCMode.All, "CustomWarp","Custom Warp Zone");
					GameObject.FindGameObjectWithTag("GameInfo").SendMessage("gamestartotron");
					txt.text = string.Empty;	
				}
				
				
			} else if (Joust == true)
			{
				if (GUILayout.Button("START"))
				{
					ingame = true;
					MasterServer.UnregisterHost();
					txt.gameObject.SetActiveRecursively(false);
					GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("LoadLevel", RPCMode.All, "NekoJoust","Neko Joust");	
					GameObject.FindGameObjectWithTag("GameInfo").SendMessage("gamestartotron");
				}
			} else {

			if (GUILayout.Button("START"))
			{
				ingame = true;
				MasterServer.UnregisterHost();
				txt.gameObject.SetActiveRecursively(false);
				GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("LoadLevel", RPCMode.All, "1","Level 1 \n Awesome Land");	
				GameObject.FindGameObjectWithTag("GameInfo").SendMessage("gamestartotron");
				txt.text = string.Empty;
			}
			
			// Also needs Network.isServer, so these buttons appear only while this peer runs as
			// server.
			if (warpunlock == true && Network.isServer == true)
			{
				if(GUILayout.Button("Level Warp"))
				{
					ingame = true;
					MasterServer.UnregisterHost();
					txt.gameObject.SetActiveRecursively(false);
					GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("LoadLevel", RPCMode.All, "warpzone","Warp Zone");	
					GameObject.FindGameObjectWithTag("GameInfo").SendMessage("gamestartotron");
					txt.text = string.Empty;

				}
			}

			if (bossunlock == true && Network.isServer == true)
			{
				if(GUILayout.Button("Boss Warp"))
				{
					ingame = true;
					MasterServer.UnregisterHost();
					txt.gameObject.SetActiveRecursively(false);
					GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("LoadLevel", RPCMode.All, "bosswarpzone","Warp Zone");	
					GameObject.FindGameObjectWithTag("GameInfo").SendMessage("gamestartotron");
					txt.text = string.Empty;

				}
			}

			}
		}
		
			// PollHostList returns the last list received from the master server, so it can be
			// empty until a request answers.
			if (MasterServer.PollHostList().Length != 0)
			{

				HostData[] data  = MasterServer.PollHostList();

				foreach (HostData game in data) {
					GUILayout.BeginHorizontal();
					
					// For example, comment "Player", 2 connected and limit 8 give "Player 2 / 8
					// Type: " followed by the registered game name.
					var name = game.comment + " " + game.connectedPlayers.ToString() + " / " + game.playerLimit.ToString() + " Type: " + game.gameName;
					GUILayout.Label(name);

					GUILayout.Space(5);
					
					GUILayout.Space(5);
					GUILayout.FlexibleSpace();
				// Only non-hosts get Connect, which repeats the LAN Connect steps but connects
				// through the HostData entry.
				if (Host == false)
				{
					if(GUILayout.Button("Connect")){
						EatClones();
						Network.Destroy(GameObject.FindGameObjectWithTag("NetCom"));
						Network.Connect(game);
						GameObject.FindGameObjectWithTag("GameInfo").SendMessage("gamestartotron");
						ingame = true;
						txt.text = string.Empty;
						GameObject.Find("IfHost").SetActiveRecursively(false);
					}
				}
				

				GUILayout.EndHorizontal();
				}
			
			}
		}

        // End the scroll view that we began above.
        GUILayout.EndScrollView();
        // Begin and End calls must stay paired every frame, even when ingame hides the content.
        GUILayout.EndArea();
			
	}
	
}
