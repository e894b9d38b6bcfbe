using System.Linq;
using UnityEngine;
using Xunit;

public class FlowTests : GameTest
{
    /// <summary>
    /// Looked up by tag on every access, so it finds whichever GameInfo exists after a level load.
    /// </summary>
    static GameInfo Info => Net<GameInfo>("GameInfo");
    /// <summary>
    /// Counts the objects carrying the tag at this moment; the camera assert below shows 0 is a
    /// valid result.
    /// </summary>
    static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    [Fact]
    public void AJoustLauncherMarksTheGameRemovesOldCamerasAndTurnsEveryoneNeko()
    {
        // The level build adds a launcher with Joust set and a PenguinCounter. The asserts expect
        // the launch to mark the game, leave no MainCamera, give the player the neko power and
        // remove that counter.
        StartIn("NekoJoust", () =>
        {
            var launcher = new GameObject("GameLauncher").AddComponent<GameLauncher>();
            launcher.Joust = true;
            new GameObject("PenguinCounter").AddComponent<PenguinCounter>();
        });
        Assert.True(Info.Joust);
        Assert.Equal(0, Count("MainCamera"));
        Assert.Equal(Power.neko, Player().PowerUp);
        Assert.Null(GameObject.Find("PenguinCounter"));

        // Level "5" builds its own PenguinCounter. After loading it and stepping two frames the
        // counter is present, so the removal above belongs to the joust launch only.
        Engine.Level("5", () => new GameObject("PenguinCounter").AddComponent<PenguinCounter>());
        Application.LoadLevel("5");
        Engine.Step(2);
        Assert.NotNull(GameObject.Find("PenguinCounter"));
    }

    [Fact]
    public void SplitScreenGivesTwoHalfWidthCamerasAndSingleGoesBackToOne()
    {
        StartGame();
        // One frame is needed before the second player and camera exist.
        Info.StartSplitScreen();
        Engine.Step();
        Assert.Equal(2, Count("Player"));
        // Cameras are compared in the order FindGameObjectsWithTag returns them: the left half (x
        // 0) first, the right half (x 0.5) second.
        var cams = GameObject.FindGameObjectsWithTag("MainCamera").Select(c => c.camera).ToArray();
        Assert.Equal(new[] { 0f, 0.5f }, cams.Select(c => c.rect.x));
        Assert.Equal(new[] { 0.5f, 0.5f }, cams.Select(c => c.rect.width));
        // ~512 clears only bit 9 and ~1024 clears only bit 10, so each camera leaves out exactly
        // one layer, and a different one.
        Assert.Equal(new[] { ~512, ~1024 }, cams.Select(c => c.cullingMask));
        Assert.Equal(gmetype.Split, Info.GameType);
        // The emitter sits at x 60, far from player 1 at the spawn, so only player 2's camera can
        // come near it.
        var far = Spawn<ParticlesOn>("Far", new Vector3(60, 3, 2), Vector3.one).gameObject.AddComponent<ParticleEmitter>();
        // Player 2's followed target moves next to the emitter; the 110 frames give that camera
        // time to follow before the emitter is checked.
        cams[1].GetComponent<FollowOnX>().target.transform.position = new Vector3(60, 2, 2);
        Engine.Step(110);
        Assert.True(far.enabled, "player 2's camera sees it");

        // Client play goes back to a single player and a full-width main camera.
        Info.StartClient();
        Engine.Step();
        Assert.Equal(1, Count("Player"));
        Assert.Equal(1, Camera.main.rect.width);
        Assert.Equal(gmetype.Client, Info.GameType);
        // StartHost and Split change GameType at once, with no frame stepped before the assert.
        Info.StartHost();
        Assert.Equal(gmetype.Host, Info.GameType);
        Info.Split();
        Assert.Equal(gmetype.Split, Info.GameType);

        // Toastify removes every player after one frame. NukeAllPlayers is called straight after
        // StartSplitScreen, before any frame, and must still leave neither players nor cameras.
        Info.Toastify();
        Engine.Step();
        Assert.Equal(0, Count("Player"));
        Info.StartSplitScreen();
        Info.NukeAllPlayers();
        Engine.Step();
        Assert.Equal(0, Count("Player") + Count("MainCamera"));
        // Fails when the captured log mentions any exception.
        NoErrors();
    }

    [Fact]
    public void EscapeOpensTheMenuWhoseButtonsSetInputQuitOrReturn()
    {
        StartGame();
        // One frame of escape draws the pause menu with these three labels first, in this order.
        Hold("escape", 1);
        Assert.Equal(new[] { "Input Setup", "Return to Menu", "Quit" }, Engine.Drawn.Take(3));
        // Input Setup replaces the menu: the binding list is drawn and Quit no longer is.
        Engine.Click("Input Setup");
        Engine.Step(2);
        Assert.Contains("Jump1: space", Engine.Drawn);
        Assert.DoesNotContain("Quit", Engine.Drawn);
        // A clicked binding takes the next key held, so z becomes Jump1; Close hides the list
        // again after two frames.
        Engine.Click("Jump1: space");
        Engine.Step();
        Hold("z", 1);
        Assert.Contains("Jump1: z", Engine.Drawn);
        Engine.Click("Close");
        Engine.Step(2);
        Assert.DoesNotContain("Jump1: z", Engine.Drawn);

        Hold("escape", 1);
        Engine.Click("Quit");
        Engine.Step();
        // Quit is checked through the captured console log, not by the process ending.
        Assert.Contains("Application.Quit", log.ToString());

        // With two connections set, the menu offers Return to Lobby, which loads HostLobby after
        // 110 frames.
        Engine.Level("HostLobby", () => new GameObject("Respawn") { tag = "Respawn" });
        Network.connections = new NetworkPlayer[2];
        Engine.Step();
        Engine.Click("Return to Lobby");
        Engine.Step(110);
        Assert.Equal("HostLobby", Application.loadedLevelName);

        // With no connections, Return to Menu takes the disconnect path shown by the log line, and
        // gamestarted stays true.
        Network.connections = new NetworkPlayer[0];
        Hold("escape", 1);
        Engine.Click("Return to Menu");
        Engine.Step(5);
        Assert.Contains("Propper Diconnect: Returning to Start Menu", log.ToString());
        Assert.True(Info.gamestarted);
        NoErrors();
    }

    [Fact]
    public void LosingTheConnectionRestartsSinglePlayAndGoesBackToTheStartMenuWithTheReason()
    {
        StartIn("1");
        // The lost-connection message is sent directly, as the network would send it.
        Info.SendMessage("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
        Engine.Step();
        // One frame later the player is gone. Five more frames bring back a server with one NetCom
        // and one player, and the level text gives the reason.
        Assert.Equal(0, Count("Player"));
        Engine.Step(5);
        Assert.True(Network.isServer);
        Assert.Equal(1, Count("NetCom"));
        Assert.Equal(1, Count("Player"));
        Assert.Equal("Lost Connection :(", GameObject.Find("LevelTxt(Clone)").GetComponent<TextMesh>().text);
        // After another 100 frames StartMenu is loaded and gamestarted is false.
        Engine.Step(100);
        Assert.Equal("StartMenu", Application.loadedLevelName);
        Assert.False(Info.gamestarted);

        // A disconnect that arrives while no game is started only writes its log line and leaves
        // the single player in place.
        Info.SendMessage("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        Assert.Contains("Disconnect without Gamestart", log.ToString());
        Assert.Equal(1, Count("Player"));
        NoErrors();
    }
}
