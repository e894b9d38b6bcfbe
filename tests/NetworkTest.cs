// The base of the network tests: the networked player prefab and a Lobby level, as the host would make them.
using System;
using UnityEngine;

public abstract class NetworkTest : GameTest
{
    protected static GameInfo Info => Net<GameInfo>("GameInfo");

    /// <summary>
    /// Builds the networked player on the host's ordinary player. NetCharCon starts disabled and
    /// shares the CharControler's sprite, shirt, hat and woosh, and a NameTag child gets text and a
    /// renderer. RemotePlayerTests expects NetCharCon to be switched on for a copy that arrives
    /// from another peer.
    /// </summary>
    protected static GameObject NetPlayer() => Engine.Prefab("NetPlayer", () =>
    {
        var p = Host.Player();
        var cc = p.GetComponent<CharControler>();
        var nc = p.AddComponent<NetCharCon>();
        nc.enabled = false;
        nc.Sprite1 = cc.Sprite1;
        nc.Shirt = cc.Shirt;
        nc.cowboyhat = cc.cowboyhat;
        nc.woosh = cc.woosh;
        nc.NameTag = Host.Child(p, "NameTag");
        nc.NameTag.AddComponent<TextMesh>();
        nc.NameTag.AddComponent<Renderer>();
        p.AddComponent<PlayerNetworkInit>().Cam = (GameObject)Resources.Load("Camera");
        return p;
    });

    protected static void Floor()
    {
        new GameObject("Respawn") { tag = "Respawn" }.transform.position = new Vector3(0, 2, 2);
        Host.Box("Floor", new Vector3(0, 0, 2), new Vector3(60, 1, 4));
    }

    /// <summary>Starts the game, sets the game type as the menu would, and loads a Lobby level.</summary>
    protected static Lobby InLobby(gmetype type, Action<Lobby> setup = null)
    {
        StartGame();
        Info.GameType = type;
        var player = NetPlayer();
        Engine.Level("Lobby", () =>
        {
            new GameObject("GameLauncher").AddComponent<GameLauncher>();
            Floor();
            new GameObject("IfHost");
            var lobby = new GameObject("Lobby") { tag = "Lobby" }.AddComponent<Lobby>();
            lobby.gameObject.AddComponent<Camera>();
            lobby.txt = Host.Child(lobby.gameObject, "txt").AddComponent<TextMesh>();
            lobby.NCom = (GameObject)Resources.Load("NetCom");
            lobby.playerPrefab = player.transform;
            lobby.hardtexts = new[] { "Easy", "Normal", "Hard", "Insane", "Joust", "CTF", "Custom" };
            // setup runs after every field is set, so a test can override any of them.
            setup?.Invoke(lobby);
        });
        // Each level the lobby may launch gets a floor; StartMenu is skipped and has no level
        // built here.
        foreach (var level in new[] { "1", "2", "CTF", "CustomWarp", "NekoJoust", "StartMenu" })
            if (level != "StartMenu") Engine.Level(level, Floor);
        Application.LoadLevel("Lobby");
        // Three steps let the Lobby level load before its Lobby is looked up by tag.
        Engine.Step(3);
        return GameObject.FindWithTag("Lobby").GetComponent<Lobby>();
    }
}
