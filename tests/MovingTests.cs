/*
 * Checks things that move: a PlatformTrigger and a player riding it, Jaws along a path, bouncing
 * FireMissles, an explosiono's area hit, and a Shell egg with poponhit and StateSyncOff. Each test
 * places its objects in the StartIn level build, steps frames, and reads positions, the messages a
 * Recorder got, or which objects remain.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MovingTests : GameTest
{
    [Fact]
    public void APlatformGoesBackAndForthOverItsDistance()
    {
        StartIn("1", () =>
        {
            var platform = Spawn<PlatformTrigger>("Platform", new Vector3(0, 5, 2), Vector3.one);
            // The z part of 9 is not applied; z stays at 2 while x swings between 0 and 4, as the
            // asserts check.
            platform.posEndDistance = new Vector3(4, 0, 9);
            platform.duration = 1;
        });
        var t = GameObject.Find("Platform").transform;
        // Samples x once per frame for 100 frames to find both ends of the swing.
        var xs = Enumerable.Range(0, 100).Select(_ => { Engine.Step(); return t.position.x; }).ToList();
        Assert.InRange(xs.Max(), 3.9f, 4);
        Assert.InRange(xs.Min(), 0, 0.1f);
        Assert.Equal(2, t.position.z);

        var player = Player();
        // The player is placed two above the platform. After 15 frames of jumping its x is within
        // 0.2 of where it stood.
        player.transform.position = t.position + Vector3.up * 2;
        Engine.Step(10);
        float x = player.transform.position.x;
        Hold("space", 15);
        Assert.Equal(x, player.transform.position.x, 0.2f);
    }

    [Fact]
    public void JawsRideTheirPathsSnappedAndOpenAndClose()
    {
        Jaws jaws = null;
        StartIn("1", () =>
        {
            // Path markers are made at z 2.
            Transform Point(float x, float y) { var p = new GameObject("p").transform; p.position = new Vector3(x, y, 2); return p; }
            jaws = Engine.Prefab("Jaws", () =>
            {
                var j = new GameObject("Jaws").AddComponent<Jaws>();
                j.thingytop = j.thingybot = Prefab("Tooth", "Untagged");
                j.endjaw = Host.Child(j.gameObject, "endjaw");
                j.startjawbot = Host.Child(j.gameObject, "startjawbot");
                j.endjawbot = Host.Child(j.gameObject, "endjawbot");
                return j.gameObject;
            }).GetComponent<Jaws>();
            // The paths are set on the prefab before it is instantiated at (0, 10, 2), so the
            // clone has them.
            jaws.pathtop = new[] { Point(0, 10), Point(6, 10) };
            jaws.pathbot = new Transform[0];
            jaws = Host.Instantiate(jaws.gameObject, new Vector3(0, 10, 2)).GetComponent<Jaws>();
        });
        // Along a top path from x 0 to 6, teeth sit at x 0, 2 and 4, and there are still three one
        // frame later.
        var teeth = GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name.StartsWith("Jaws(Clone)Bit")).ToArray();
        Assert.Equal(new[] { 0f, 2, 4 }, teeth.Select(g => g.transform.position.x).OrderBy(x => x));
        Engine.Step();
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Untagged").Count(g => g.name.StartsWith("Jaws(Clone)Bit")));
        // Over 60 frames JawOpen moves endjaw to local y 0.128 and endjawbot to -0.16; JawClosed
        // brings endjaw back to 0.
        jaws.SendMessage("JawOpen");
        Engine.Step(60);
        Assert.Equal(0.128f, jaws.endjaw.transform.localPosition.y, 3);
        Assert.Equal(-0.16f, jaws.endjawbot.transform.localPosition.y, 3);
        jaws.SendMessage("JawClosed");
        Engine.Step(60);
        Assert.Equal(0, jaws.endjaw.transform.localPosition.y, 3);
    }

    /// <summary>
    /// Builds a FireBall-tagged trigger with a small CharacterController and a NetworkView.
    /// </summary>
    static FireMissle Missile(Vector3 at, bool keep)
    {
        var m = Spawn<FireMissle>("Missile", at, new Vector3(0.5f, 0.5f, 0.5f), "FireBall");
        m.collider.isTrigger = true;
        m.gameObject.AddComponent<CharacterController>().radius = 0.2f;
        m.gameObject.AddComponent<NetworkView>();
        m.keepbullet = keep;
        return m;
    }

    [Fact]
    public void MissilesBounceOffWallsHitWhatTheyMeetAndExpire()
    {
        StartIn("1", () =>
        {
            Host.Box("Wall", new Vector3(-5, 3, 2), Vector3.one);
            Missile(new Vector3(0, 3, 2), true).bullettime = 1;
            Spawn<Recorder>("Goomba", new Vector3(10, 6, 2), Vector3.one, "BadGuy");
            Spawn<Recorder>("Block", new Vector3(14, 6, 2), Vector3.one, "Breakable");
            Missile(new Vector3(8, 6, 2), false).GoThisWay(-1);
        });
        // By the time StartIn returns, the Goomba has received only Die, no FireBall is left at y
        // 6, and the Breakable has received nothing.
        Assert.Equal(new[] { "Die" }, GameObject.Find("Goomba").GetComponent<Recorder>().got.Distinct());
        Assert.Null(GameObject.FindGameObjectsWithTag("FireBall").FirstOrDefault(g => g.transform.position.y == 6));
        Assert.Empty(GameObject.Find("Block").GetComponent<Recorder>().got);
        var bouncer = GameObject.FindWithTag("FireBall").GetComponent<FireMissle>();
        // The bouncer's left is false after 15 frames; 30 frames later no FireBall remains.
        Engine.Step(15);
        Assert.False(bouncer.left);
        Engine.Step(30);
        Assert.Null(GameObject.FindWithTag("FireBall"));
        NoErrors();
    }

    [Fact]
    public void AnExplosionHitsEverythingNearAndGoes()
    {
        StartIn("1", () =>
        {
            Spawn<Recorder>("Near", new Vector3(1, 5, 2), Vector3.one);
            Spawn<Recorder>("Far", new Vector3(9, 5, 2), Vector3.one);
            new GameObject("Boom").AddComponent<explosiono>().transform.position = new Vector3(0, 5, 2);
        });
        // From the explosion at x 0, Near at x 1 gets BrickSmash, Die and Hurt in that order. Far
        // at x 9 gets nothing, and after 150 frames Boom is gone.
        Assert.Equal(new[] { "BrickSmash", "Die", "Hurt" }, GameObject.Find("Near").GetComponent<Recorder>().got);
        Assert.Empty(GameObject.Find("Far").GetComponent<Recorder>().got);
        Engine.Step(150);
        Assert.Null(GameObject.Find("Boom"));
    }

    [Fact]
    public void AnEggPopsOnWhatItHitsOnceItIsOldEnoughAndAaStopsSync()
    {
        StartIn("1", () =>
        {
            Host.Box("Wall", new Vector3(4, 3, 2), Vector3.one);
            var egg = Spawn<Shell>("Egg", new Vector3(0, 3, 2), new Vector3(0.5f, 0.5f, 0.5f));
            egg.GetComponent<CharacterController>().radius = 0.2f;
            egg.gameObject.AddComponent<NetworkView>();
            egg.gameObject.AddComponent<StateSyncOff>();
            egg.gameObject.AddComponent<poponhit>().eggpop = Prefab("EggPop", "Untagged");
        });
        var egg = GameObject.Find("Egg");
        // StateSyncOff has turned the view's synchronization off.
        Assert.Equal(NetworkStateSynchronization.Off, egg.networkView.stateSynchronization);
        // After Direction -1 and 30 frames the egg is gone and an EggPop clone exists.
        egg.SendMessage("Direction", -1f);
        Engine.Step(30);
        Assert.Null(GameObject.Find("Egg"));
        Assert.NotNull(GameObject.Find("EggPop(Clone)"));
    }
}
