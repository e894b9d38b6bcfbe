/*
 * Exercises BrickHit: contents chosen from hardness and chance, payouts on taps and smashes,
 * hardening with NoBreakify, regeneration, ghost bricks, and the HeadHit and BodyHit triggers.
 * Bricks come from one "Brick" prefab whose factory reads the static coin, rare and evil prefabs.
 * Prefabs() therefore has to run before any brick that should hold them is made.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BrickTests : GameTest
{
    /// <summary>
    /// These are shared across tests; the ghost test sets them to null.
    /// </summary>
    static GameObject coin, rare, evil;

    /// <summary>
    /// setup runs inside the prefab factory, on the object being built, before that object is
    /// returned and copied.
    /// </summary>
    static BrickHit Brick(Vector3 at, System.Action<BrickHit> setup = null) => Host.Instantiate(Engine.Prefab("Brick", () =>
    {
        var brick = Host.Box("Brick", Vector3.zero, Vector3.one, "Breakable").AddComponent<BrickHit>();
        brick.makecoins = new[] { coin };
        brick.makerare = new[] { rare };
        brick.makeevil = new[] { evil };
        brick.party = Party();
        brick.gameObject.AddComponent<NetFwoosh>();
        setup?.Invoke(brick);
        return brick.gameObject;
    }), at).GetComponent<BrickHit>();

    static void Prefabs()
    {
        coin = Prefab("Coin", "Untagged");
        rare = Prefab("Rare", "Untagged");
        evil = Prefab("Evil", "BadGuy", typeof(NetworkView));
    }

    /// <summary>
    /// Hardness is stored in PlayerPrefs before the bricks are made. The 400 bricks then stand in a
    /// row at x 0 to 399 and y 20, so contents driven by chance show up as counts.
    /// </summary>
    static BrickHit[] Many(int hardness, bool always)
    {
        PlayerPrefs.SetInt("hardness", hardness);
        return Enumerable.Range(0, 400).Select(i => Brick(new Vector3(i, 20, 2), b => b.alwaysStuff = always)).ToArray();
    }

    [Fact]
    public void ContentsDependOnDifficultyAndChance()
    {
        StartGame();
        Prefabs();
        var easy = Many(0, false);
        // On hardness 0, between 20 and 60 of the 400 bricks, that is 5% to 15%, hold exactly one
        // plain coin.
        Assert.InRange(easy.Count(b => b.makecoin == coin && !b.multicoin), 20, 60);
        Assert.Contains(easy, b => b.makecoin == rare);
        // Hardness 0 makes no evil bricks, while hardness 2 makes at least one, and it holds the
        // evil prefab.
        Assert.DoesNotContain(easy, b => b.evilbrick);
        Assert.All(easy.Where(b => b.multicoin), b => Assert.InRange(b.multicoincount, 1, 14));
        Assert.Contains(Many(2, false), b => b.evilbrick && b.makecoin == evil);
        // alwaysStuff overrides chance: every brick holds an item, and none is evil or multi-coin.
        Assert.All(Many(2, true), b => Assert.True(b.hascoin && !b.evilbrick && !b.multicoin));
    }

    [Fact]
    public void TapsPayOutCoinsAndSmashesBreakOrHardenTheBrick()
    {
        StartGame();
        Prefabs();
        BrickHit multi = Brick(new Vector3(0, 20, 2)), plain = Brick(new Vector3(3, 20, 2)), solid = Brick(new Vector3(6, 20, 2)), bad = Brick(new Vector3(9, 20, 2));
        (multi.multicoin, multi.multicoincount, multi.makecoin) = (true, 2, coin);
        (solid.hascoin, solid.makecoin, solid.dontbreak) = (true, coin, true);
        (bad.hascoin, bad.evilbrick, bad.makecoin) = (true, true, evil);
        // In this chained assignment, multicoin gets false and that value is then assigned to
        // hascoin, so the plain brick holds nothing.
        plain.hascoin = plain.multicoin = false;
        Engine.Step(30);
        // This is three taps on a two-coin brick: exactly two payouts result, after which
        // multicoin is off.
        multi.SendMessage("BrickTap");
        multi.SendMessage("BrickTap");
        multi.SendMessage("BrickTap");
        Assert.False(multi.multicoin);
        // The payout objects have names starting with g and appear at y 21.5, which is 1.5 above
        // the brick's centre.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Untagged").Count(g => g.name.StartsWith("g") && g.transform.position == new Vector3(0, 21.5f, 2)));
        solid.SendMessage("BrickTap");
        // Tapping a dontbreak brick makes it lose its Breakable tag.
        Assert.Equal("Untagged", solid.tag);
        bad.SendMessage("BrickSmash");
        // A view id above 0 shows that the evil content was spawned on the network.
        Assert.True(GameObject.Find("Evil(Clone)").networkView.viewID.id > 0);
        plain.SendMessage("BrickSmash");
        Engine.Step();
        // Both smashed bricks are gone only after a frame has passed.
        Assert.True(plain == null && bad == null);
        Assert.NotNull(GameObject.Find("Party(Clone)"));
        NoErrors();
    }

    [Fact]
    public void AHardenedBrickStopsFlickeringAndARegeneratingOneComesBack()
    {
        StartGame();
        Prefabs();
        // ReGen with rtime 1 lets the brick regain its Breakable tag, which is seen here 55 frames
        // after NoBreakify.
        var brick = Brick(new Vector3(0, 20, 2), b => { b.ReGen = true; b.rtime = 1; });
        var flicker = brick.gameObject.AddComponent<FlickerColor>();
        flicker.color1 = new Color(1, 0, 0);
        flicker.color2 = new Color(0, 0, 1);
        Engine.Step(10);
        var c = brick.renderer.material.color;
        Engine.Step(10);
        // FlickerColor changes the colour between frame 10 and frame 20.
        Assert.NotEqual(c, brick.renderer.material.color);
        brick.SendMessage("NoBreakify");
        Assert.Equal("Untagged", brick.tag);
        // NoBreakify untags the brick and pins its colour to color1.
        Assert.Equal(new Color(1, 0, 0), brick.renderer.material.color);
        Engine.Step(55);
        Assert.Equal("Breakable", brick.tag);
        Engine.Step(10);
        // Once the brick is breakable again, the flicker resumes.
        Assert.NotEqual(new Color(1, 0, 0), brick.renderer.material.color);
    }

    [Fact]
    public void AGhostBrickIsInvisibleUntilAPlayerPassesThroughIt()
    {
        // With the statics set to null, the brick prefab has no contents.
        coin = rare = evil = null;
        var player = StartIn("1", () => Brick(new Vector3(2, 1.5f, 2), b =>
        {
            b.ghost = true;
            b.collider.isTrigger = true;
        }));
        var brick = GameObject.FindWithTag("Breakable");
        // Alpha 0 hides the ghost brick.
        Assert.Equal(0, brick.renderer.material.color.a);
        // Sixty frames of walking right take the player through the brick at x 2, which then turns
        // solid and loses its Breakable tag.
        Hold("right", 60);
        Assert.False(brick.collider.isTrigger);
        Assert.Equal("Untagged", brick.tag);
    }

    [Fact]
    public void AHeadHitRemovesBricksItTouchesAndABodyHitBacksOffFromBadGuys()
    {
        StartIn("1", () =>
        {
            // The unit brick is centred 0.7 above the unit head box. The head's top is at 3.0 and
            // the brick's bottom at 2.7, so they already overlap by 0.3.
            Host.Box("Brick", new Vector3(0, 3.2f, 2), Vector3.one);
            var head = Host.Box("Head", new Vector3(0, 2.5f, 2), Vector3.one);
            head.collider.isTrigger = true;
            head.AddComponent<HeadHit>().party = Party();
            // Because it is parented to the player, the head trigger moves with the player.
            head.transform.parent = GameObject.FindWithTag("Player").transform;
            var body = Host.Box("Body", new Vector3(0, 1.4f, 2), Vector3.one);
            body.AddComponent<BodyHit>().debuggy = body.AddComponent<GUIText>();
            // Mover starts at the origin, and its z is what the last assertion reads.
            body.transform.parent = new GameObject("Mover").transform;
            var bad = Host.Box("Bad", new Vector3(3, 1.4f, 2), Vector3.one, "BadGuy");
            bad.AddComponent<walkaround>().walking = true;
            bad.GetComponent<CharacterController>().radius = 0.4f;
        });
        Engine.Step(10);
        Assert.Null(GameObject.Find("Brick"));
        Assert.NotNull(GameObject.Find("Party(Clone)"));
        Engine.Step(100);
        // After 110 frames beside the walking bad guy at x 3, Mover has been pushed from z 0 to z
        // 5.
        Assert.Equal(5, GameObject.Find("Mover").transform.position.z);
    }
}
