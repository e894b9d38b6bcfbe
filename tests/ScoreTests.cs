/*
 * Checks that picking up a mega coin and a coin from a count of 95 leaves 6 coins and 6 lives,
 * with lives saved to PlayerPrefs, and that the points, princess and stuff setters feed the HUD
 * strings.
 */
using UnityEngine;
using Xunit;

public class ScoreTests : GameTest
{
    [Fact]
    public void CoinsMakeLivesAndTheHudShowsLivesCoinsPrincessesAndPoints()
    {
        var player = StartIn("1", () =>
        {
            var mega = Spawn<Collect>("MegaCoin", new Vector3(2, 1.4f, 2), Vector3.one);
            mega.mega = true;
            // Trigger colliders let the player move through the coins while still touching them.
            mega.collider.isTrigger = true;
            Spawn<Collect>("Coin", new Vector3(4, 1.4f, 2), Vector3.one).collider.isTrigger = true;
        });
        player.coins = 95;
        Hold("right", 60);
        Assert.Equal(6, player.coins);
        Assert.Equal(6, player.Lives);
        Assert.Equal(6, PlayerPrefs.GetInt("lives"));
        Assert.Null(GameObject.Find("Coin"));

        player.Point(7);
        player.Princess();
        Assert.Equal(1, PlayerPrefs.GetInt("princess"));
        player.setPrincess(3);
        Assert.Equal(3, PlayerPrefs.GetInt("princess"));
        player.SetStuff(2, 40, 300);
        Assert.Equal(Power.zilla, player.PowerUp);
        Engine.Step();
        // Engine.Drawn holds what one Step drew, in drawing order.
        Assert.Equal(new[] { "", "x6", "", "x40", "", "x3", " Points: 300", "" }, Engine.Drawn);
    }
}
