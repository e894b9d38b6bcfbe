/*
 * Pulses an object's material colour back and forth between color1 and color2. StopRoll freezes it
 * on color1 and Roll resumes it.
 */
using System;
using UnityEngine;

[Serializable]
public class FlickerColor : MonoBehaviour
{
    public Color color1;

    public Color color2;

    private float cc;

    public float multi;

    private bool up;

    private bool ok;

    public FlickerColor()
    {
        multi = 1;
        up = true;
        ok = true;
    }

    public virtual void Start()
    {
        // A random start phase keeps several flickering objects out of step.
        cc = UnityEngine.Random.Range(0f, 1f);
    }

    public virtual void Update()
    {
        if (ok)
        {
            if (up)
            {
                cc += Time.deltaTime * multi;
            }
            else
            {
                cc -= Time.deltaTime * multi;
            }

            // cc can overshoot 0 or 1 by one frame's step before it turns, but Color.Lerp clamps
            // it. With multi at 1, one sweep takes about a second.
            if (cc > 1)
            {
                up = false;
            }

            if (cc < 0)
            {
                up = true;
            }

            gameObject.renderer.material.color = Color.Lerp(color1, color2, cc);
        }
    }

    public virtual void StopRoll()
    {
        gameObject.renderer.material.color = color1;
        ok = false;
    }

    public virtual void Roll()
    {
        ok = true;
    }

    public virtual void Main()
    {
    }
}
