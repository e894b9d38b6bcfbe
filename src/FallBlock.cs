/*
 * Drops a block on demand and later puts it back. NoBreakify starts a fall unless a respawn is
 * pending. Update then moves the block down at 15 units per second through its CharacterController
 * until it lands or passes y -100. At that point off hides it and starts the respawn timer. Once
 * rsc passes respawnin, Update restores the block at the position saved in Start.
 */
using System;
using UnityEngine;

[Serializable]
public class FallBlock : MonoBehaviour
{
    public AudioClip au;

    private bool falling;

    private CharacterController c;

    private CollisionFlags flags;

    public Vector3 spos;

    public float respawnin;

    public float rsc;

    public bool respawn;

    public virtual void Awake()
    {
        c = (CharacterController) gameObject.GetComponent(typeof(CharacterController));
    }

    public virtual void Start()
    {
        spos = transform.position;
    }

    public virtual void NoBreakify()
    {
        if (!respawn)
        {
            falling = true;
        }
    }

    public virtual void Fall()
    {
        SendMessage("DeBrick");
    }

    public virtual void Update()
    {
        if (falling)
        {
            // flags holds the result of the previous frame's Move, so a landing is detected one
            // frame after contact.
            if ((flags & CollisionFlags.Below) != 0)
            {
                off();
                falling = false;
            }

            flags = c.Move(new Vector3(0, -15, 0) * Time.deltaTime);
            if (transform.position.y < -100)
            {
                off();
            }
        }

        if (respawn)
        {
            rsc += Time.deltaTime;
            if (rsc > respawnin)
            {
                transform.position = spos;
                renderer.enabled = true;
                collider.isTrigger = false;
                c.enabled = true;
                respawn = false;
                // Clearing flags stops a stale Below result from ending the next fall at once.
                flags = CollisionFlags.None;
            }
        }
    }

    public virtual void off()
    {
        renderer.enabled = false;
        collider.isTrigger = true;
        c.enabled = false;
        respawn = true;
        rsc = 0;
        falling = false;
    }

    public virtual void Main()
    {
    }

    public FallBlock()
    {
    }
}
