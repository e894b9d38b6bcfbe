/*
 * Tests the joust mode's wave loop on a small arena built inside the level: two spawners tagged
 * CTF, a Joust with its wave text and four arena pieces, and a neko prefab. One test runs waves by
 * frames and kills. The other calls WaveUp and SetWave directly to read the neko counts and which
 * pieces stand.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class JoustTests : GameTest
{
    /// <summary>
    /// Set inside the level build and read after StartIn returns, so it refers to the Joust in the
    /// loaded level.
    /// </summary>
    Joust joust;

    void Arena()
    {
        var player = StartIn("NekoJoust", () =>
        {
            new GameObject("GameLauncher").AddComponent<GameLauncher>().Joust = true;
            // Two spawners, at x 0 and x 10, both at height 5.
            for (int i = 0; i < 2; i++) new GameObject("Spawner") { tag = "CTF" }.transform.position = new Vector3(i * 10, 5, 2);
            joust = new GameObject("Joust").AddComponent<Joust>();
            joust.gameObject.AddComponent<AudioSource>();
            joust.WText = joust.gameObject.AddComponent<TextMesh>();
            (joust.top, joust.bridge, joust.center, joust.mid) = (new GameObject("top"), new GameObject("bridge"), new GameObject("center"), new GameObject("mid"));
            joust.Neko = Prefab("Neko", "BadGuy", typeof(NekoPolice), typeof(NetworkView));
            // Set on the prefab, so every neko spawned from it has Police off and the same Party
            // particles.
            joust.Neko.GetComponent<NekoPolice>().Police = false;
            joust.Neko.GetComponent<NekoPolice>().party = Party();
        });
        // The player is given the same neko prefab that the joust spawns.
        player.NekoPoPo = joust.Neko;
    }

    [Fact]
    public void WavesOfNekosSpawnAtTheSpawnersAndTheNextComesWhenTheyAreCleared()
    {
        Arena();
        Assert.True(Net<GameInfo>("GameInfo").Joust);
        // After 150 frames the first wave is up: five nekos at speed 0.5, and Mode is 1.
        Engine.Step(150);
        var nekos = GameObject.FindGameObjectsWithTag("BadGuy");
        Assert.Equal(5, nekos.Length);
        Assert.All(nekos, n => Assert.Equal(0.5f, n.GetComponent<NekoPolice>().speed));
        Assert.Equal(1, joust.Mode);
        // Killing every neko with Die clears the wave; 250 frames later the text reads Wave 2 and
        // Mode is back to 0.
        foreach (var n in nekos) n.SendMessage("Die");
        Engine.Step(250);
        Assert.Equal("Wave 2", joust.WText.text);
        Assert.Equal(0, joust.Mode);

        (joust.Mode, joust.wavetime) = (3, 9.9f);
        // Mode 3 with wavetime 9.9 forces the chase step; eight frames later at least one neko
        // chases the player.
        Engine.Step(8);
        Assert.Contains(GameObject.FindGameObjectsWithTag("BadGuy"), n => n.GetComponent<NekoPolice>().ChasePlayer == Player().gameObject);
    }

    [Fact]
    public void WavesGrowAndChangeTheArena()
    {
        Arena();
        // WaveUp runs 11 times, so counts[i] holds (sneko, fneko) after i + 1 calls; counts[1] is
        // (3, 2) after the second call.
        var counts = Enumerable.Range(2, 11).Select(_ => { joust.WaveUp(); return (joust.sneko, joust.fneko); }).ToArray();
        Assert.Equal((3, 2), counts[1]);
        Assert.Equal((5, 2), counts[3]);
        Assert.Equal((5, 4), counts[5]);
        Assert.Equal((5, 5), counts[7]);
        Assert.Equal((5, 10), counts[10]);
        // One character per piece, in the order top, bridge, center, mid: x when active, - when
        // not.
        string Standing() => string.Concat(new[] { joust.top, joust.bridge, joust.center, joust.mid }.Select(p => p.active ? "x" : "-"));
        // SetWave chooses the arena from the wave number; wave 5, for example, gives x--x, where
        // only top and mid stand.
        var arenas = new[] { 3, 5, 7, 10, 13, 15, 17, 20 }.Select(w => { joust.SetWave(w); return Standing(); });
        Assert.Equal(new[] { "x-xx", "x--x", "---x", "x-xx", "--x-", "----", "x-xx", "----" }, arenas);
        // 260 frames later the wave text is empty.
        Engine.Step(260);
        Assert.Equal("", joust.WText.text);
    }
}
