/*
 * Moves the object along x by speed units per second, each frame.
 */
using UnityEngine;

public class cloudmover : MonoBehaviour
{
    public float speed = 1;

    public virtual void Update()
    {
        Vector3 pos = transform.position;
        pos.x += speed * Time.deltaTime;
        transform.position = pos;
    }
}
