/*
 * Tests pipe travel, water, the airborne chase and the start brick. Each test places the player,
 * holds keys or steps, then checks position, flags or spawned objects.
 */
using UnityEngine;
using Xunit;

public class PipeWaterTests : GameTest
{
    [Fact]
    public void PressingTowardAPipeSendsThePlayerToTheOtherPipe()
    {
        var player = StartIn("1", () =>
        {
            // Both pipes are triggers that name each other as endpipe and share one PipeSender
            // prefab, so entering either one leads to the other.
            var sender = Engine.Prefab("PipeSender", () => new GameObject().AddComponent<PipeSender>().gameObject);
            var down = Spawn<Pipe>("PipeEntrance", new Vector3(3, 1.5f, 2), Vector3.one);
            var up = Spawn<Pipe>("PipeEntrance", new Vector3(20, 1.5f, 2), Vector3.one);
            down.collider.isTrigger = up.collider.isTrigger = true;
            down.endpipe = up.gameObject;
            up.endpipe = down.gameObject;
            down.pipelauncher = up.pipelauncher = sender;
        });
        player.transform.position = new Vector3(3, 1.4f, 2);
        // Starting over the entrance at x 3, down puts the player in the pipe. Sixty steps later
        // it is at x 20, the sender clone is gone after 60 more, and inapipe clears after another
        // 60.
        Engine.Step(3);
        Hold("down", 3);
        Assert.True(player.inapipe);
        Engine.Step(60);
        Assert.Equal(20, player.transform.position.x, 1);
        Engine.Step(60);
        Assert.Null(GameObject.Find("PipeSender(Clone)"));
        Engine.Step(60);
        Assert.False(player.inapipe);
        Hold("right", 20);
        Assert.True(player.transform.position.x > 20.5f, "walks off again");
        NoErrors();
    }

    /// <summary>
    /// Drops the player from y 30 and returns how far it fell over 21 steps. When wet, UnderWater
    /// is called before each of the last 20 steps but not before the first.
    /// </summary>
    float Fall(CharControler player, bool wet)
    {
        player.transform.position = new Vector3(0, 30, 2);
        Engine.Step();
        for (int i = 0; i < 20; i++)
        {
            if (wet) player.UnderWater();
            Engine.Step();
        }
        return 30 - player.transform.position.y;
    }

    [Fact]
    public void UnderWaterTheBubblesFlowGravityHalvesAndJumpSwims()
    {
        var player = StartIn("1");
        float dry = Fall(player, false), wet = Fall(player, true);
        Assert.True(wet < dry * 0.75f);
        Assert.True(player.transform.Find("Bubbles").particleEmitter.emit);
        float y = player.transform.position.y;
        player.UnderWater();
        Hold("space", 2);
        Assert.True(player.transform.position.y > y, "swims up");
        Engine.Step(10);
        Assert.False(player.transform.Find("Bubbles").particleEmitter.emit);
    }

    [Fact]
    public void AirborneForFiveSecondsCallsTheNekoCops()
    {
        var player = StartIn("1");
        // Placed at (100, 300), the player has Chase true after 200 steps, but the police clone
        // appears only within the next 60.
        player.transform.position = new Vector3(100, 300, 2);
        Engine.Step(200);
        Assert.True(player.Chase());
        Assert.Null(GameObject.Find("NekoPoPo(Clone)"));
        Engine.Step(60);
        Assert.Same(player.gameObject, GameObject.Find("NekoPoPo(Clone)").GetComponent<NekoPolice>().ChasePlayer);
        NoErrors();
    }

    [Fact]
    public void RisingIntoTheStartBrickABigPlayerSmashesIt()
    {
        var player = StartGame();
        Hold("right", 60);
        player.SetPower(1);
        Engine.Step(10);
        Hold("space", 20);
        Engine.Step(40);
        Assert.Equal(52, player.points);
        Assert.Null(GameObject.FindWithTag("Breakable"));
        NoErrors();
    }
}
