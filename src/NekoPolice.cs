/*
 * Runs an enemy that is networked and driven by a CharacterController. Only the owning peer
 * simulates it: Awake sets okgo only when networkView.isMine, and FixedUpdate does nothing without
 * it. Each physics step picks a target, which is either the chased player or a random nearby
 * point. It then steers toward that target with random jitter and damped inertia, applies gravity
 * and a short powered rise, and moves. Police enemies switch to a buffered RunAway RPC and delete
 * themselves later. Die spawns particles, awards points to the chased player and broadcasts any
 * item drop through the "NetCom" object.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(CharacterController))]
public class NekoPolice : MonoBehaviour {
  public bool Police = true;
  public ParticleAnimator party;
  public AudioClip splat;
  private float hangtime;
  public float speed = 6.0f;
  public float gravity = 2.0f;
  private int walktime;
  public Vector3 movedirection = Vector3.zero;
  /// <summary>
  /// These three statics are shared by every instance, so after a step they hold the values from
  /// whichever enemy ran last.
  /// </summary>
  [System.NonSerialized]
  public static bool grounded;
  [System.NonSerialized]
  public static bool hithead;
  [System.NonSerialized]
  public static bool hitsides;
  private CharacterController controler;
  /// <summary>
  /// Result of the previous Move; FixedUpdate reads it before moving, so contact tests always
  /// describe the last step.
  /// </summary>
  private CollisionFlags flags;
  private float thisjump;
  public float Jump = 0.001f;

  private float jumphght;
  private bool canjump = true;
  private bool bonked;
  public AudioClip bonksound;
  public AudioClip pewpewsound;
  public AudioClip flysound;
  public Color color;
  public float Inert = 1;

  private float inertia;
  private bool Bounce;
  private bool Dead;
  public GameObject ChasePlayer;
  private CapsuleCollider capsule;
  public bool okgo;
  public Vector3 target;
  public bool Joust;
  public int bouncecount;
  private float runtimer;
  private bool vis;
  private bool Running;
  public GameObject Drop;
  public void BounceMe() {
    Bounce = true;
    movedirection.y += 15;
  }
  public void SetSpeed(float s) {
    speed = s;
  }
  public void Stomp() {
    Die();
  }
  public void OnCollisionStay(Collision c) {
    if (c.gameObject.tag == "Player") {
      Debug.Log(c.impactForceSum.normalized.y);
    }
  }
  /// <summary>
  /// Only the owner resolves hits. With a player, the higher body wins: for example, this enemy at
  /// y=1.5 against a player at y=1.0 gives a difference of 0.5, so the player receives "Hurt". A
  /// difference under 0.2 is treated as side contact and ignored.
  /// </summary>
  public void OnControllerColliderHit(ControllerColliderHit hit) {
    if (networkView.isMine) {
      string tag = hit.gameObject.tag;
      if (tag == "FireBall") {
        Die();
      }
      if (tag == "Player" && !Dead && hit.gameObject != null) {
        float height = transform.position.y - hit.gameObject.transform.position.y;
        if (Mathf.Abs(height) < 0.2f) return;
        if (gameObject.transform.position.y > hit.gameObject.transform.position.y) {
          hit.gameObject.SendMessage("Hurt");
        }
        else {
          Die();
        }
      }
    }
  }
  public void Awake() {
    // Joust mode is chosen only from the level name.
    if (Application.loadedLevelName == "NekoJoust") Joust = true;
    if (networkView.isMine) {
      okgo = true;
      controler = (CharacterController)GetComponent(typeof(CharacterController));
      capsule = (CapsuleCollider)GetComponent(typeof(CapsuleCollider));
      movedirection.x = 0.1f;
      // Only police enemies look for the first object tagged "Player". If none is found,
      // ChasePlayer stays null and FixedUpdate makes the enemy run away.
      if (Police) ChasePlayer = GameObject.FindWithTag("Player");
    }
  }
  public void Chase(GameObject p) {
    ChasePlayer = p;
  }
  public void SetColor(Color c) {
    gameObject.renderer.material.color = c;
  }
  public void portal() {
    RandomTarget();
  }
  public void RandomTarget() {
    Vector3 vec = transform.position;
    // The int overload of Random.Range excludes its maximum, so the x offset is a whole number
    // from -20 to 19.
    vec.x = vec.x + Random.Range(-20, 20);
    vec.y = vec.y + Random.Range(-0.5f, 0.5f);
    if (Joust) {
      // In Joust mode, y above 28 snaps to 27 and y below -21 snaps to -20. Values between 27 and
      // 28 are left as they are.
      if (vec.y > 28) vec.y = 27;
      if (vec.y < -21) vec.y = -20;
    }
    target = vec;
    bouncecount = 0;
  }
  public void FixedUpdate() {
    if (okgo) {
      Vector3 vec;
      float dist1;
      float dist2;
      float dist;
      if (ChasePlayer != null) {
        target = ChasePlayer.transform.position;
        if (Joust) {
          vec = target;
          // Compares the direct path with a point at the same height at x=31 (when the target is
          // at x<=0) or at x=-31, and heads for the nearer one. For example, at x=25 with a player
          // at x=-28, the point at 31 is about 6 away against 53, so the enemy heads right.
          if (target.x <= 0) vec.x = 31;
          else vec.x = -31;
          dist1 = Vector3.Distance(vec, transform.position);
          dist2 = Vector3.Distance(target, transform.position);
          if (dist1 < dist2) target = vec;
        }
      }
      else {
        dist = Vector3.Distance(transform.position, target);
        if (dist < 2) {
          RandomTarget();
        }
      }
      float goRight = 0;
      bool jumpit = false;
      float scatter = Random.Range(-0.9f, 0.9f);
      // Facing is shown by mirroring the sprite through the sign of scale.x. Scatter is added
      // afterwards, so goRight ends in the range [0.1,1.9] or [-1.9,-0.1].
      if (target.x > transform.position.x) goRight = 1;
      else goRight = -1;
      if (goRight > 0) {
        Vector3 scale = transform.localScale;
        scale.x = -2;
        transform.localScale = scale;
      }
      else {
        Vector3 scale = transform.localScale;
        scale.x = 2;
        transform.localScale = scale;
      }
      goRight = goRight + scatter;
      if (target.y > transform.position.y) jumpit = true;
      Physics.IgnoreCollision(controler, capsule);
      grounded = (flags & CollisionFlags.Below) != 0;
      hithead = (flags & CollisionFlags.Above) != 0;
      // A wandering enemy that touches floor, ceiling or walls more than 5 times before reaching
      // its target picks a new one. This keeps it from staying pinned against geometry.
      if (hithead || grounded) {
        if (ChasePlayer == null) {
          bouncecount++;
          if (bouncecount > 5) {
            RandomTarget();
          }
        }
      }
      // Dividing y by speed and then multiplying by speed keeps vertical velocity unchanged while
      // scaling only x.
      movedirection = new Vector3(goRight, movedirection.y / speed, 0);
      movedirection *= speed;
      hitsides = (flags & CollisionFlags.Sides) != 0;
      if (hitsides) {
        if (ChasePlayer == null) {
          bouncecount++;
          if (bouncecount > 5) {
            RandomTarget();
          }
        }
        // A side hit reverses the accumulated inertia, which bounces the enemy off the wall.
        inertia = -inertia;
      }
      // Damped accumulator. At speed 6 with no scatter it goes 5.7, then 11.1, and so on, settling
      // near 114 because i=(6+i)*0.95 gives i=114.
      inertia = (movedirection.x + inertia) * 0.95f;
      movedirection.x = inertia;
      if (hithead) movedirection.y = -15;
      movedirection.y = movedirection.y - gravity * Time.fixedDeltaTime;
      if (movedirection.y < -30) movedirection.y = -30;
      // Starting a rise requires an upward target and a nearly used-up previous rise, so each rise
      // lasts at least 0.4 s.
      if (jumpit && hangtime <= 0.1f) {
        hangtime = 0.5f;
        if (vis) AudioSource.PlayClipAtPoint(flysound, transform.position);
      }
      if (hangtime > 0) {
        hangtime -= Time.fixedDeltaTime;
        // Adds 1.8×gravity per step against the 1× already removed, for a net lift of
        // 0.8×gravity×dt, capped at 10. Inside FixedUpdate, Time.deltaTime equals fixedDeltaTime.
        movedirection.y = movedirection.y + gravity * 1.8f * Time.deltaTime;
        if (movedirection.y > 10) movedirection.y = 10;
      }
      flags = controler.Move(movedirection * Time.fixedDeltaTime);
      Vector3 pos = transform.position;
      // Pins the enemy to the z=2 play plane after every move.
      pos.z = 2;
      transform.position = pos;
      // A fleeing enemy deletes itself once it is within 5 units of its escape point or after 10
      // seconds.
      if (Running) {
        dist = Vector3.Distance(transform.position, target);
        if (dist < 5) Destroy(this.gameObject);
        else {
          runtimer += Time.fixedDeltaTime;
          if (runtimer > 10) Destroy(this.gameObject);
        }
      }
      else {
        if (ChasePlayer == null) {
          if (Police && !Joust) RunAway();
        }
        else {
          // A police enemy flees as soon as its player's CharControler.Chase() returns false.
          if (Police && !((CharControler)ChasePlayer.GetComponent(typeof(CharControler))).Chase()) RunAway();
        }
      }
    }
  }
  public void HitTop() {
    Die();
  }
  public void OnBecameInvisible() {
    vis = false;
  }
  public void OnBecameVisible() {
    vis = true;
  }
  public void Die() {
    // The Dead flag makes repeated calls harmless. Stomps, fireballs and Hurt all lead here, but
    // only the owner acts.
    if (!Dead && networkView.isMine) {
      enabled = false;
      Dead = true;
      Network.Instantiate(party, transform.position, transform.rotation, 0);
      if (vis) AudioSource.PlayClipAtPoint(splat, transform.position);
      Network.Destroy(gameObject);
      if (ChasePlayer != null) {
        ChasePlayer.SendMessage("Point", 50);
        ChasePlayer = null;
      }
      if (Drop != null) {
        GameObject obj = (GameObject)Instantiate(Drop, transform.position, transform.rotation);
        // The drop is created locally, and other peers, including later joiners through buffering,
        // are told to build it with its name, instance id, position and z-angle.
        GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("NetBuild", RPCMode.OthersBuffered, Drop.name, obj.GetInstanceID(), obj.transform.position, transform.rotation.eulerAngles.z);
        // The local copy is renamed so that its name carries the same instance id sent in the RPC.
        obj.name = "g" + obj.GetInstanceID();
        Drop = null;
      }
    }
  }
  public void Hurt() {
    Die();
  }
  [RPC]
  public void RunAway() {
    if (Police) {
      audio.Stop();
      if (networkView.isMine) {
        target.x = target.x - 50;
        target.y = target.y + 50;
        ChasePlayer = null;
        Running = true;
        networkView.RPC("RunAway", RPCMode.OthersBuffered);
      }
    }
  }
}
