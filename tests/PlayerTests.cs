/*
 * Tests the player's movement: walking, running, facing and inertia, jump height, landing, ceiling
 * bonks and ducking. Each test checks positions, scale, controller height and sprite texture
 * names.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void WalksRunsFacesTheWayItGoesAndKeepsInertia()
    {
        var player = StartGame();
        Hold("right", 30);
        float walked = player.transform.position.x;
        Assert.True(walked > 1);
        Assert.Equal(1, player.transform.localScale.x);
        // The sprite texture name shows the state: small.walk while moving, small.idle five steps
        // after the key is released.
        Assert.StartsWith("small.walk", Texture(player.Sprite1));
        Engine.Step(5);
        Assert.True(player.transform.position.x > walked, "inertia carries it on");
        Assert.Equal("small.idle", Texture(player.Sprite1));

        player.transform.position = new Vector3(0, 1.4f, 2);
        Hold("right+x", 30);
        Assert.True(player.transform.position.x > walked + 0.5f, "running is faster");
        Hold("left", 40);
        Assert.Equal(-1, player.transform.localScale.x);
        NoErrors();
    }

    /// <summary>
    /// Presses space, releases it after held steps and returns the highest y seen over 60 steps.
    /// Comparing held 2 with held 30 measures how much holding adds.
    /// </summary>
    float Peak(CharControler player, int held)
    {
        float peak = player.transform.position.y;
        Engine.Press("space");
        for (int i = 0; i < 60; i++)
        {
            if (i == held) Engine.Release("space");
            Engine.Step();
            peak = System.Math.Max(peak, player.transform.position.y);
        }
        return peak;
    }

    [Fact]
    public void JumpsHigherWhileHeldLandsAndBonksOnACeiling()
    {
        var player = StartIn("1");
        Hold("space", 5);
        Assert.Equal("small.jump", Texture(player.Sprite1));
        Engine.Step(60);
        float low = Peak(player, 2), high = Peak(player, 30);
        Assert.True(high > low + 1);
        Assert.True(player.grounded);
        Assert.Equal(1.4f, player.transform.position.y, 1);

        Host.Box("Ceiling", new Vector3(0, 3.5f, 2), new Vector3(4, 1, 4));
        Engine.Step();
        Assert.True(Peak(player, 30) < 3.2f);
        NoErrors();
    }

    [Fact]
    public void DucksOnDownAndStandsOnlyWhereThereIsRoom()
    {
        var player = StartIn("1");
        player.SetPower(1);
        Engine.Step(10);
        var controller = player.GetComponent<CharacterController>();
        Engine.Press("down");
        Engine.Step(3);
        Assert.Equal(0.7f, controller.height);
        Assert.Equal("big.duck", Texture(player.Sprite1));
        // A box 0.8 above the player keeps it ducked at height 0.7 after down is released. Once
        // the box is inactive, it stands to 1.7 within three steps.
        Host.Box("Low ceiling", player.transform.position + new Vector3(0, 0.8f, 0), new Vector3(4, 1, 4));
        Engine.Release("down");
        Engine.Step(3);
        Assert.Equal(0.7f, controller.height);
        GameObject.Find("Low ceiling").active = false;
        Engine.Step(3);
        Assert.Equal(1.7f, controller.height);
        Assert.Equal("big.idle", Texture(player.Sprite1));
        NoErrors();
    }
}
