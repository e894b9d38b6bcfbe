/*
 * Fires a burst of fireworks once a player enters the trigger. OnTriggerEnter records the player
 * and starts the burst. Update then network-spawns one Firework every 0.4 seconds above that
 * player until firecount have gone up.
 */
using System;
using UnityEngine;

[Serializable]
public class FireworkTrigger : MonoBehaviour
{
    public bool go;

    public bool gone;

    public GameObject Firework;

    private GameObject guy;

    public int firecount;

    public float firewait;

    private int fc;

    public FireworkTrigger()
    {
        firecount = 7;
    }

    public virtual void OnTriggerEnter(Collider c)
    {
        if (!gone && c.tag == "Player")
        {
            go = true;
            guy = c.gameObject;
        }
    }

    public virtual void Update()
    {
        if (go)
        {
            firewait += Time.deltaTime;
            if (firewait > 0.4f)
            {
                // fc keeps counting past the limit, so with firecount 7 exactly seven fireworks
                // spawn. Setting gone blocks any later trigger.
                fc++;
                firewait = 0;
                gone = true;
                if (fc <= firecount)
                {
                    var vec = guy.transform.position;
                    // Each firework spawns 15 units above the player. The integer Random.Range
                    // excludes its maximum, so x shifts by -10 to 9 and y by -4 to 3.
                    vec.y = vec.y + 15;
                    vec.x = vec.x + UnityEngine.Random.Range(-10, 10);
                    vec.y = vec.y + UnityEngine.Random.Range(-4, 4);
                    Network.Instantiate(Firework, vec, transform.rotation, 0);
                }
            }
        }
    }

    public virtual void Main()
    {
    }
}
