/*
 * Moves a networked projectile sideways and applies its hits. OnTriggerEnter and
 * OnControllerColliderHit send Hurt, Die or BrickSmash to players, enemies, and Breakable or Ice
 * blocks. Update counts down the projectile's lifetime and steers it through the
 * CharacterController, and the two RPCs set its direction. When keepbullet is false, the
 * projectile clears its buffered RPCs and network-destroys itself on a hit or a side collision.
 * The left flag also sets the sign of the x scale, so the sprite faces the way it travels.
 */
using System;
using UnityEngine;

[Serializable]
public class FireMissle : MonoBehaviour
{
    public bool hurtplayer;

    public float bullettime;

    public bool left;

    public bool bounce;

    public bool bricksmash;

    private float xscale;

    public bool keepbullet;

    private CollisionFlags flags;

    private bool track;

    public float speed;

    public FireMissle()
    {
        hurtplayer = true;
        bullettime = 500;
        left = true;
        bounce = true;
        keepbullet = true;
        speed = 10;
    }

    public virtual void OnTriggerEnter(Collider c)
    {
        // Other trigger colliders are ignored; only solid colliders count as hits.
        if (!c.isTrigger)
        {
            if (hurtplayer && c.tag == "Player")
            {
                c.SendMessage("Hurt");
                if (!keepbullet)
                {
                    Network.RemoveRPCs(networkView.viewID);
                    Network.Destroy(gameObject);
                }
            }

            if (c.tag == "BadGuy")
            {
                c.SendMessage("Die", SendMessageOptions.DontRequireReceiver);
                if (!keepbullet)
                {
                    Network.RemoveRPCs(networkView.viewID);
                    Network.Destroy(gameObject);
                }
            }

            if (c.tag == "Breakable")
            {
                print("Break");
                c.SendMessage("BrickSmash");
                if (!keepbullet)
                {
                    Network.RemoveRPCs(networkView.viewID);
                    Network.Destroy(gameObject);
                }
            }

            if (c.tag == "Ice")
            {
                print("Trigger Ice Break");
                c.SendMessage("BrickSmash");
                if (!keepbullet)
                {
                    Network.RemoveRPCs(networkView.viewID);
                    Network.Destroy(gameObject);
                }
            }
        }
    }

    public virtual void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.gameObject.tag == "Breakable")
        {
            hit.gameObject.SendMessage("BrickSmash");
        }

        if (hit.gameObject.tag == "Ice")
        {
            hit.gameObject.SendMessage("BrickSmash");
        }

        if (hit.gameObject.tag == "BadGuy")
        {
            hit.gameObject.SendMessage("Die");
        }

        if (hit.gameObject.tag == "Player" && hurtplayer)
        {
            hit.gameObject.SendMessage("Hurt", SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void Awake()
    {
        // With an ENIT component present, Update moves the projectile only on the owning peer.
        if (gameObject.GetComponent("ENIT") != null)
        {
            track = true;
        }

        xscale = transform.localScale.x;
    }

    public virtual void Update()
    {
        // bullettime is in seconds. At the default of 500, the projectile lives over eight minutes
        // unless a hit removes it, and only the owner destroys it when time runs out.
        if (bullettime > 0)
        {
            bullettime -= Time.deltaTime;
        }
        else
        {
            if (networkView.isMine)
            {
                Network.RemoveRPCs(networkView.viewID);
                Network.Destroy(gameObject);
            }
        }

        if (!track || networkView.isMine)
        {
            var c = (CharacterController) GetComponent(typeof(CharacterController));
            // flags comes from the previous frame's Move, so a wall hit reverses or removes the
            // projectile one frame later.
            var hitsides = (flags & CollisionFlags.Sides) != 0;
            if (hitsides && !keepbullet && networkView.isMine)
            {
                Network.RemoveRPCs(networkView.viewID);
                Network.Destroy(gameObject);
            }

            // With bounce set, each side hit flips left. For example, a projectile moving at
            // -speed into a wall moves at +speed on the next Move.
            if (hitsides && bounce)
            {
                left = !left;
            }

            var vel = new Vector3();
            if (left)
            {
                vel.x = - speed;
                // Facing left keeps the x scale saved in Awake, and facing right mirrors it with
                // the negated value.
                var t = transform.localScale;
                t.x = xscale;
                transform.localScale = t;
            }
            else
            {
                vel.x = speed;
                var t1 = transform.localScale;
                t1.x = - xscale;
                transform.localScale = t1;
            }

            flags = c.Move(vel * Time.deltaTime);
        }
    }

    [RPC]
    public virtual void leftright(bool l)
    {
        left = l;
    }

    [RPC]
    public virtual void GoThisWay(float woosh)
    {
        // Any positive woosh means left; zero or a negative value means right.
        if (woosh > 0)
        {
            left = true;
        }
        else
        {
            left = false;
        }
    }

    public virtual void Main()
    {
    }
}
