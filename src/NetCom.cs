/*
 * A networked coordinator that survives scene loads and relays game events through its NetworkView
 * as RPCs. The server tracks each player's lives by guid and disconnects everyone once no tracked
 * player has lives above zero. A level change starts in LoadLevel, which runs on the server and
 * skips a repeat of the same level. LoadLevelClient then runs on every peer: it pauses network
 * traffic, sets a new level prefix and loads the scene. OnLevelWasLoaded resumes traffic and
 * broadcasts LevelLoadedUp, and the server starts the Generator once every lobby player has
 * reported in. The class also runs a chat window and forwards per-object RPCs to scene objects
 * found by name.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
public class NetCom : MonoBehaviour
{
    /// <summary>
    /// plrs and plli are parallel arrays: index n of plrs holds a player guid and index n of plli
    /// that player's latest life count, and addlife appends to both together so they stay the same
    /// length.
    /// </summary>
    public Array plrs = new Array();
    public Array plli = new Array();
    public string lastlevel;
    /// <summary>
    /// Incremented by the server for each accepted level change and passed to
    /// Network.SetLevelPrefix on every peer, so network messages from the previous level are kept
    /// apart from the new one.
    /// </summary>
    private int levelPrefix = 0;
    public GameObject LevelTxt;
    public bool doload;
    /// <summary>
    /// Server-side count of LevelLoadedUp calls since the last load, compared with the lobby's
    /// playerCount; reset to 0 in LoadLevelClient.
    /// </summary>
    public int loadedguys;
    public Color BGColor;
    public GameObject Counter;
    /// <summary>
    /// Server-side count of GotAGuy reports for the current level; reset to 0 in LoadLevelClient.
    /// </summary>
    private int guysin;
    /// <summary>
    /// Ensures GotAGuy spawns only one CountDown per level; cleared again at the start of each
    /// LoadLevelClient.
    /// </summary>
    private bool countstarted = false;
    public GUISkin skin;
    public bool showChat = false;
    private string inputField = string.Empty;
    private bool display = true;
    /// <summary>
    /// Chat history of ChatEntry objects, capped at 50 by ApplyGlobalChatText with the oldest entry
    /// dropped first.
    /// </summary>
    private ArrayList entries = new ArrayList();
    private Vector2 scrollPosition;
    /// <summary>
    /// Fixed screen area for the chat box: origin at 50,50, 300 pixels wide and 200 tall.
    /// </summary>
    private Rect window = new Rect(50, 50, 300, 200);
    /// <summary>
    /// Set by Update when the chat opens; OnGUI clears it and starts FocusControl, so focusing
    /// happens once per opening.
    /// </summary>
    private bool focus = false;
    void Awake()
    {
        // Keeps this object across scene loads, so the lives table, level prefix, counters and
        // chat history persist from level to level.
        DontDestroyOnLoad(this);
        Debug.Log("NetCom Awaken");
        // Runs LevelLoadedUp locally once at startup, so on the first scene the server counts
        // itself and can start the Generator without waiting for an RPC.
        StartCoroutine(LevelLoadedUp());
    }
    void StopMusic()
    {
        // RPCMode.All runs musicstop on every peer, including this one.
        this.networkView.RPC("musicstop", RPCMode.All);
    }
    [RPC]
    void musicstop()
    {
        // Requires an object tagged Music in the current scene to receive the stop message.
        GameObject.FindWithTag("Music").SendMessage("stop");
    }
    void QuickMusic()
    {
        Debug.Log("Sending Quick Music");
        this.networkView.RPC("musicquick", RPCMode.All);
    }
    [RPC]
    void musicquick()
    {
        Debug.Log("Got QUick Music");
        GameObject.FindWithTag("Music").SendMessage("SpeedUp");
    }
    void clearlives()
    {
        // Both arrays are cleared together so their indices stay aligned.
        plrs.clear();
        plli.clear();
    }
    /// <summary>
    /// Does a linear search of plrs for the guid. On a match it overwrites the paired count;
    /// otherwise it appends the guid and count at the same new index. Example: with plrs [a,b] and
    /// plli [3,2], addlife(b,1) gives plli [3,1], and addlife(c,5) then gives plrs [a,b,c] and plli
    /// [3,1,5].
    /// </summary>
    void addlife(string plr, int li)
    {
        bool found = false;
        // The loop does not stop at the first match, so every matching entry is updated.
        for (int n = 0; n < plrs.length; n++)
        {
            if (object.Equals(plrs[n], plr))
            {
                Debug.Log("Has!: " + plr);
                found = true;
                plli[n] = li;
            }
        }
        if (!found)
        {
            Debug.Log("HasNot " + plr);
            plrs.Add(plr);
            plli.Add(li);
        }
        Debug.Log("Known Players: " + plrs.length);
    }
    /// <summary>
    /// Returns true if any tracked player has more than 0 lives. Example: plli [0,0,2] gives true
    /// and [0,0] gives false; an empty list also gives false.
    /// </summary>
    bool checklife()
    {
        Debug.Log("CheckingLife for " + plli.length);
        bool life = false;
        // Each element is read as an int; addlife is the only code here that fills plli, and it
        // only adds ints.
        foreach (int l in plli)
        {
            if (l > 0)
            {
                life = true;
                Debug.Log("Check Life returning TRUE");
            }
        }
        return life;
    }
    void OkHowAbout(int L)
    {
        // AllBuffered sends this peer's life count, keyed by its guid, to every peer and to later
        // joiners; only the server acts on it.
        this.networkView.RPC("UpdateLives", RPCMode.AllBuffered, L, Network.player.guid);
    }
    [RPC]
    void UpdateLives(int Lives, string guy)
    {
        // Only the server keeps the lives table and decides game over.
        if (Network.isServer)
        {
            Debug.Log("L:" + Lives + " " + Time.realtimeSinceStartup);
            addlife(guy, Lives);
            // Once every tracked player is at 0 or below, GameInfo is told "Game Over" and the
            // server disconnects all clients. addlife runs first, so the list is never empty here.
            if (!checklife())
            {
                GameObject.FindGameObjectWithTag("GameInfo").SendMessage("SetDisco", "Game Over");
                Debug.Log("Everyone is Toast, Disconnecting");
                Network.Disconnect();
            }
        }
    }
    [RPC]
    void LoadLevel(string level, string LevelText)
    {
        if (Network.isServer)
        {
            // A request for the level that is already loaded is ignored, so repeated requests
            // cause a single load; StartMenu is exempt and can always be reloaded.
            if (this.lastlevel != level || level == "StartMenu")
            {
                this.lastlevel = level;
                // The prefix is bumped before the broadcast so every peer receives the same new
                // value as an argument.
                ++this.levelPrefix;
                // The RPC is buffered so that players who join later also load the current level
                // with the current prefix.
                this.networkView.RPC("LoadLevelClient", RPCMode.AllBuffered, level, LevelText, this.levelPrefix);
            }
        }
    }
    /// <summary>
    /// Called once locally from Awake and again by each peer's OnLevelWasLoaded. With no Lobby
    /// object, the server starts the Generator at once. With a Lobby, it waits until loadedguys
    /// equals the lobby's playerCount. Example: with playerCount 3, the third report sends
    /// StartLoading.
    /// </summary>
    [RPC]
    IEnumerator LevelLoadedUp()
    {
        if (Network.isServer)
        {
            ++this.loadedguys;
            GameObject lo = GameObject.FindGameObjectWithTag("Lobby");
            GameObject gen;
            if (lo == null)
            {
                Debug.Log("No Lobby Starting");
                gen = GameObject.Find("Generator");
                if (gen != null)
                {
                    yield return null;
                    gen.SendMessage("StartLoading");
                }
            }
            else
            {
                Lobby lob = (Lobby)lo.GetComponent(typeof(Lobby));
                int pl = lob.playerCount;
                Debug.Log("LoadedGuys: " + pl + ":" + this.loadedguys);
                // The check is equality rather than >=, so only the report that brings the count
                // exactly to playerCount starts the Generator, and later reports do not restart
                // it.
                if (this.loadedguys == pl)
                {
                    Debug.Log("Enough Players");
                    gen = GameObject.Find("Generator");
                    if (gen != null)
                    {
                        yield return null;
                        gen.SendMessage("StartLoading");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Runs on every peer. The server network-spawns the level title object and sets its text on
    /// all peers. Every peer then waits 2 seconds before resetting its counters and changing
    /// scenes.
    /// </summary>
    [RPC]
    IEnumerator LoadLevelClient(string level, string LevelText, int Prefix)
    {
        // Cleared here so that a new countdown can start on the next level.
        this.countstarted = false;
        if (Network.isServer)
        {
            GameObject lt = (GameObject)Network.Instantiate(this.LevelTxt, new Vector3(0.5f, 0.5f, 11f), this.transform.rotation, 0);
            lt.networkView.RPC("settext", RPCMode.All, LevelText);
        }
        yield return new WaitForSeconds(2f);
        this.levelPrefix = Prefix;
        // Both counters restart from zero before the load, so LevelLoadedUp and GotAGuy count only
        // reports for the new level.
        this.loadedguys = 0;
        this.guysin = 0;
        Debug.Log("Loading level " + level + " with prefix " + this.levelPrefix.ToString());
        if (Network.isServer)
        {
            // On the server, sending on group 0 and message processing stay off until
            // OnLevelWasLoaded turns them back on after the scene has changed.
            Network.SetSendingEnabled(0, false);
            Network.isMessageQueueRunning = false;
        }
        // The prefix must be set before Application.LoadLevel so the new scene's network traffic
        // carries it.
        Network.SetLevelPrefix(this.levelPrefix);
        Application.LoadLevel(level);
    }
    /// <summary>
    /// A Unity callback after each scene load. It re-enables message processing and sending on
    /// group 0 on every peer. Two frames later, it broadcasts buffered LevelLoadedUp, which only
    /// the server counts.
    /// </summary>
    IEnumerator OnLevelWasLoaded(int i)
    {
        Debug.Log("NetCom Level Loaded");
        Network.isMessageQueueRunning = true;
        Network.SetSendingEnabled(0, true);
        yield return null;
        yield return null;
        this.networkView.RPC("LevelLoadedUp", RPCMode.AllBuffered);
    }
    /// <summary>
    /// Loads a prefab from Resources by path and spawns it at v with this object's rotation. It
    /// names the copy "g" plus id so that NetDestroy, WalkMe, Kill and the others can find it by
    /// name, then sets its z rotation to r degrees. Example: id 42 gives an object named "g42".
    /// </summary>
    [RPC]
    void NetBuild(string name, int id, Vector3 v, float r)
    {
        GameObject c = (GameObject)Resources.Load(name);
        // This is a plain local instance rather than a network instance; each peer builds its own
        // copy when it receives the RPC.
        GameObject p = (GameObject)Object.Instantiate(c, v, this.transform.rotation);
        p.name = "g" + id;
        Vector3 e = p.transform.eulerAngles;
        e.z = r;
        p.transform.eulerAngles = e;
    }
    void ToastMe(string id)
    {
        // Buffered so that peers joining later also remove the object.
        this.networkView.RPC("NetDestroy", RPCMode.AllBuffered, id);
    }
    [RPC]
    void NetDestroy(string id)
    {
        // GameObject.Find looks the object up by name across the scene, so these RPCs depend on
        // names being unique.
        GameObject Z = GameObject.Find(id);
        if (Z != null)
            Object.Destroy(Z);
        else
            Debug.Log(id + " Not Found for Nuke");
    }
    [RPC]
    void WalkMe(string id)
    {
        GameObject Z = GameObject.Find(id);
        if (Z != null)
        {
            Z.SendMessage("StartWalking");
        }
        else
            Debug.Log(id + " Not Found for Walk");
    }
    [RPC]
    void Deflicker(string id)
    {
        // Unlike NetDestroy and WalkMe, a missing object is ignored here without a log line, as it
        // is in Reflicker and Kill.
        GameObject Z = GameObject.Find(id);
        if (Z != null)
        {
            Z.SendMessage("NoBreakify");
        }
    }
    [RPC]
    void Reflicker(string id)
    {
        GameObject Z = GameObject.Find(id);
        if (Z != null)
        {
            Z.SendMessage("UnBreak");
        }
    }
    [RPC]
    void Kill(string id)
    {
        GameObject Z = GameObject.Find(id);
        if (Z != null)
        {
            Z.SendMessage("NetDie");
        }
    }
    /// <summary>
    /// Stores the colour at full alpha in BGColor right away. It then polls once per frame until
    /// Camera.main exists, for example while a scene is still loading, and only then applies the
    /// colour.
    /// </summary>
    [RPC]
    IEnumerator SetBGC(float r, float g, float b)
    {
        // The three components are concatenated with no separator.
        Debug.Log("SetBGColor:" + r + g + b);
        Color c = new Color();
        c.a = 1;
        c.r = r;
        c.g = g;
        c.b = b;
        BGColor = c;
        while (Camera.main == null)
            yield return null;
        Camera.main.backgroundColor = c;
    }
    /// <summary>
    /// Sets the destination level and title text on the named object's WarpPipe; the object must
    /// exist and carry a WarpPipe component.
    /// </summary>
    [RPC]
    void NetWarp(string id, string lvl, string lvltxt)
    {
        Debug.Log("Setting NetWarp: " + lvl);
        GameObject Z = GameObject.Find(id);
        WarpPipe wp = (WarpPipe)Z.GetComponent("WarpPipe");
        wp.level = lvl;
        wp.WarpText = lvltxt;
    }
    /// <summary>
    /// Does the same as NetWarp for an EndofLevel component's WarpLev and WarpText.
    /// </summary>
    [RPC]
    void NetZone(string id, string lvl, string lvltxt)
    {
        GameObject Z = GameObject.Find(id);
        EndofLevel wp = (EndofLevel)Z.GetComponent("EndofLevel");
        wp.WarpLev = lvl;
        wp.WarpText = lvltxt;
    }
    /// <summary>
    /// Links two pipes in both directions so each one's endpipe points at the other;
    /// Pipe.OnTriggerStay does nothing until endpipe is set.
    /// </summary>
    [RPC]
    void NetPipe(string id1, string id2)
    {
        GameObject Z1 = GameObject.Find(id1);
        GameObject Z2 = GameObject.Find(id2);
        Pipe p = (Pipe)Z1.GetComponent("Pipe");
        p.endpipe = Z2;
        p = (Pipe)Z2.GetComponent("Pipe");
        p.endpipe = Z1;
    }
    /// <summary>
    /// Destroys only the child named "monster" of the named object, leaving the object itself in
    /// place.
    /// </summary>
    [RPC]
    void PipeNuke(string id)
    {
        Debug.Log("PipeMonster Kill GOt");
        GameObject Z1 = GameObject.Find(id);
        Object.Destroy(Z1.transform.FindChild("monster").gameObject);
    }
    /// <summary>
    /// The server counts players reaching the level end. With no Lobby, the next level loads at
    /// once. With a Lobby, the level loads when guysin reaches playerCount; before that, the first
    /// arrival spawns one networked CountDown with the same level and text. Example: with
    /// playerCount 3, the first arrival starts the countdown, the second does nothing, and the
    /// third loads the level.
    /// </summary>
    [RPC]
    void GotAGuy(string WarpLev, string WarpText)
    {
        if (Network.isServer)
        {
            ++this.guysin;
            GameObject c = GameObject.FindGameObjectWithTag("Lobby");
            if (c == null)
            {
                Debug.Log("No Lobby");
                // Goes through the NetCom-tagged object; LoadLevel itself acts only on the server
                // and skips a repeat of the same level.
                GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("LoadLevel", RPCMode.AllBuffered, WarpLev, WarpText);
            }
            else
            {
                Lobby lobb = (Lobby)c.GetComponent(typeof(Lobby));
                int playerCount = lobb.playerCount;
                Debug.Log(playerCount + ":" + guysin);
                if (guysin == playerCount)
                {
                    Debug.Log("Loading level from EoL");
                    GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("LoadLevel", RPCMode.AllBuffered, WarpLev, WarpText);
                }
                else if (!countstarted)
                {
                    countstarted = true;
                    Debug.Log("Starting COunt DOwn");
                    GameObject m = (GameObject)Network.Instantiate(Counter, transform.position, transform.rotation, 0);
                    CountDown p = (CountDown)m.GetComponent("CountDown");
                    p.StartCountDown(WarpLev, WarpText);
                }
            }
        }
    }
    /// <summary>
    /// Acts only on clients: true sends getfat and false sends getsense to the object named
    /// chocolategui.
    /// </summary>
    [RPC]
    void princessangry(bool fat)
    {
        if (!Network.isServer)
        {
            if (fat)
                GameObject.Find("chocolategui").SendMessage("getfat");
            else
                GameObject.Find("chocolategui").SendMessage("getsense");
        }
    }
    /// <summary>
    /// Waits three frames before focusing, so the call comes after OnGUI has drawn and named the
    /// text field while showChat is on.
    /// </summary>
    IEnumerator FocusControl()
    {
        yield return null;
        yield return null;
        yield return null;
        GUI.FocusControl("Chat input field");
    }
    void OnGUI()
    {
        if (this.showChat)
        {
            GUI.skin = this.skin;
            GUILayout.BeginArea(this.window);
            this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
            // Only the text of each entry is drawn; the mine flag is not used here.
            foreach (ChatEntry entry in this.entries)
                GUILayout.Label(entry.text);
            GUILayout.EndScrollView();
            // This name must match the one FocusControl passes to GUI.FocusControl.
            GUI.SetNextControlName("Chat input field");
            this.inputField = GUILayout.TextField(this.inputField);
            // On Return with a non-empty line, the text goes to the other peers with mine 0 and is
            // applied locally with mine 1, so each peer records it once.
            if (Input.GetKeyDown(KeyCode.Return) && this.inputField.Length > 0)
            {
                this.networkView.RPC("ApplyGlobalChatText", RPCMode.Others, this.inputField, 0);
                this.ApplyGlobalChatText(this.inputField, 1);
                this.inputField = string.Empty;
            }
            GUILayout.EndArea();
            if (this.focus)
            {
                this.focus = false;
                // focus was cleared on the line above, so only one FocusControl coroutine starts
                // per opening.
                StartCoroutine(FocusControl());
            }
        }
    }
    void Update()
    {
        // Toggles the chat on release of the "Chat" input; opening it also requests focus for the
        // text field.
        if (cInput.GetKeyUp("Chat"))
        {
            this.showChat = !this.showChat;
            if (this.showChat)
                this.focus = true;
        }
    }
    /// <summary>
    /// mine is 1 for the local sender and 0 for received lines. Each call plays this object's
    /// AudioSource and appends the entry. When the list passes 50, the oldest entry is removed, so
    /// adding the 51st drops index 0. A very large scroll y then scrolls the view to the bottom so
    /// the newest line shows.
    /// </summary>
    [RPC]
    void ApplyGlobalChatText(string str, int mine)
    {
        ChatEntry entry = new ChatEntry();
        entry.text = str;
        if (mine == 1)
            entry.mine = true;
        else
            entry.mine = false;
        this.audio.Play();
        this.entries.Add(entry);
        if (this.entries.Count > 50)
            this.entries.RemoveAt(0);
        this.scrollPosition.y = 1000000f;
    }
    /// <summary>
    /// Forwards the wave number to the object named Joust.
    /// </summary>
    [RPC]
    void Wave(int w)
    {
        GameObject.Find("Joust").SendMessage("SetWave", w);
    }
}
