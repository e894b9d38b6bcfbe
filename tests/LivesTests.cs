/*
 * Checks lives and respawning: falling out of the level, checkpoints and team play, the start
 * menu's top-up, lives read from prefs, and InstaDie. A fall is caused by putting the player at y
 * -101 and stepping one frame. Lives are read from the player, from PlayerPrefs "lives" and from
 * NetCom's plli.
 */
using UnityEngine;
using Xunit;

public class LivesTests : GameTest
{
    [Fact]
    public void FallingOutRespawnsSmallAndInvincibleAndCostsALifeThatNetComHears()
    {
        var player = StartIn("1");
        // Power 2 makes the drop back to small visible after the respawn.
        player.SetPower(2);
        // A y of -101 counts as falling out; one frame later the player is back at StartIn's
        // Respawn at (0, 2, 2).
        player.transform.position = new Vector3(5, -101, 2);
        Engine.Step();
        Assert.Equal(new Vector3(0, 2, 2), player.transform.position);
        Assert.Equal(Power.small, player.PowerUp);
        // One life is lost, and all three places agree on 4.
        Assert.Equal(4, player.Lives);
        Assert.Equal(4, PlayerPrefs.GetInt("lives"));
        Assert.Equal(4, Net<NetCom>().plli[0]);
        // Right after a respawn the player is invincible, so Hurt leaves it upright. After 105
        // frames the sprite is on and a second Hurt flips it to scale y -1.
        player.Hurt();
        Assert.Equal(1, player.transform.localScale.y);
        Engine.Step(105);
        Assert.True(player.Sprite1.renderer.enabled);
        player.Hurt();
        Assert.Equal(-1, player.transform.localScale.y);
        NoErrors();
    }

    [Fact]
    public void CheckPointBecomesTheRespawnAndTeamsKeepTheirLives()
    {
        var player = StartIn("1", () =>
        {
            var cp = Spawn<CheckPoint>("CheckPoint", new Vector3(2, 1.5f, 2), Vector3.one);
            cp.collider.isTrigger = true;
            cp.gameObject.AddComponent<AudioSource>();
        });
        // Walking right for 40 frames passes through the trigger checkpoint at x 2, which then
        // becomes the player's Respawn.
        Hold("right", 40);
        Assert.Equal("CheckPoint", player.Respawn.name);
        // With isteam set, a fall respawns the player at the checkpoint and Lives stays at 5.
        player.isteam = true;
        player.transform.position = new Vector3(0, -101, 2);
        Engine.Step();
        Assert.Equal(new Vector3(2, 1.5f, 2), player.transform.position);
        Assert.Equal(5, player.Lives);
    }

    [Fact]
    public void TheStartMenuCostsNoLifeAndTopsLivesUpToFive()
    {
        // The prefs hold 2 lives, yet the start menu player has 5, and a fall there costs none.
        PlayerPrefs.SetInt("lives", 2);
        var player = StartGame();
        Assert.Equal(5, player.Lives);
        player.transform.position = new Vector3(0, -101, 2);
        Engine.Step();
        Assert.Equal(5, player.Lives);
    }

    [Fact]
    public void LivesStartFromThePrefs()
    {
        // A count above five is kept as read: 7 from the prefs.
        PlayerPrefs.SetInt("lives", 7);
        Assert.Equal(7, StartGame().Lives);
    }

    [Fact]
    public void InstaDieFlipsThePlayerWhoFallsThroughTheFloorAndRespawns()
    {
        var player = StartIn("1", () => Spawn<InstaDie>("Spikes", new Vector3(2, 1.5f, 2), Vector3.one).collider.isTrigger = true);
        Hold("right", 30);
        // After 30 frames of walking into the spikes the player is flipped and moved to z -5. That
        // is outside the floor's z range of 0 to 4 (centre 2, depth 4), so the player drops
        // through. 200 frames later it has respawned upright with one life fewer.
        Assert.Equal(-1, player.transform.localScale.y);
        Assert.Equal(-5, player.transform.position.z);
        Engine.Step(200);
        Assert.Equal(1, player.transform.localScale.y);
        Assert.Equal(4, player.Lives);
        NoErrors();
    }
}
