/*
 * Drives NetCom's RPC handlers and messages inside a running game and checks what they do to
 * levels, lives, world objects, music and chat. Each test builds its levels through Engine.Level
 * callbacks. It then fires RPCs with the Rpc helper or sends messages straight to the NetCom
 * component, steps the engine and asserts on scene objects. The static chunk field ties the
 * Generator helper to the first test, so the test can watch each level's start chunk being
 * switched on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NetComTests : NetworkTest
{
    static NetCom NetCom => Net<NetCom>();
    /// <summary>
    /// Sends on NetCom's own networkView with RPCMode.All, which includes the caller, so the
    /// handlers run here too. Most assertions follow with no engine step, so the tests expect the
    /// handlers to take effect at once.
    /// </summary>
    static void Rpc(string name, params object[] args) => NetCom.networkView.RPC(name, RPCMode.All, args);

    /// <summary>
    /// Reassigned by every Generator call, so once a second level has loaded it refers to that
    /// level's start chunk.
    /// </summary>
    static GameObject chunk;

    /// <summary>
    /// Sets up a LevelGen whose start chunk is created inactive, so a later active state shows the
    /// generator has started. With players above zero it adds a disabled Lobby tagged Lobby. The
    /// first test shows the generator waiting on that lobby's playerCount.
    /// </summary>
    static void Generator(int players)
    {
        var gen = new GameObject("Generator").AddComponent<LevelGen>();
        gen.levelname = "no chunks here";
        gen.StartChunk = chunk = new GameObject("Start chunk");
        gen.StartChunk.active = false;
        gen.EndChunk = new GameObject("End chunk");
        if (players > 0)
        {
            var lobby = new GameObject("Lobby") { tag = "Lobby" }.AddComponent<Lobby>();
            lobby.enabled = false;
            lobby.playerCount = players;
        }
    }

    [Fact]
    public void ALevelChangeShowsItsTextWaitsLoadsAndStartsTheGeneratorOnceEveryoneLoaded()
    {
        StartGame();
        Engine.Level("2", () => { Floor(); Generator(0); });
        Engine.Level("3", () => { Floor(); Generator(2); });
        // The text shows after one step and the level name changes within 100 more. Level 2 has no
        // lobby, so its start chunk is on 10 steps later.
        Rpc("LoadLevel", "2", "Level 2");
        Engine.Step();
        Assert.Equal("Level 2", GameObject.Find("LevelTxt(Clone)").GetComponent<TextMesh>().text);
        Engine.Step(100);
        Assert.Equal("2", Application.loadedLevelName);
        Engine.Step(10);
        Assert.True(chunk.active);

        // Level 3 has a two-player lobby, so after loading, its chunk stays off until
        // LevelLoadedUp reports the other player.
        Rpc("LoadLevel", "3", "Level 3");
        Engine.Step(110);
        Assert.Equal("3", Application.loadedLevelName);
        Assert.False(chunk.active);
        Rpc("LevelLoadedUp"); // the other lobby player has loaded
        Engine.Step(5);
        Assert.True(chunk.active);
        NoErrors();
    }

    [Fact]
    public void TheServerKeepsEveryonesLivesAndEndsTheGameWhenNoneAreLeft()
    {
        StartIn("1");
        Rpc("UpdateLives", 3, "gone"); // a player of the game left by the menu
        // The gone entry was sent before the return to the menu, yet after OkHowAbout 0 plrs still
        // holds it alongside peer, for a length of 2.
        Hold("escape", 1);
        Engine.Click("Return to Menu");
        Engine.Step(110);
        Rpc("UpdateLives", 3, "peer");
        NetCom.SendMessage("OkHowAbout", 0);
        Assert.True(Network.isServer);
        Assert.Equal(2, NetCom.plrs.length);
        // Dropping peer to 0 ends the game even with gone still at 3 lives. The reason and log
        // line are set before any step, and the Game Over text comes five steps later.
        Rpc("UpdateLives", 0, "peer");
        Assert.Equal("Game Over", Info.DiscoReason);
        Assert.Contains("Everyone is Toast, Disconnecting", log.ToString());
        Engine.Step(5);
        Assert.Equal("Game Over", GameObject.Find("LevelTxt(Clone)").GetComponent<TextMesh>().text);
    }


    [Fact]
    public void LevelEndsAndWarpPipesLoadTheNextLevelOrCountDownForTheOthers()
    {
        StartIn("1", () =>
        {
            var end = Spawn<EndofLevel>("LevelEnd", new Vector3(3, 1.5f, 2), Vector3.one);
            end.collider.isTrigger = true;
            end.WarpLev = "2";
            end.WarpText = "Level 2";
        });
        Engine.Level("2", () =>
        {
            Floor();
            Music();
            // Level 2 waits on two lobby players, so touching its warp pipe does not load level 3
            // at once. Instead it speeds the music to pitch 1.5 and starts the cntr countdown at
            // 14.
            var lobby = new GameObject("Lobby") { tag = "Lobby" }.AddComponent<Lobby>();
            lobby.enabled = false;
            lobby.playerCount = 2;
            var warp = Spawn<WarpPipe>("WarpPipe", new Vector3(3, 1.5f, 2), Vector3.one);
            warp.collider.isTrigger = true;
            warp.level = "3";
            warp.WarpText = "Level 3";
        });
        Engine.Level("3", Floor);
        Hold("right", 40);
        Engine.Step(100);
        Assert.Equal("2", Application.loadedLevelName);

        Hold("right", 40);
        var cntr = Camera.main.transform.Find("cntr").GetComponent<TextMesh>();
        Assert.Equal(1.5f, GameObject.Find("Music").audio.pitch);
        Assert.Equal("14", cntr.text);
        Engine.Step(250);
        // After 250 steps the count is between 8 and 10, and level 3 loads only once 650 more
        // steps have passed.
        Assert.InRange(int.Parse(cntr.text), 8, 10);
        Engine.Step(650);
        Assert.Equal("3", Application.loadedLevelName);
        NoErrors();
    }

    [Fact]
    public void NetComsHandlersRebuildAndChangeTheWorld()
    {
        StartIn("1", () =>
        {
            Music();
            var brick = Spawn<BrickHit>("b1", new Vector3(5, 4, 2), Vector3.one, "Breakable");
            brick.party = Party();
            brick.gameObject.AddComponent<NetFwoosh>();
            Spawn<walkaround>("w1", new Vector3(8, 1.4f, 2), Vector3.one);
            Spawn<Pipe>("p1", new Vector3(-5, 1.5f, 2), Vector3.one);
            Host.Child(Spawn<Pipe>("p2", new Vector3(-8, 1.5f, 2), Vector3.one).gameObject, "monster");
            Spawn<WarpPipe>("wp", new Vector3(-12, 1.5f, 2), Vector3.one);
            Spawn<EndofLevel>("le", new Vector3(-15, 1.5f, 2), Vector3.one);
        });
        Prefab("Coin", "Untagged", typeof(Collect));
        // NetBuild names the object g plus the given number, here g77, places it at the given
        // position and applies the angle as a z rotation.
        Rpc("NetBuild", "Coin", 77, new Vector3(1, 2, 2), 90f);
        var built = GameObject.Find("g77");
        Assert.Equal(new Vector3(1, 2, 2), built.transform.position);
        Assert.Equal(90, built.transform.eulerAngles.z, 2);
        // Destruction from NetDestroy and PipeNuke shows only after the Engine.Step below, so
        // their null checks wait until then.
        Rpc("NetDestroy", "g77");
        Rpc("Deflicker", "b1");
        Assert.Equal("Untagged", GameObject.Find("b1").tag);
        Rpc("Reflicker", "b1");
        Assert.Equal("Breakable", GameObject.Find("b1").tag);
        Rpc("WalkMe", "w1");
        Assert.True(GameObject.Find("w1").GetComponent<walkaround>().walking);
        Rpc("NetWarp", "wp", "5", "World 5");
        Assert.Equal("World 5", GameObject.Find("wp").GetComponent<WarpPipe>().WarpText);
        Rpc("NetZone", "le", "6", "World 6");
        Assert.Equal("6", GameObject.Find("le").GetComponent<EndofLevel>().WarpLev);
        Rpc("NetPipe", "p1", "p2");
        Assert.Equal("p1", GameObject.Find("p2").GetComponent<Pipe>().endpipe.name);
        Rpc("PipeNuke", "p2");
        Rpc("SetBGC", 0.1f, 0.2f, 0.3f);
        Assert.Equal(new Color(0.1f, 0.2f, 0.3f), Camera.main.backgroundColor);
        NetCom.SendMessage("QuickMusic");
        Assert.Equal(1.5f, GameObject.Find("Music").audio.pitch);
        NetCom.SendMessage("StopMusic");
        Assert.False(GameObject.Find("Music").audio.isPlaying);
        Engine.Step();
        Assert.Null(GameObject.Find("g77"));
        Assert.Null(GameObject.Find("p2").transform.Find("monster"));
        Engine.Step(30);
        Rpc("Kill", "b1");
        Engine.Step();
        Assert.Null(GameObject.Find("b1"));
        NoErrors();
    }

    [Fact]
    public void NetFwooshRenamesWhatTheServerBuildsAndItsChangesGoThroughNetCom()
    {
        BrickHit brick = null;
        StartIn("1", () =>
        {
            brick = Spawn<BrickHit>("Brick(Clone)", new Vector3(5, 4, 2), Vector3.one, "Breakable");
            brick.gameObject.AddComponent<NetFwoosh>();
        });
        // After 30 steps NetFwoosh has renamed the brick to g plus its own instance ID and set
        // realobj.
        Engine.Step(30);
        Assert.Equal("g" + brick.GetComponent<NetFwoosh>().GetInstanceID(), brick.name);
        Assert.True(brick.GetComponent<NetFwoosh>().realobj);
        brick.SendMessage("DeBrick");
        Assert.Equal("Untagged", brick.tag);
        brick.SendMessage("ReBrick");
        Assert.Equal("Breakable", brick.tag);
        brick.SendMessage("nuke");
        Engine.Step();
        // Unity's overloaded == reports a destroyed object as null while the C# reference still
        // exists, so Assert.Null would not pass here.
        Assert.True(brick == null);

        var netcom = GameObject.FindWithTag("NetCom");
        // The late NetFwoosh is created while NetCom is inactive; one step after NetCom is back,
        // it has a g name.
        netcom.active = false;
        var late = new GameObject("Late").AddComponent<NetFwoosh>();
        Engine.Step(30);
        netcom.active = true;
        Engine.Step();
        Assert.StartsWith("g", late.name);
    }

    [Fact]
    public void TheChatKeyOpensTheWindowAndALineReachesEveryoneKeepingTheLastFifty()
    {
        StartGame();
        Hold("t", 1);
        Engine.Type("hello");
        Engine.Step();
        Hold("return", 1);
        Assert.Contains("hello", Engine.Drawn);
        Assert.True(NetCom.audio.isPlaying);
        for (int i = 0; i < 55; i++) Rpc("ApplyGlobalChatText", "line " + i, 0);
        Engine.Step();
        Assert.Equal(50, Engine.Drawn.Count(t => t.StartsWith("line ")));
        Assert.DoesNotContain("hello", Engine.Drawn);
        Hold("t", 1);
        Engine.Step();
        Assert.DoesNotContain("line 54", Engine.Drawn);
    }
}
