// The base of every test: a fresh stand-in world, the engine's log captured, and the host's start at hand.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a reset engine world. The world is static, so test parallelization is turned off
/// for the assembly.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// The real console is kept so Dispose can restore it after each test's capture.
    /// </summary>
    static readonly TextWriter console = Console.Out;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        Console.SetOut(log);
    }

    public void Dispose() => Console.SetOut(console);

    /// <summary>Runs the game's own start (GameLauncher, GameInfo, NetCom, player 1) in the host's StartMenu.</summary>
    protected static CharControler StartGame()
    {
        Host.Build();
        // Three frames let the host's start run and spawn player 1.
        Engine.Step(3);
        return Player();
    }

    /// <summary>Starts the game, then loads a level of the test's own: a Respawn at (0, 2, 2) over a floor, and what build adds.</summary>
    protected static CharControler StartIn(string level, Action build = null)
    {
        StartGame();
        Engine.Level(level, () =>
        {
            new GameObject("Respawn") { tag = "Respawn" }.transform.position = new Vector3(0, 2, 2);
            Host.Box("Floor", new Vector3(0, 0, 2), new Vector3(60, 1, 4));
            build?.Invoke();
        });
        Application.LoadLevel(level);
        // Ten frames let the level load and player 1 be placed at the Respawn.
        Engine.Step(10);
        return Player();
    }

    protected static T Spawn<T>(string name, Vector3 position, Vector3 size, string tag = "Untagged") where T : Component =>
        Host.Box(name, position, size, tag).AddComponent<T>();

    /// <summary>A blank prefab: a unit box with the given components (and a CharacterController and NetworkView when asked).</summary>
    protected static GameObject Prefab(string name, string tag, params System.Type[] components) => Engine.Prefab(name, () =>
    {
        var go = Host.Box(name, Vector3.zero, Vector3.one, tag);
        foreach (var t in components) go.AddComponent(t);
        return go;
    });

    protected static ParticleAnimator Party() => Prefab("Party", "Untagged", typeof(ParticleAnimator)).GetComponent<ParticleAnimator>();

    protected static GameObject Music()
    {
        var music = new GameObject("Music") { tag = "Music" };
        music.AddComponent<AudioSource>();
        return music.AddComponent<MusicPlayer>().gameObject;
    }

    /// <summary>
    /// The default tag finds NetCom. Other singletons such as GameInfo must pass their own tag.
    /// </summary>
    protected static T Net<T>(string tag = "NetCom") where T : Component => GameObject.FindWithTag(tag).GetComponent<T>();

    /// <summary>
    /// Null when the material has no texture.
    /// </summary>
    protected static string Texture(Transform part) => part.renderer.material.mainTexture?.name;

    protected static CharControler Player() => GameObject.FindWithTag("Player").GetComponent<CharControler>();

    protected static void Hold(string keys, int frames)
    {
        // Keys joined by '+' are pressed together, held for the given frames, then all released.
        foreach (var k in keys.Split('+')) Engine.Press(k);
        Engine.Step(frames);
        foreach (var k in keys.Split('+')) Engine.Release(k);
    }

    /// <summary>
    /// Any "Exception" in the captured log fails the test and prints the whole log.
    /// </summary>
    protected void NoErrors() => Assert.True(!log.ToString().Contains("Exception"), log.ToString());
}

/// <summary>A test's stand-in for whatever receives the game's messages: it notes each one it gets.</summary>
public class Recorder : MonoBehaviour
{
    public System.Collections.Generic.List<string> got = new System.Collections.Generic.List<string>();
    void Die() => got.Add("Die");
    void Hurt() => got.Add("Hurt");
    void BrickSmash() => got.Add("BrickSmash");
    void Open() => got.Add("Open");
    void Shake() => got.Add("Shake");
}
