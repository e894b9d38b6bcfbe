// Stand-in for the asset-store script cInput (configurable named input actions), written from its callers in
// src/: actions bound to default keys, read through the stand-in's Input, and a key-setup menu drawn with the
// stand-in GUI (click an action's button, then press a key, to rebind it; "Close" hides it). Not the real cInput.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class cInput : MonoBehaviour
{
    static Dictionary<string, string[]> keys;
    static bool menu;
    string waiting;

    internal static void Reset()
    {
        menu = false;
        keys = new Dictionary<string, string[]>
        {
            { "Horizontal1", new[] { "right", "left" } }, { "Vertical1", new[] { "up", "down" } },
            { "Jump1", new[] { "space" } }, { "Run1", new[] { "x" } },
            { "Horizontal2", new[] { "d", "a" } }, { "Vertical2", new[] { "w", "s" } },
            { "Jump2", new[] { "g" } }, { "Run2", new[] { "f" } },
            { "Chat", new[] { "t" } },
        };
    }

    static string[] Keys(string action)
    {
        if (keys == null) Reset();
        return keys.TryGetValue(action, out var k) ? k : new string[0];
    }

    public static float GetAxis(string action)
    {
        var k = Keys(action);
        return k.Length < 2 ? 0 : (Input.GetKey(k[0]) ? 1 : 0) - (Input.GetKey(k[1]) ? 1 : 0);
    }

    public static bool GetButton(string action) => Keys(action).Any(Input.GetKey);
    public static bool GetButtonDown(string action) => Keys(action).Any(Input.GetKeyDown);
    public static bool GetKeyUp(string action) => Keys(action).Any(Input.GetKeyUp);

    public static void ShowMenu(bool show, string labelStyle, string boxStyle, string buttonStyle)
    {
        menu = show;
        if (show && GameObject.Find("cInput") == null)
        {
            var go = new GameObject("cInput");
            DontDestroyOnLoad(go);
            go.AddComponent<cInput>();
        }
    }

    void OnGUI()
    {
        if (!menu) return;
        foreach (var action in keys.Keys.ToList())
            if (GUILayout.Button(action + ": " + string.Join("/", keys[action]))) waiting = action;
        if (GUILayout.Button("Close")) menu = false;
    }

    void Update()
    {
        string key = Input.Pressed.FirstOrDefault(k => !k.StartsWith("mouse"));
        if (waiting == null || key == null) return;
        keys[waiting] = keys[waiting].Length > 1 ? new[] { key, keys[waiting][1] } : new[] { key };
        waiting = null;
    }
}
