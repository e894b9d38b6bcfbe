/*
 * Tests the network lobby for host and client: starting a server and registering it with the
 * master server, each mode's start button and level, unlock warps, exiting back to single play,
 * and listing and joining hosts. Lobby events are driven by sending the lobby's network messages
 * directly and by clicking drawn buttons. The master server's list is set up and read with
 * RegisterHost, RequestHostList and PollHostList.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests : NetworkTest
{
    [Fact]
    public void AHostStartsAServerRegistersItselfAndMakesItsPlayerAndNetCom()
    {
        // These prefs feed the registered host entry: game name Hard, comment Mario.
        PlayerPrefs.SetInt("hardness", 2);
        PlayerPrefs.SetString("playername", "Mario");
        var lobby = InLobby(gmetype.Host);
        Assert.True(Network.isServer);
        // The host's server listens on port 25002.
        Assert.Equal(25002, Network.player.port);
        Assert.Equal("Server Started!", lobby.txt.text);
        MasterServer.RequestHostList("Tiny Plumbers RC1");
        var host = MasterServer.PollHostList().Single();
        Assert.Equal(("Hard", "Mario", 7), (host.gameName, host.comment, host.playerLimit));
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
        Assert.Single(GameObject.FindGameObjectsWithTag("NetCom"));
        // The main camera follows the host's own player.
        Assert.Same(Player().gameObject, Camera.main.GetComponent<FollowOnX>().target);

        // A made-up peer; sending the connect and disconnect messages directly drives the lobby's
        // status text.
        var peer = new NetworkPlayer { guid = "5", ipAddress = "127.0.0.1", port = 40000 };
        lobby.SendMessage("OnPlayerConnected", peer);
        Assert.Equal("Player 2 connected", lobby.txt.text);
        lobby.SendMessage("OnPlayerDisconnected", peer);
        Assert.Equal("Player 1 disconnected from 127.0.0.1:40000", lobby.txt.text);

        // Without unlocks no Level Warp is drawn; the unlock test below sets "1,2,3" to show it.
        Assert.DoesNotContain("Level Warp", Engine.Drawn);
        // START loads level "1" after 110 frames, and the host no longer appears in the list.
        Engine.Click("START");
        Engine.Step(110);
        Assert.Equal("1", Application.loadedLevelName);
        MasterServer.RequestHostList("Tiny Plumbers RC1");
        Assert.Empty(MasterServer.PollHostList());
        NoErrors();
    }

    [Theory]
    [InlineData("CTF", "START CTF", "CTF")]
    [InlineData("Custom", "START", "CustomWarp")]
    [InlineData("Joust", "START", "NekoJoust")]
    public void EachModeStartsItsLevelAndHasItsDifficultyText(string mode, string button, string level)
    {
        // Sets the Lobby's bool field named by mode through reflection. The difficulty text then
        // equals the mode name, and each mode's button loads its own level.
        var lobby = InLobby(gmetype.Host, l => typeof(Lobby).GetField(mode).SetValue(l, true));
        Assert.Equal(mode, lobby.howhard);
        Engine.Click(button);
        Engine.Step(110);
        Assert.Equal(level, Application.loadedLevelName);
    }

    [Fact]
    public void UnlocksShowTheWarpsAndExitGoesBackToSinglePlay()
    {
        PlayerPrefs.SetString("unlocks", "1,2,3");
        InLobby(gmetype.Host);
        Assert.Contains("Level Warp", Engine.Drawn);
        Assert.Contains("Boss Warp", Engine.Drawn);
        // Exit loads "Lobby" on port 12345 in single play, and after five frames there is still
        // exactly one NetCom.
        Engine.Click("Exit");
        Engine.Step();
        Assert.Equal("Lobby", Application.loadedLevelName);
        Assert.Equal(12345, Network.player.port);
        Assert.Equal(gmetype.One, Info.GameType);
        Engine.Step(5);
        Assert.Single(GameObject.FindGameObjectsWithTag("NetCom"));
        NoErrors();
    }

    [Theory]
    [InlineData("Connect")]
    [InlineData("LAN Connect")]
    public void AClientListsTheHostsAndConnectsToOneOrToATypedAddress(string button)
    {
        // Registered before the lobby opens, Luigi is listed at once; Peach, registered later, is
        // checked only after 500 frames.
        MasterServer.RegisterHost("Tiny Plumbers RC1", "Normal", "Luigi");
        var lobby = InLobby(gmetype.Client);
        Assert.Contains("Luigi 1 / 0 Type: Normal", Engine.Drawn);
        MasterServer.RegisterHost("Tiny Plumbers RC1", "Hard", "Peach");
        Engine.Step(500);
        Assert.Contains("Peach 1 / -1 Type: Hard", Engine.Drawn);

        // The typed address is what either button connects to.
        Engine.Type("127.0.0.1");
        Engine.Click(button);
        Engine.Step();
        Network.Instantiate(Resources.Load("NetCom"), Vector3.zero, Quaternion.identity, 0); // the host's NetCom arrives
        Engine.Step();
        Assert.True(Network.isClient);
        Assert.Single(GameObject.FindGameObjectsWithTag("NetCom"));
        Assert.Equal("127.0.0.1", Network.connections[0].ipAddress);
        // Once connected, the IfHost object is gone, the lobby has no Camera, and the client owns
        // its player.
        Assert.Null(GameObject.Find("IfHost"));
        Assert.Null(lobby.GetComponent<Camera>());
        Assert.True(Player().networkView.isMine);
        NoErrors();
    }
}
