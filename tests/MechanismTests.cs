/*
 * Checks level mechanisms that respond to the player or to messages: FallBlock, Crusher,
 * CrusherChrush, the trigger family (Button, HideOnTrigger, NPC, FireworkTrigger) and
 * PenguinCounter. Each object is built inside the StartIn level build. The player is then moved by
 * setting its position, and the results are read after a number of frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MechanismTests : GameTest
{
    [Fact]
    public void AFallBlockFallsWhenHardenedHidesAndComesBack()
    {
        FallBlock block = null;
        StartIn("1", () =>
        {
            // The block starts at height 8 and has respawnin 1.
            block = Spawn<FallBlock>("FallBlock", new Vector3(10, 8, 2), Vector3.one);
            block.gameObject.AddComponent<CharacterController>();
            block.respawnin = 1;
        });
        // NoBreakify starts the fall. After 30 frames the block is hidden, a trigger, and at y
        // 1.5.
        block.SendMessage("NoBreakify");
        Engine.Step(30);
        Assert.False(block.renderer.enabled);
        Assert.True(block.collider.isTrigger);
        Assert.Equal(1.5f, block.transform.position.y, 2);
        // 55 more frames put it back at its start, visible; a second NoBreakify makes it fall
        // again.
        Engine.Step(55);
        Assert.Equal(new Vector3(10, 8, 2), block.transform.position);
        Assert.True(block.renderer.enabled);
        block.SendMessage("NoBreakify");
        Engine.Step(5);
        Assert.True(block.renderer.enabled && block.transform.position.y < 8);
    }

    [Fact]
    public void ACrusherWakesForAPlayerBelowCrushesAndGoesBackToSleep()
    {
        Crusher crusher = null;
        StartIn("1", () =>
        {
            // Ten tall at y 6, the trigger spans y 1 to 11, so a player at y 1.4 under it is
            // inside.
            crusher = Spawn<Crusher>("Crusher", new Vector3(10, 6, 2), new Vector3(2, 10, 2));
            crusher.collider.isTrigger = true;
            crusher.trans2 = new GameObject("Down").transform;
            crusher.trans2.position = new Vector3(10, 2, 2);
            crusher.crushy = Host.Box("Crushy", new Vector3(10, 6, 2), Vector3.one);
            // Named textures let the Texture helper tell which one crushy shows.
            crusher.awake = new Texture { name = "awake" };
            crusher.asleep = new Texture { name = "asleep" };
        });
        var player = GameObject.FindWithTag("Player").transform;
        player.position = new Vector3(10, 1.4f, 2);
        Engine.Step(10);
        // Within 10 frames crushy is awake and down near Down's y of 2.
        Assert.Equal("awake", Texture(crusher.crushy.transform));
        Assert.InRange(crusher.crushy.transform.position.y, 2, 2.1f);
        // With the player moved away to x 20, 60 frames later crushy is back at y 6 and asleep.
        player.position = new Vector3(20, 1.4f, 2);
        Engine.Step(60);
        Assert.Equal(new Vector3(10, 6, 2), crusher.crushy.transform.position);
        Assert.Equal("asleep", Texture(crusher.crushy.transform));
    }

    [Fact]
    public void ACrusherChrushDropsOnAPlayerAndTweensBack()
    {
        CrusherChrush crusher = null;
        var prefab = Engine.Prefab("Chrush", () =>
        {
            var c = Spawn<CrusherChrush>("Chrush", Vector3.zero, new Vector3(2, 12, 2));
            c.collider.isTrigger = true;
            // The prefab is a 12-tall trigger with a CharacterController of radius 0.9.
            c.gameObject.AddComponent<CharacterController>().radius = 0.9f;
            return c.gameObject;
        });
        var player = StartIn("1", () =>
        {
            crusher = Host.Instantiate(prefab, new Vector3(10, 6, 2)).GetComponent<CrusherChrush>();
            crusher.transform.eulerAngles = new Vector3(0, 0, 180);
            Host.Instantiate(prefab, new Vector3(40, 6, 2)); // a second from the same prefab
        });
        player.transform.position = new Vector3(10, 1.4f, 2);
        Engine.Step(20);
        // 20 frames after the player steps under it the crusher is retracting and below y 5. Once
        // the player leaves, 110 frames return it to y 6 with retract false.
        Assert.True(crusher.retract);
        Assert.True(crusher.transform.position.y < 5);
        player.transform.position = new Vector3(20, 1.4f, 2);
        Engine.Step(110);
        Assert.False(crusher.retract);
        Assert.Equal(6, crusher.transform.position.y, 2);
        NoErrors();
    }

    [Fact]
    public void TriggersAnswerThePlayer()
    {
        var player = StartIn("1", () =>
        {
            var target = new GameObject("Door").AddComponent<Recorder>().gameObject;
            var button = Spawn<Button>("Button", new Vector3(2, 1.5f, 2), Vector3.one);
            (button.@object, button.message, button.object2, button.message2) = (target, "Open", target, "Shake");
            var hide = Spawn<HideOnTrigger>("Hide", new Vector3(4, 1.5f, 2), Vector3.one);
            hide.hides = new[] { new GameObject("Roof") };
            var npc = Spawn<NPC>("NPC", new Vector3(6, 1.5f, 2), new Vector3(1, 1, 1));
            npc.txt = new GameObject("Hello");
            var fireworks = Spawn<FireworkTrigger>("Fireworks", new Vector3(12, 1.5f, 2), Vector3.one);
            fireworks.Firework = Prefab("Firework", "Untagged");
            // All four are triggers, placed along the floor at x 2, 4, 6 and 12.
            foreach (var c in new Component[] { button, hide, npc, fireworks }) c.collider.isTrigger = true;
        });
        // Found before the steps so its scale can still be read later.
        var npcObject = GameObject.Find("NPC");
        Assert.Null(GameObject.Find("Hello"));
        player.transform.position = new Vector3(2, 1.4f, 2);
        Engine.Step(3);
        // Standing on the button delivers both messages in order and removes the button.
        Assert.Equal(new[] { "Open", "Shake" }, GameObject.Find("Door").GetComponent<Recorder>().got);
        Assert.Null(GameObject.Find("Button"));
        player.transform.position = new Vector3(4, 1.4f, 2);
        Engine.Step(2);
        // The roof is hidden, so Find no longer returns it.
        Assert.Null(GameObject.Find("Roof"));
        player.transform.position = new Vector3(6.5f, 1.4f, 2);
        Engine.Step(2);
        Assert.NotNull(GameObject.Find("Hello"));
        // Near the NPC its Hello text appears and its scale x becomes -4.
        Assert.Equal(-4, npcObject.transform.localScale.x);
        player.transform.position = new Vector3(12, 1.4f, 2);
        Engine.Step(2);
        // At the fireworks Hello is gone again and Roof is back; after 300 frames seven Firework
        // clones exist.
        Assert.Null(GameObject.Find("Hello"));
        Assert.NotNull(GameObject.Find("Roof"));
        Engine.Step(300);
        Assert.Equal(7, GameObject.FindGameObjectsWithTag("Untagged").Count(g => g.name == "Firework(Clone)"));
    }

    [Fact]
    public void ThePenguinCounterCountsAndShowsItsCount()
    {
        StartIn("5", () => new GameObject("PenguinCounter").AddComponent<PenguinCounter>());
        var counter = GameObject.Find("PenguinCounter");
        counter.SendMessage("PenguinPlus");
        counter.SendMessage("PenguinPlus");
        counter.SendMessage("PenguinMinus");
        Engine.Step();
        // Two PenguinPlus and one PenguinMinus leave 1 drawn. Level 6 builds no counter, yet one
        // is found there holding 1.
        Assert.Contains("1", Engine.Drawn);
        Engine.Level("6", () => { });
        Application.LoadLevel("6");
        Engine.Step(2);
        Assert.Equal(1, GameObject.Find("PenguinCounter").GetComponent<PenguinCounter>().Penguins);
    }
}
