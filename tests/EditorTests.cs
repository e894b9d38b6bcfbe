/*
 * Covers the level editor. LoadTest builds a level from a saved text file and leaves it through
 * its Exit button. The palette turns a click into an editable copy, which can then be dragged,
 * snapped, turned and locked, and EditSaveNLoad remembers the last copy moved. The mouse is placed
 * in screen pixels through Engine.Mouse, and the camera's 60-degree view turns those pixels into
 * world units.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests : GameTest
{
    [Fact]
    public void LoadTestBuildsWorkingNuggetIntoOneLevelObjectAndExitsToTheEditor()
    {
        // After a first line "1", each entry reads name:x,y,z:angle. The file is written to the
        // working directory as workingnugget.tpn.
        File.WriteAllLines("workingnugget.tpn", new[]
        {
            "1", "Block:1,2,2:90", "Enemy:3,1,2:0", "PipeEntrance:5,1,2:0", "PipeEntrance:9,1,2:180", "outright:7,1,2:0", "Nothing:0,0,0:0",
        });
        Prefab("Block", "Untagged");
        Prefab("outright", "Untagged");
        Prefab("Enemy", "BadGuy", typeof(NetworkView));
        Prefab("PipeEntrance", "Untagged", typeof(Pipe));
        Engine.Prefab("Suragate", () => new GameObject().AddComponent<Suragate>().gameObject);
        StartIn("LoadTest", () => new GameObject("Loader").AddComponent<LoadTest>());
        var level = GameObject.Find("Block").transform.parent;
        // Only Block and the two pipes end up under the shared level object. The Enemy clone
        // stands on its own, and outright and Nothing are not among the children.
        Assert.Equal(new[] { "Block", "PipeEntrance", "PipeEntrance" }, level.Cast<Transform>().Select(t => t.name));
        // The last field of an entry is a z rotation, which is 90 for the Block.
        Assert.Equal(90, GameObject.Find("Block").transform.eulerAngles.z, 2);
        var pipes = GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name == "PipeEntrance").ToArray();
        // The two PipeEntrance entries, at x 5 and x 9, become each other's endpipe.
        Assert.Same(pipes[1], pipes[0].GetComponent<Pipe>().endpipe);
        Assert.Same(pipes[0], pipes[1].GetComponent<Pipe>().endpipe);
        Assert.Equal(new Vector3(3, 1, 2), GameObject.Find("Enemy(Clone)").transform.position);
        Engine.Click("Exit");
        Engine.Step();
        // Exit takes effect after one frame, loading Editor.
        Assert.Equal("Editor", Application.loadedLevelName);
    }

    [Fact]
    public void ThePaletteMakesAnEditableCopyThatDragsSnapsTurnsAndIsRemembered()
    {
        Engine.Prefab("Walker", () =>
        {
            var enemy = Host.Box("Walker", Vector3.zero, new Vector3(2, 3, 1), "BadGuy");
            foreach (var t in new[] { typeof(walkaround), typeof(ENIT), typeof(NetFwoosh), typeof(NetworkView) }) enemy.AddComponent(t);
            enemy.GetComponent<BoxCollider>().isTrigger = true;
            enemy.renderer.material.color = new Color(1, 1, 1, 0.5f);
            var part = Host.Child(enemy, "part");
            part.AddComponent<BoxCollider>();
            part.AddComponent<Suragate>();
            return enemy;
        });
        StartIn("Editor", () =>
        {
            new GameObject("Editor").AddComponent<EditSaveNLoad>();
            var cam = new GameObject("EditorCam") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 10, -10);
            Host.Box("Walker", new Vector3(0, 10, 2), Vector3.one).AddComponent<EditGen>();
        });
        // The player and camera clones made by StartIn are switched off, so EditorCam is left as
        // the active camera.
        GameObject.FindWithTag("Player").active = GameObject.Find("Camera(Clone)").active = false;
        // EditorCam stands at (0,10,-10) and the palette Walker at (0,10,2), twelve units in front
        // of it.
        Engine.Mouse(512, 384);
        Hold("mouse 0", 1);
        Engine.Step();
        var copy = GameObject.FindGameObjectsWithTag("BadGuy").Single();
        // The copy appears one unit to the right of the palette item.
        Assert.Equal(new Vector3(1, 10, 2), copy.transform.position);
        // Copies come with their NetworkView, walkaround, ENIT and NetFwoosh switched off. They
        // also get a solid unit collider and full alpha, and the colliders and Suragates on their
        // children are stripped.
        Assert.False(copy.networkView.enabled || copy.GetComponent<walkaround>().enabled || copy.GetComponent<ENIT>().enabled || copy.GetComponent<NetFwoosh>().enabled);
        Assert.False(copy.collider.isTrigger);
        Assert.Equal(new Vector3(1, 1, 1), copy.GetComponent<BoxCollider>().size);
        Assert.Equal(1, copy.renderer.material.color.a);
        Assert.Null(copy.transform.Find("part").GetComponent<BoxCollider>());
        Assert.Null(copy.transform.Find("part").GetComponent<Suragate>());

        // This is the number of pixels per world unit at depth 12: 384 / (12 × tan 30°) ≈ 384 /
        // 6.93 ≈ 55.4.
        float unit = 384 / (12 * (float)System.Math.Tan(System.Math.PI / 6));
        Engine.Mouse(512 + unit, 384);
        Engine.Press("mouse 0");
        Engine.Step();
        // Dragging 2.3 units right and 1.1 up from the grab point would put the copy at
        // (3.3,11.1). It lands on (3.25,11) instead, which is each value to the nearest 0.25.
        Engine.Mouse(512 + 3.3f * unit, 384 + 1.1f * unit);
        Engine.Step();
        Engine.Release("mouse 0");
        Engine.Step();
        Assert.Equal(new Vector3(3.25f, 11, 2), copy.transform.position);
        Assert.Same(copy, GameObject.Find("Editor").GetComponent<EditSaveNLoad>().last);
        // A right-click turns the copy 90 degrees about z.
        Engine.Press("mouse 1");
        Engine.Step();
        Assert.Equal(90, copy.transform.eulerAngles.z, 2);
        // locky holds the copy's y, so dragging 1.9 units further up leaves y at 11.
        copy.GetComponent<Clickable>().locky = true;
        Engine.Press("mouse 0");
        Engine.Step();
        Engine.Mouse(512 + 3.3f * unit, 384 + 3 * unit);
        Engine.Step();
        Assert.Equal(11, copy.transform.position.y);
        NoErrors();
    }
}
