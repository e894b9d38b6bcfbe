/*
 * Keeps the session alive across scene loads. It starts a local server with one connection slot,
 * owns the lists of player objects and their follow cameras, and switches between one player and a
 * two-way split screen. Start clears players and cameras left in the scene, marks itself to
 * survive loads and sets up a single player. Each camera is stored at the same index as its
 * player. When the connection ends, OnDisconnectedFromServer tears everything down, restarts the
 * server and loads the start menu. The Escape menu in OnGUI feeds that path through the
 * gamestarted and restart flags.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GameInfo : MonoBehaviour
{
    public bool Joust;

    public gamemodes GameMode;

    public gmetype GameType;

    public GameObject GameOver;

    public GameObject Player;

    public GameObject Cam;

    public GameObject netcom;

    private UnityScript.Lang.Array Players;

    private UnityScript.Lang.Array Cameras;

    public bool gamestarted;

    public string DiscoReason;

    public bool restart;

    private bool menuswitch;

    public GUISkin gooie;

    public GameInfo()
    {
        GameMode = gamemodes.coop;
        GameType = gmetype.One;
        Players = new UnityScript.Lang.Array();
        Cameras = new UnityScript.Lang.Array();
    }

    public virtual void Start()
    {
        // Each pass deactivates the found object first. Destroy only takes effect at the end of
        // the frame and FindWithTag skips inactive objects, so without this the loop would keep
        // finding the same object.
        while (GameObject.FindWithTag("Player") != null)
        {
            Debug.Log("OK");
            var p = GameObject.FindWithTag("Player");
            p.active = false;
            Destroy(p);
        }

        while (GameObject.FindWithTag("MainCamera") != null)
        {
            Debug.Log("OK");
            var c = GameObject.FindWithTag("MainCamera");
            c.active = false;
            Destroy(c);
        }

        // This object and the players and cameras that AddPlayer marks all survive LoadLevel.
        DontDestroyOnLoad(gameObject);
        StartSingle();
    }

    public virtual void NukeAllPlayers()
    {
        Debug.Log("Nuking all Players");
        var allplayers = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject ua in allplayers)
        {
            Debug.Log("Nuking Player: " + ua.GetInstanceID());
            Destroy(ua);
        }

        Players.Clear();
        var allcameras = GameObject.FindGameObjectsWithTag("MainCamera");
        for (int i = 0, p = allcameras.Length; i < p; ++i)
        {
            Destroy(allcameras[i]);
        }

        Cameras.Clear();
    }

    public virtual void Split()
    {
        GameType = gmetype.Split;
    }

    public virtual void StartSplitScreen()
    {
        // Trims or grows the list to exactly two players, then splits the screen. Camera 0 takes
        // the left half and hides layer 9 (mask bit 512). Camera 1 takes the right half and hides
        // layer 10 (bit 1024).
        while (Players.length > 2)
        {
            RemovePlayer(Players.length - 1);
        }

        while (Players.length < 2)
        {
            AddPlayer();
        }

        var c = (GameObject) Cameras[0];
        c.camera.cullingMask = ~512;
        var r = c.camera.rect;
        r.width = 0.5f;
        c.camera.rect = r;
        c = (GameObject) Cameras[1];
        c.camera.cullingMask = ~1024;
        var r2 = c.camera.rect;
        r2.x = 0.5f;
        c.camera.rect = r2;
        var r4 = c.camera.rect;
        r4.width = 0.5f;
        c.camera.rect = r4;
        GameType = gmetype.Split;
        print("Split");
    }

    public virtual void SetLayerRecursively(GameObject obj, int newLayer)
    {
        obj.layer = newLayer;
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    public virtual void AddPlayer()
    {
        // nnp is read before the store, so the new player lands at the old length, while SetPlayer
        // receives the new length, e.g. 1 for the first player.
        var nnp = Players.length;
        // An object tagged Respawn must exist in the scene; the player and camera spawn at its
        // pose.
        var rs = GameObject.FindGameObjectWithTag("Respawn").transform;
        var ribbit = (GameObject) Instantiate(Player, rs.position, rs.rotation);
        Players[nnp] = ribbit;
        var g = (CharControler) ribbit.GetComponent(typeof(CharControler));
        g.SetPlayer(Players.length);
        DontDestroyOnLoad(ribbit);
        // In Joust no camera is made, and the player gets the neko power instead.
        if (!Joust)
        {
            GameObject cc = (GameObject) Instantiate(Cam, rs.position, rs.rotation);
            DontDestroyOnLoad(cc);
            var pos = cc.transform.position;
            // The camera starts at z -6000, and FollowOnX then eases it to z -1600.
            pos.z = - 6000;
            cc.transform.position = pos;
            var f = (FollowOnX) cc.GetComponent(typeof(FollowOnX));
            f.target = ribbit;
            Cameras[nnp] = cc;
        }
        else
        {
            ribbit.SendMessage("SetPower", (int)Power.neko);
        }
    }

    public virtual void RemovePlayer(int n)
    {
        // An index out of range is ignored. The camera at n is removed only if one exists there,
        // so a Joust player can be removed without one.
        if (Players.length > n)
        {
            var ribbit = (GameObject) Players[n];
            ribbit.active = false;
            Destroy(ribbit);
            Players.RemoveAt(n);
            if (Cameras.length <= n) return;
            ribbit = (GameObject) Cameras[n];
            ribbit.active = false;
            Destroy(ribbit);
            Cameras.RemoveAt(n);
        }
    }

    public virtual void Awake()
    {
        Debug.Log("GameInfo Awake");
        // Awake runs before Start, so StartSingle normally finds Network.isServer already true and
        // keeps this server.
        Network.Destroy(GameObject.FindGameObjectWithTag("NetCom"));
        Network.InitializeServer(1, 12345, false);
        Network.maxConnections = (-1);
        Network.minimumAllocatableViewIDs = 1000;
        Network.Instantiate(netcom, transform.position, transform.rotation, 0);
        gamestarted = true;
    }

    public virtual void SpawnNetCom()
    {
        Network.Instantiate(netcom, transform.position, transform.rotation, 0);
    }

    public virtual void StartSingle()
    {
        Debug.Log("StartSingle");
        if (!Network.isServer)
        {
            Debug.Log("Restarting the server");
            Destroy(GameObject.FindGameObjectWithTag("NetCom"));
            Network.InitializeServer(1, 12345, false);
            Network.maxConnections = (-1);
            Network.minimumAllocatableViewIDs = 1000;
            Network.Instantiate(netcom, transform.position, transform.rotation, 0);
        }
        else
        {
            Debug.Log("ok, so server was still going.");
        }

        // Reduces the session to exactly one player, creating one if none exist. It then widens
        // the first camera back to full screen after a split.
        while (Players.length > 1)
        {
            RemovePlayer(Players.length - 1);
        }

        while (Players.length <= 0)
        {
            Debug.Log("Hey, I made a new player... guys?");
            AddPlayer();
        }

        if (Cameras.length > 0)
        {
            var c = (GameObject) Cameras[0];
            var r = c.camera.rect;
            r.width = 1;
            c.camera.rect = r;
        }

        GameType = gmetype.One;
        print("Single");
    }

    public virtual void gamestartotron()
    {
        Debug.Log("GAME START O TRON!!!!!!!!!!!!");
        gamestarted = true;
    }

    /// <summary>
    /// This is a coroutine, so its yields let deferred Destroy calls finish before the server
    /// restarts and NetCom spawns again.
    /// </summary>
    public virtual IEnumerator OnDisconnectedFromServer(NetworkDisconnection info)
    {
        if (info == NetworkDisconnection.LostConnection)
        {
            gamestarted = true;
            DiscoReason = "Lost Connection :(";
            Debug.Log("Lost Connection :(");
        }
        else
        {
            Debug.Log("Disconnected");
        }

        // Ending a Joust session always takes the full reset path and leaves Joust mode.
        if (Joust)
        {
            gamestarted = true;
            Joust = false;
        }

        // gamestarted chooses the full reset. It is true after a lost connection, after Joust,
        // after Return to Menu, or when set by Awake or gamestartotron.
        if (gamestarted)
        {
            Debug.Log("Propper Diconnect: " + DiscoReason);
            gamestarted = false;
            print("nukingplayers next");
            NukeAllPlayers();
            Debug.Log("Restarting the server");
            yield return null;
            // Destroy is deferred, so this waits a frame between checks until no NetCom remains.
            while (GameObject.FindGameObjectWithTag("NetCom") != null)
            {
                Destroy(GameObject.FindGameObjectWithTag("NetCom"));
                yield return null;
            }

            Network.InitializeServer(1, 12345, false);
            Network.maxConnections = (-1);
            Network.minimumAllocatableViewIDs = 1000;
            yield return null;
            SpawnNetCom();
            print("Starting Single");
            StartSingle();
            // The buffered LoadLevel RPC carries DiscoReason to the start menu. The reason is then
            // reset for the next disconnect.
            GameObject.FindGameObjectWithTag("NetCom")
                .networkView.RPC("LoadLevel", RPCMode.AllBuffered, "StartMenu", DiscoReason);
            DiscoReason = "Disconnected";
        }
        else
        {
            Debug.Log("Disconnect without Gamestart");
        }

        // restart, set by Return to Menu, re-arms gamestarted so the next disconnect also resets
        // fully.
        if (restart)
        {
            gamestarted = true;
            restart = false;
        }
    }

    public virtual void SetDisco(string d)
    {
        DiscoReason = d;
    }

    public virtual void Toastify()
    {
        RemovePlayer(0);
    }

    public virtual void StartHost()
    {
        GameType = gmetype.Host;
    }

    public virtual void StartClient()
    {
        StartSingle();
        GameType = gmetype.Client;
    }

    public virtual void PlayerEnter()
    {
    }

    public virtual void OnGUI()
    {
        if (menuswitch)
        {
            GUI.skin = gooie;
            if (GUI.Button(new Rect(Screen.width / 2 - 100, 20, 200, 25), "Input Setup"))
            {
                menuswitch = false;
                cInput.ShowMenu(true, "label", "box", "button");
            }

            // A host with clients connected gets Return to Lobby. Everyone else gets Return to
            // Menu, which sets the flags and disconnects so that OnDisconnectedFromServer rebuilds
            // a single-player session.
            if (Network.connections.Length > 0 && Network.isServer)
            {
                if (GUI.Button(new Rect(Screen.width / 2 - 100, 50, 200, 25), "Return to Lobby"))
                {
                    menuswitch = false;
                    GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("LoadLevel", RPCMode.All, "HostLobby", "Lobby");
                }
            }
            else if (GUI.Button(new Rect(Screen.width / 2 - 100, 50, 200, 25), "Return to Menu"))
            {
                gamestarted = true;
                menuswitch = false;
                DiscoReason = "Returning to Start Menu";
                restart = true;
                Network.Disconnect();
            }

            if (GUI.Button(new Rect(Screen.width / 2 - 100, 80, 200, 25), "Quit"))
            {
                Application.Quit();
            }
        }
    }

    public virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape toggles the menu drawn by OnGUI.
            menuswitch = !menuswitch;
        }
    }

    public virtual void Main()
    {
    }
}
