/*
 * Each frame, places the object on an iTween path at fraction f from setup and snaps x and y to
 * the nearest 0.5; any exception destroys the object.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Pathobj : MonoBehaviour
{
    private float f;
    private Transform[] path;
    public virtual void setup(Transform[] p, float n)
    {
        path = p;
        f = n;
    }
    void Update()
    {
            try
            {
                iTween.PutOnPath(this.gameObject, this.path, f);
                // Example: x 3.26 doubles to 6.52, rounds to 7 and halves to 3.5.
                float newx = Mathf.Round(this.transform.position.x * 2) / 2;
                Vector3 c = this.transform.position;
                c.x = newx;
                this.transform.position = c;
                float newy = Mathf.Round(this.transform.position.y * 2) / 2;
                Vector3 d = this.transform.position;
                d.y = newy;
                this.transform.position = d;
            }
            catch (Exception)
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
    }

}
