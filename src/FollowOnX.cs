/*
 * Eases the camera toward its target each frame, limited in height and kept at a fixed depth.
 * ShakeShakeShake starts a half-second vertical jitter on top of that.
 */
using System;
using UnityEngine;

[Serializable]
public class FollowOnX : MonoBehaviour
{
    public GameObject target;

    public float dampTime;

    public GameObject bgp;

    public bool shakeflip;

    public float shaketime;

    public bool shake;

    public FollowOnX()
    {
        dampTime = 0.1f;
    }

    public virtual void Start()
    {
        camera.transparencySortMode = TransparencySortMode.Orthographic;
    }

    public virtual void Update()
    {
        if (target != null)
        {
            var t = target.transform.position;
            // The target's y is clamped to -80..80 before a 5-unit lift, so the goal stays between
            // y -75 and 85.
            if (t.y < -80)
            {
                t.y = - 80;
            }

            if (t.y > 80)
            {
                t.y = 80;
            }

            t.z = - 1600;
            t.y = t.y + 5;
            // Lerping by deltaTime*3 closes about 5% of the gap per frame at 60 fps, and within 5
            // units the camera snaps to the goal.
            transform.position = Vector3.Lerp(transform.position, t, Time.deltaTime * 3);
            var mddis = Vector3.Distance(transform.position, t);
            if (mddis < 5)
            {
                transform.position = t;
            }

            if (shake)
            {
                shaketime += Time.deltaTime;
                if (shaketime > 0.5f)
                {
                    shake = false;
                }

                // The camera alternates +0.1 and -0.1 each frame until shaketime passes 0.5
                // seconds. The follow step pulls it back each frame.
                if (shakeflip)
                {
                    var t3 = transform.position;
                    t3.y = transform.position.y + 0.1f;
                    transform.position = t3;
                }
                else
                {
                    var t4 = transform.position;
                    t4.y = transform.position.y - 0.1f;
                    transform.position = t4;
                }

                shakeflip = !shakeflip;
            }
        }
    }

    public virtual void ShakeShakeShake()
    {
        shaketime = 0;
        shake = true;
    }

    public virtual void Main()
    {
    }
}
