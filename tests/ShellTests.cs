/*
 * Exercises shell behaviour: stomping enemies for combo points, picking up a resting shell by
 * running into it with x held, throwing it on release, taking damage from sliding shells, and a
 * held shell turning into a snail. Begin links three prefabs so that a placed Shell knows its
 * HeldShell prefab, which in turn knows the launched Shell and the Snail. MakeShell instantiates
 * shells from that chain.
 */
using UnityEngine;
using Xunit;

public class ShellTests : GameTest
{
    CharControler player;
    GameObject shellPrefab;

    /// <summary>
    /// The controller radius is set after instantiation, so every test shell collides at the same
    /// size.
    /// </summary>
    Shell MakeShell(Vector3 at)
    {
        var shell = Host.Instantiate(shellPrefab, at).GetComponent<Shell>();
        shell.GetComponent<CharacterController>().radius = 0.4f;
        return shell;
    }

    /// <summary>
    /// Must run before MakeShell, because shellPrefab stays null until the last lines here.
    /// </summary>
    void Begin()
    {
        player = StartIn("1");
        var launched = Prefab("LaunchShell", "Shellx", typeof(Shell), typeof(NetworkView));
        var held = Prefab("HeldShell", "Untagged", typeof(HeldShell));
        held.GetComponent<HeldShell>().Shell = launched;
        held.GetComponent<HeldShell>().Snail = Prefab("Snail", "BadGuy");
        shellPrefab = Prefab("Shell", "Shellx", typeof(Shell), typeof(NetworkView));
        shellPrefab.GetComponent<Shell>().Held = held;
    }

    [Fact]
    public void StompingBouncesThePlayerWithComboPoints()
    {
        Begin();
        Host.Box("Goomba", new Vector3(0, 3, 2), Vector3.one, "BadGuy");
        player.transform.position = new Vector3(0, 6, 2);
        Engine.Step(40);
        // Points add up across bounces, so reaching at least 30 shows the player bounced more than
        // once.
        Assert.True(player.points >= 30, "10, then 20 for the second bounce");
        Assert.True(player.transform.position.y > 3);
    }

    [Fact]
    public void RunPicksARestingShellUpAndLettingGoThrowsIt()
    {
        Begin();
        var shell = MakeShell(new Vector3(2, 1.5f, 2));
        Engine.Step(5);
        Engine.Press("x");
        Hold("right", 30);
        // The resting shell is gone and its held copy is parented to the player.
        Assert.Null(GameObject.Find("Shell(Clone)"));
        Assert.Same(player.transform, GameObject.Find("HeldShell(Clone)").transform.parent);
        Engine.Release("x");
        Engine.Step(2);
        var thrown = GameObject.Find("LaunchShell(Clone)").GetComponent<Shell>();
        Assert.True(thrown.Release);
        Assert.Equal("Shell", thrown.tag);
        Assert.Null(GameObject.Find("HeldShell(Clone)"));
        float x = thrown.transform.position.x;
        Engine.Step(10);
        Assert.True(thrown.transform.position.x > x + 1, "slides the way the player faces");
        NoErrors();
    }

    [Fact]
    public void ASlidingShellHurtsUnlessItWasJustReleased()
    {
        Begin();
        player.SetPower(1);
        var shell = MakeShell(new Vector3(3, 1.5f, 2));
        // Sending Released first marks the shell as just let go, so running into it leaves the
        // player big.
        shell.SendMessage("Released");
        shell.SendMessage("Direction", 1f);
        Hold("right", 30);
        Assert.Equal(Power.big, player.PowerUp);
        // A new shell that was not sent Released hurts the player, dropping power from big to
        // small.
        shell = MakeShell(player.transform.position + new Vector3(3, 0.2f, 0));
        shell.SendMessage("Direction", 1f);
        Hold("right", 30);
        Assert.Equal(Power.small, player.PowerUp);
    }

    [Fact]
    public void UnHoldDropsTheHeldShellAndAHeldShellTurnsIntoASnail()
    {
        Begin();
        MakeShell(new Vector3(2, 1.5f, 2));
        Engine.Press("x");
        Hold("right", 30);
        player.UnHold();
        Engine.Step();
        Assert.Null(GameObject.Find("HeldShell(Clone)"));
        Assert.Null(GameObject.Find("LaunchShell(Clone)"));

        MakeShell(player.transform.position + new Vector3(1.5f, 0.1f, 0));
        Hold("right", 10);
        var held = GameObject.Find("HeldShell(Clone)").GetComponent<HeldShell>();
        // Shortening timetodrop means 30 steps are enough for the held shell to become a snail.
        held.timetodrop = 0.5f;
        Engine.Step(30);
        Assert.NotNull(GameObject.Find("Snail(Clone)"));
        Assert.Null(GameObject.Find("HeldShell(Clone)"));
        Engine.Release("x");
        NoErrors();
    }
}
