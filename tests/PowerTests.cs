/*
 * Tests what each SetPower code gives, what Hurt steps down to, the attack each power makes on x,
 * the neko and blue moves, and colours and names read from PlayerPrefs. Tests call SetPower
 * directly and step the engine between changes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PowerTests : GameTest
{
    [Fact]
    public void SetPowerSetsThePowerTheAnimationSetAndTheColliderForEveryCode()
    {
        var player = StartIn("1");
        var controller = player.GetComponent<CharacterController>();
        // Each row pairs a SetPower code with the expected power and animation set; code 11 gives
        // cowboy with the big set. The loop ends on 0, so the player finishes small, with a
        // controller height of 0.7 against 1.7 for the others.
        var codes = new (int code, Power power, string set)[]
        {
            (1, Power.big, "big"), (2, Power.zilla, "zilla"), (3, Power.fox, "fox"), (4, Power.neko, "neko"),
            (5, Power.bomber, "bomber"), (8, Power.big, "big"), (9, Power.mega, "mega"), (10, Power.blue, "bzilla"),
            (11, Power.cowboy, "big"), (12, Power.leaf, "leaf"), (13, Power.chicken, "chicken"), (0, Power.small, "small"),
        };
        foreach (var (code, power, set) in codes)
        {
            player.SetPower(code);
            Assert.Equal(power, player.PowerUp);
            Assert.Equal(set + ".idle", player.idle.name);
            Assert.Equal(code == 0 ? 0.7f : 1.7f, controller.height);
        }
        // The cowboy hat shown by code 11 is still enabled after the later codes.
        Assert.Equal(50, player.points);
        Assert.True(player.cowboyhat.renderer.enabled);
        player.SetPower(9);
        Assert.Equal(160, player.gravity);
        player.SetPower(10);
        Assert.Equal(20, player.runSpeed);
    }

    [Fact]
    public void HurtStepsThePowerDownAndKillsASmallPlayer()
    {
        var player = StartIn("1");
        player.SetPower(2);
        // Zilla steps down to big, and 105 steps later big steps to small. A third hit straight
        // after does nothing and scale y stays 1. Another 105 steps on, a hit kills the small
        // player, shown by a y scale of -1.
        player.Hurt();
        Assert.Equal(Power.big, player.PowerUp);
        Engine.Step(105);
        player.Hurt();
        Assert.Equal(Power.small, player.PowerUp);
        player.Hurt();
        Assert.Equal(Power.small, player.PowerUp);
        Assert.Equal(1, player.transform.localScale.y);
        Engine.Step(105);
        player.Hurt();
        Assert.Equal(-1, player.transform.localScale.y);
    }

    /// <summary>
    /// Counts objects tagged FireBall with a given name, so FireBall and PewPew shots are both
    /// found through that tag.
    /// </summary>
    static int Count(string name) => GameObject.FindGameObjectsWithTag("FireBall").Count(g => g.name == name);

    [Fact]
    public void RunFiresOrThrowsWhatThePowerGives()
    {
        var player = StartIn("1");
        player.SetPower(2);
        Engine.Step(10);
        Hold("x", 2);
        Assert.Equal(1, Count("FireBall(Clone)"));
        Assert.True(GameObject.Find("FireBall(Clone)").GetComponent<FireMissle>().left);
        player.SetPower(11);
        Engine.Step(30);
        Hold("x", 2);
        Assert.False(GameObject.Find("Bullet(Clone)").GetComponent<FireMissle>().left);
        player.SetPower(9);
        Engine.Step(45);
        Hold("x", 2);
        Assert.Equal(1, Count("PewPew(Clone)"));

        player.SetPower(5);
        Engine.Step(30);
        // For bomber and chicken, holding x keeps the bomb or egg parented to the player.
        // Releasing the bomb throws it, and the thrown bomb's Shell has Release set.
        Engine.Press("x");
        Engine.Step(2);
        Assert.Same(player.transform, GameObject.Find("Bomb(Clone)").transform.parent);
        Engine.Release("x");
        Engine.Step();
        Assert.True(GameObject.Find("ThrownBomb(Clone)").GetComponent<Shell>().Release);
        player.SetPower(13);
        Engine.Step(150);
        Engine.Press("x");
        Engine.Step(2);
        Assert.Same(player.transform, GameObject.Find("Egg(Clone)").transform.parent);
        Engine.Release("x");
        NoErrors();
    }

    [Fact]
    public void NekoSwipesItsTailAndHoversAndBlueSpinsInTheAir()
    {
        var player = StartIn("1");
        player.SetPower(4);
        Engine.Step(5);
        // A neko swipe shows the tail and turns the player to an x scale of -1. Ten steps later
        // the tail is hidden and the scale is back at 1.
        Hold("x", 2);
        Assert.True(player.Tail.active);
        Assert.Equal(-1, player.transform.localScale.x);
        Engine.Step(10);
        Assert.False(player.Tail.active);
        Assert.Equal(1, player.transform.localScale.x);

        Hold("space", 10);
        float falling = player.transform.position.y;
        Hold("space", 10);
        Assert.True(player.transform.position.y > falling, "hovers up again");

        Engine.Step(100);
        player.SetPower(10);
        Hold("space", 25);
        Assert.True(player.spinning);
        Engine.Step(100);
        Assert.False(player.spinning);
    }

    [Fact]
    public void ColourAndNameComeFromThePrefs()
    {
        PlayerPrefs.SetFloat("Rcolor", 0.25f);
        PlayerPrefs.SetString("playername", "Luigi");
        var player = StartGame();
        // Rcolor 0.25 gives a shirt of (0.25, 0.5, 1), and SetColor with red writes 1 back to
        // Rcolor. Split screen's second player shows (1, 0.5, 0).
        Assert.Equal(new Color(0.25f, 0.5f, 1), player.Shirt.renderer.material.color);
        Assert.Equal("Luigi", player.pname);
        player.SetColor(new Color(1, 0, 0));
        Assert.Equal(1, PlayerPrefs.GetFloat("Rcolor"));

        Net<GameInfo>("GameInfo").StartSplitScreen();
        var two = GameObject.FindGameObjectsWithTag("Player").Select(p => p.GetComponent<CharControler>()).Single(p => p.PlayerNumber == 2);
        Assert.Equal(new Color(1, 0.5f, 0), two.Shirt.renderer.material.color);
    }
}
