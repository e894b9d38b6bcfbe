// The base of every test: a fresh stand-in world, the engine's log captured, and the host's start at hand.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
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
        Engine.Step(3);
        return Player();
    }

    protected static CharControler Player() => GameObject.FindWithTag("Player").GetComponent<CharControler>();

    protected static void Hold(string keys, int frames)
    {
        foreach (var k in keys.Split('+')) Engine.Press(k);
        Engine.Step(frames);
        foreach (var k in keys.Split('+')) Engine.Release(k);
    }

    protected void NoErrors() => Assert.DoesNotContain("Exception", log.ToString());
}
