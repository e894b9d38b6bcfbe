// The start: builds the host's part, then steps the game with the keys given as key:frames pairs
// (keys joined with +, "none" for no key), e.g. right:60 space:10 none:40.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Build();
        Engine.Step(3);
        foreach (var arg in args)
        {
            var parts = arg.Split(':');
            var keys = parts[0].Split('+').Where(k => k != "none").ToArray();
            foreach (var k in keys) Engine.Press(k);
            Engine.Step(int.Parse(parts[1]));
            foreach (var k in keys) Engine.Release(k);
            Console.WriteLine("after " + arg + ": player at " + GameObject.FindWithTag("Player").transform.position);
        }
        Console.WriteLine("Player at " + GameObject.FindWithTag("Player").transform.position);
        Console.WriteLine("HUD: " + string.Join(" ", Engine.Drawn));
        Console.WriteLine("Brick: " + (GameObject.FindWithTag("Breakable").GetComponent<BrickHit>().hascoin ? "not hit" : "hit from below, its coin is out"));
    }
}
