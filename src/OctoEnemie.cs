/*
 * An enemy that loses one HP from HitTop, NoBreakify, a FireBall, or a spinning player's touch. At
 * zero HP it spawns a networked particle effect, plays the splat only while visible, sends ArmDown
 * to its arm object, and network-destroys itself. The Dead flag blocks any further hits.
 */
using UnityEngine;

[System.Serializable]
public partial class OctoEnemie : MonoBehaviour
{
    private CharacterController controler;
    public ParticleAnimator party;
    public int HP = 1;
    public AudioClip splat;
    public bool Dead;
    public GameObject arm;
    /// <summary>
    /// Updated by OnBecameVisible and OnBecameInvisible, so the splat plays only while some camera
    /// renders this object.
    /// </summary>
    private bool vis = false;
    void OnBecameInvisible()
    {
        this.vis = false;
    }
    void OnBecameVisible()
    {
        this.vis = true;
    }
    void HitTop()
    {
        this.Die();
    }
    void NoBreakify()
    {
        this.Die();
    }
    void Die()
    {
        // Dead stays true once set, so overlapping hits in the same frame cannot run the death
        // steps twice before the object is removed.
        if (!this.Dead)
        {
            this.HP--;
            if (this.HP <= 0)
            {
                this.Dead = true;
                Network.Instantiate(this.party, this.transform.position, this.transform.rotation, 0);
                if (this.vis)
                    AudioSource.PlayClipAtPoint(this.splat, this.transform.position);
                this.arm.SendMessage("ArmDown");
                Network.Destroy(this.gameObject);
            }
        }
    }
    void Awake()
    {
        this.controler = (CharacterController)this.GetComponent(typeof(CharacterController));
    }
    void OnCollisionEnter(Collision collision)
    {
        if (!this.Dead)
        {
            string str = collision.gameObject.tag;
            if (str == "FireBall")
            {
                this.Die();
            }
        }
    }
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (!this.Dead)
        {
            string str = hit.gameObject.tag;
            if (str == "FireBall")
            {
                this.Die();
            }
            if (str == "Player" && !this.Dead)
            {
                Debug.Log(hit.normal.y);
                // Contacts with normal y of -0.1 or below are ignored. A side contact with normal
                // y 0 passes and either kills this enemy or hurts the player.
                if (hit.normal.y > -0.1f)
                {
                    Debug.Log("hurt a player");
                    // Requires a CharControler on the player; if Spin() is true, the player kills
                    // the enemy instead of being hurt.
                    if (((CharControler)hit.gameObject.GetComponent(typeof(CharControler))).Spin())
                    {
                        this.Die();
                    }
                    else
                    {
                        hit.gameObject.SendMessage("Hurt");
                    }
                }
            }
        }
    }
}
