/*
 * Drives the game from its launcher and from Program.Main. Checks for single GameInfo and NetCom
 * objects, player one's starting position, the camera that follows the player, and the text logged
 * by a scripted input run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void LauncherMakesGameInfoNetComAndPlayerOneAtTheRespawnWithAFollowingCamera()
    {
        var player = StartGame();

        Assert.True(Network.isServer);
        Assert.Single(GameObject.FindGameObjectsWithTag("GameInfo"));
        Assert.Single(GameObject.FindGameObjectsWithTag("NetCom"));
        Assert.Equal(1, player.PlayerNumber);
        Assert.Equal(0, player.transform.position.x, 1);
        var cam = Camera.main;
        Assert.Same(player.gameObject, cam.GetComponent<FollowOnX>().target);
        Assert.Equal(Color.blue, cam.backgroundColor);
        Assert.Equal(1, cam.fieldOfView);
        Hold("right", 60);
        Engine.Step(60);
        // After moving right and then settling, the camera's x matches the player's to one decimal
        // place.
        Assert.Equal(player.transform.position.x, cam.transform.position.x, 1);
        NoErrors();
    }

    [Fact]
    public void ExampleRunWalksPicksUpTheCoinAndTapsTheBrick()
    {
        // The run is scripted as key:count pairs and played in order.
        Program.Main(new[] { "right:60", "space:10", "none:40" });

        string output = log.ToString();
        Assert.Contains("HUD:  x5  x1  x0  Points: 0", output);
        Assert.Contains("player at (5.4, 1.4, 2.0)", output);
        var brick = GameObject.FindWithTag("Breakable").GetComponent<BrickHit>();
        Assert.False(brick.hascoin);
        // Tapping the brick is expected to leave an untagged object whose name starts with g.
        Assert.NotNull(GameObject.FindGameObjectsWithTag("Untagged").FirstOrDefault(g => g.name.StartsWith("g")));
        NoErrors();
    }
}
