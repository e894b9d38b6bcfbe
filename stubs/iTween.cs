// Stand-in for the asset-store tweening library iTween, written from its callers in src/: MoveTo (position,
// time, islocal, easetype "easeInExpo" or linear, oncomplete) moved over frames, and PutOnPath on straight
// segments. Not the real iTween.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Moves targets over frames; unlike iTween, Init does nothing, easetypes other than easeInExpo,
/// even a missing one, run linear where iTween defaults to easeOutExpo, and PutOnPath follows
/// straight segments, not a smoothed curve.
/// </summary>
public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float time, elapsed;
    bool local, expo;
    string oncomplete;

    public static void Init(GameObject target) { }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        foreach (var old in target.components.OfType<iTween>()) Destroy(old);
        var t = target.AddComponent<iTween>();
        t.local = args["islocal"] is bool b && b;
        t.from = t.local ? target.transform.localPosition : target.transform.position;
        t.to = (Vector3)args["position"];
        t.time = Convert.ToSingle(args["time"] ?? 1f);
        t.expo = (args["easetype"] as string) == "easeInExpo";
        t.oncomplete = args["oncomplete"] as string;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = Mathf.Clamp01(elapsed / time);
        if (expo) k = k == 0 ? 0 : (float)Math.Pow(2, 10 * (k - 1));
        var p = from + (to - from) * k;
        if (local) transform.localPosition = p; else transform.position = p;
        if (elapsed < time) return;
        Destroy(this);
        if (oncomplete != null) SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
    }

    public static void PutOnPath(GameObject target, Transform[] path, float percent)
    {
        if (path == null || path.Length == 0) throw new ArgumentException("iTween: no path to put the object on");
        float length = 0;
        for (int i = 1; i < path.Length; i++) length += Vector3.Distance(path[i - 1].position, path[i].position);
        float left = length * Mathf.Clamp01(percent);
        var at = path[0].position;
        for (int i = 1; i < path.Length; i++)
        {
            float d = Vector3.Distance(path[i - 1].position, path[i].position);
            if (left <= d && d > 0) { at = Vector3.Lerp(path[i - 1].position, path[i].position, left / d); break; }
            left -= d;
            at = path[i].position;
        }
        target.transform.position = at;
    }
}
