/*
 * Checks three special fights. Each builds its level in a StartIn setup lambda, steps the engine a
 * set number of frames and then inspects the scene. The OctoSub boss roams a box, fires torpedoes
 * and dies when its last arm falls. An epic GlassCase blinks on a first smash, explodes on the
 * second and warps to FinalPrincess. Capture-the-flag scores flags until a team wins. Spawned
 * objects are found afterwards by tag or by their "(Clone)" names.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
    /// <summary>
    /// The object starts inactive, so the test can see whether the boss switches it on.
    /// </summary>
    static GameObject Off(string name) { var g = new GameObject(name); g.active = false; return g; }

    [Fact]
    public void TheOctoSubWandersFiresTorpedoesAndLosesArmsUntilTheWarpOpens()
    {
        GameObject warp = null, island = null;
        StartIn("1", () =>
        {
            Music();
            var sub = Prefab("OctoSub", "BadGuy", typeof(OctoSub), typeof(NetworkView)).GetComponent<OctoSub>();
            (sub.HP, sub.posEndDistance, sub.phasetimer) = (2, new Vector3(6, 4, 0), 19.9f);
            sub.Torpedo = Prefab("Torpedo", "FireBall", typeof(FireMissle), typeof(NetworkView), typeof(CharacterController));
            sub.Fireworks = Prefab("Fireworks", "Untagged");
            var boss = new GameObject("BossStuff").AddComponent<OctoBossStuff>();
            (boss.OctoSub, boss.warp, boss.warpisland) = (sub.gameObject, warp = Off("Warp"), island = Off("Island"));
            boss.transform.position = new Vector3(0, 20, 2);
        });
        var octo = GameObject.Find("OctoSub(Clone)");
        Engine.Step(150);
        // The range is the BossStuff position (0,20) plus posEndDistance (6,4): x from 0 to 6 and
        // y from 20 to 24.
        Assert.InRange(octo.transform.position.x, 0, 6);
        Assert.InRange(octo.transform.position.y, 20, 24);
        Assert.Equal(5, GameObject.FindGameObjectsWithTag("FireBall").Length);
        // There are five torpedoes in 150 frames, and their FireMissle.left values alternate
        // false, true, false, true, false in the order the tag search returns them.
        Assert.Equal(new[] { false, true, false, true, false }, GameObject.FindGameObjectsWithTag("FireBall").Select(t => t.GetComponent<FireMissle>().left));
        var arm = Instantiate(Prefab("Arm", "BadGuy", typeof(OctoEnemie), typeof(NetworkView)), new Vector3(-5, 5, 2));
        arm.GetComponent<OctoEnemie>().arm = octo;
        arm.GetComponent<OctoEnemie>().party = Party();
        arm.SendMessage("HitTop");
        Engine.Step();
        // A destroyed object compares equal to null with Unity-style equality, but only after the
        // frame in which Destroy was called.
        Assert.True(arm == null);
        Assert.Equal(1, octo.GetComponent<OctoSub>().HP);
        octo.SendMessage("ArmDown");
        Engine.Step();
        // ArmDown at HP 1 destroys the sub, switches on the warp and the island, spawns Fireworks
        // and stops the Music object's audio.
        Assert.True(octo == null && warp.active && island.active);
        Assert.NotNull(GameObject.Find("Fireworks(Clone)"));
        Assert.False(GameObject.Find("Music").audio.isPlaying);
    }

    static GameObject Instantiate(GameObject prefab, Vector3 at) => Host.Instantiate(prefab, at);

    [Fact]
    public void AnEpicGlassCaseBlinksBreaksAndWarpsToTheFinalPrincess()
    {
        StartIn("1", () =>
        {
            // This is a bare object; the test checks below that the final smash removes it.
            new GameObject("EPICASAUR");
            var glass = Spawn<GlassCase>("Glass", new Vector3(5, 5, 2), Vector3.one);
            glass.gameObject.AddComponent<NetFwoosh>();
            glass.gameObject.AddComponent<AudioSource>();
            (glass.HP, glass.epic) = (2, true);
            glass.explodeeffect = Prefab("Boom", "Untagged");
            glass.LevelTxt = (GameObject)Resources.Load("LevelTxt");
        });
        // FinalPrincess is registered after the start level but before the warp needs it.
        Engine.Level("FinalPrincess", () => new GameObject("Respawn") { tag = "Respawn" });
        Engine.Step(30);
        var glass = GameObject.FindGameObjectsWithTag("Untagged").Single(g => g.GetComponent<GlassCase>() != null);
        glass.SendMessage("BrickSmash");
        Engine.Step();
        // The first smash sets the green channel to 0, and twenty frames later it is back at 1.
        Assert.Equal(0, glass.renderer.material.color.g);
        Engine.Step(20);
        Assert.Equal(1, glass.renderer.material.color.g);
        glass.SendMessage("BrickSmash");
        // The second smash acts at once: Boom is found without stepping.
        Assert.NotNull(GameObject.Find("Boom(Clone)"));
        Assert.Null(GameObject.Find("EPICASAUR"));
        // The level text reads "Final Princess" 51 frames after the break, and the level changes
        // 110 frames after that, 161 frames in all.
        Engine.Step(51);
        Assert.Equal("Final Princess", GameObject.Find("LevelTxt(Clone)").GetComponent<TextMesh>().text);
        Engine.Step(110);
        Assert.Equal("FinalPrincess", Application.loadedLevelName);
    }

    [Fact]
    public void FlagsInABaseScoreUntilATeamWins()
    {
        CTFScore score = null;
        var player = StartIn("CTF", () =>
        {
            // These are the red and blue spawn points at x -10 and 10; SetTeam(true) below puts
            // the player on the blue one, at (10,2,2).
            new GameObject("CTFR") { tag = "CTFR" }.transform.position = new Vector3(-10, 2, 2);
            new GameObject("CTFB") { tag = "CTFB" }.transform.position = new Vector3(10, 2, 2);
            score = new GameObject("Score") { tag = "CTF" }.AddComponent<CTFScore>();
            score.gameObject.AddComponent<NetworkView>();
            score.redflag = Prefab("RedFlag", "Shellx", typeof(Shell), typeof(NetworkView));
            score.blueflag = Prefab("BlueFlag", "Shellx", typeof(Shell), typeof(NetworkView));
            var b = Spawn<CTF>("BlueBase", new Vector3(10, 1.5f, 2), new Vector3(4, 2, 4));
            (b.isblue, b.collider.isTrigger) = (true, true);
        });
        GameObject Flag(string n) => GameObject.Find(n + "Flag(Clone)");
        // Each flag is cloned at its own base, so the blue flag is at x 10.
        Assert.Equal(10, Flag("Blue").transform.position.x, 0);
        player.SetTeam(true);
        Assert.Equal(new Vector3(10, 2, 2), player.transform.position);
        player.transform.position = new Vector3(0, 1.4f, 2);
        // The red flag now sits inside the blue base trigger, which spans x 8 to 12 and y 0.5 to
        // 2.5. Holding a bomb and pressing x for two frames then leaves blue at 1 and no Bomb
        // clone.
        Flag("Red").transform.position = new Vector3(10, 2, 2);
        player.HoldBomb();
        Hold("x", 2);
        Assert.Equal("Red: 0 <=> Blue: 1", score.thescore);
        Assert.Null(GameObject.Find("Bomb(Clone)"));
        Engine.Step(4);
        // Four frames later, the scored red flag is back at the red base.
        Assert.Equal(-10, Flag("Red").transform.position.x, 0);
        // With blue already at the win count, one more red flag in the base gives the win text,
        // resets blue to 0 and draws the text on the HUD.
        score.blue = score.win;
        Flag("Red").transform.position = new Vector3(10, 2, 2);
        Engine.Step(2);
        Assert.Equal("BLUE WINS!", score.thescore);
        Assert.Equal(0, score.blue);
        Assert.Contains("BLUE WINS!", Engine.Drawn);

        // With one open connection, a destroyed red flag stays gone, and it comes back only after
        // two TallyFlags(0,0) calls.
        Network.connections = new NetworkPlayer[1];
        Engine.Step(4);
        Object.Destroy(Flag("Red"));
        Engine.Step(4);
        Assert.Null(Flag("Red"));
        // The loop's increment runs Engine.Step(2) after each call, so i = 0 and i = 1 give two
        // calls and four frames.
        for (int i = 0; i < 2; i++, Engine.Step(2)) score.TallyFlags(0, 0);
        Assert.NotNull(Flag("Red"));
    }
}
