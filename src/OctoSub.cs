/*
 * On the server during phase 1, a boss moves between random points in the box from its start
 * position to start plus posEndDistance. Every 20 seconds of fixed time it fires a torpedo volley.
 * Each ArmDown costs one HP and also fires a volley. At zero HP the server spawns fireworks, stops
 * the music and calls Toastify on all peers, which sends WarpOut to BossStuff, hides the boss and
 * network-destroys it on the server.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class OctoSub : MonoBehaviour
{
    public int Phase = 1;
    public int HP = 8;
    /// <summary>
    /// Works as a speed: lerp moves by fixedDeltaTime times duration each step, so a value of 0.5
    /// crosses the full path in 2 seconds. RandomPoint re-rolls it between durationMin and
    /// durationMax.
    /// </summary>
    private float duration = 1;
    public float durationMax = 1;
    public float durationMin = 0.1f;
    public bool is2D = true;
    public Vector3 posEndDistance;
    private Vector3 posStart;
    private Vector3 posEnd;
    private float lerp;
    private bool flipflop;
    private Vector3 wibble;
    private Vector3 wobble;
    public float phasetimer;
    public GameObject Fireworks;
    public GameObject WarpNPrincess;
    public GameObject Torpedo;
    void Start()
    {
        this.posStart = this.transform.localPosition;
        if (this.is2D)
        {
            // In 2D mode the z offset is dropped.
            this.posEndDistance.z = 0;
        }

        this.posEnd.x = this.transform.localPosition.x + this.posEndDistance.x;
        this.posEnd.y = this.transform.localPosition.y + this.posEndDistance.y;
 this.wibble = this.RandomPoint();
        this.wobble = this.RandomPoint();
    }
    /// <summary>
    /// Picks x and y uniformly between posStart and posEnd on each axis and keeps the current local
    /// z. As a side effect, it re-rolls duration, so each leg of the movement gets a new speed.
    /// </summary>
    Vector3 RandomPoint()
    {
        Vector3 newpo;
        newpo.x = UnityEngine.Random.Range(this.posStart.x, this.posEnd.x);
        newpo.y = UnityEngine.Random.Range(this.posStart.y, this.posEnd.y);
        newpo.z = this.transform.localPosition.z;
        duration = UnityEngine.Random.Range(durationMin, durationMax);
        return newpo;
    }
    void FixedUpdate()
    {
        this.phasetimer += Time.fixedDeltaTime;
        if (this.Phase == 0)
        {
        }
        // Movement and torpedo timing run only on the server, although phasetimer advances on
        // every peer; phases 0 and 2 do nothing.
        if (this.Phase == 1 && Network.isServer)
        {
           
            if (this.phasetimer > 20)
            {
                this.phasetimer = 0;
                this.SendMessage("TorpedosAway");
            }

            // While flipflop is true, lerp climbs toward wobble; at 1 it flips and re-rolls
            // wibble, the point just left behind. The false branch mirrors this. Example: duration
            // 0.5 and fixedDeltaTime 0.02 give 0.01 per step, so each leg takes 100 steps.
            if (this.flipflop)
            {
                this.lerp += (Time.fixedDeltaTime * duration);
                if (this.lerp >= 1)
                {
                    this.flipflop = !this.flipflop;
                    this.wibble = this.RandomPoint();
                }
            }
            else
            {
                this.lerp = (this.lerp - (Time.fixedDeltaTime * duration));
                if (this.lerp <= 0)
                {
                    this.flipflop = !this.flipflop;
                    this.wobble = this.RandomPoint();
                }
            }
            this.transform.localPosition = Vector3.Lerp(this.wibble, this.wobble, this.lerp);
            // After the local lerp, the world z is forced to 2.
            Vector3 p = transform.position;
            p.z = 2;
            transform.position = p;
        }
        if (this.Phase == 2)
        {
        }
    }
    void ArmDown()
    {
        if (Network.isServer)
        {
            this.SendMessage("TorpedosAway");
            this.HP--;
            Debug.Log(this.HP);
            // The check is equality, so only the hit that brings HP exactly to 0 ends the fight.
            if (this.HP == 0)
            {
                Network.Instantiate(Fireworks, this.transform.position, this.transform.rotation, 0);
              GameObject.FindWithTag("NetCom").SendMessage("StopMusic");
               this.networkView.RPC("Toastify", RPCMode.All);
            }
        }
    }
    /// <summary>
    /// Runs on all peers. Disabling the object hides it at once; only the server calls
    /// Network.Destroy.
    /// </summary>
    [RPC]
    void Toastify()
    {
        GameObject.FindWithTag("NetCom").SendMessage("StopMusic");
        GameObject.Find("BossStuff").SendMessage("WarpOut");
        gameObject.SetActiveRecursively(false);
        if (Network.isServer)
            Network.Destroy(gameObject);
    }
    /// <summary>
    /// Started through SendMessage. On the server it spawns five torpedoes 0.5 seconds apart, 14
    /// units above the sub at z 2, with directions alternating -1, 1, -1, 1, -1.
    /// </summary>
    IEnumerator TorpedosAway()
    {
        if (Network.isServer)
        {
            int tp = 0;
            bool flick = false;
            while (tp < 5)
            {
                ++tp;
                yield return new WaitForSeconds(0.5f);
                Vector3 pos = transform.position;
                pos.y = pos.y + 14;
                pos.z = 2;
                float duckmove = -1;
                if (flick)
                    duckmove = 1;
                flick = !flick;
                GameObject torp = (GameObject)Network.Instantiate(Torpedo, pos, transform.rotation, 0);
                // The direction is applied through SendMessage on this peer and also sent by RPC
                // to all peers.
                torp.SendMessage("GoThisWay", duckmove);
                torp.networkView.RPC("GoThisWay", RPCMode.All, duckmove);
            }
        }
    }
}
