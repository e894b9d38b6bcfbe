/*
 * Drives one player character: it reads that player's input, runs hand-made jump, gravity and
 * inertia physics through a CharacterController, and reacts to enemies, shells, bricks, water,
 * pipes and moving platforms. Update is the main loop. It polls input, advances timers, handles
 * ducking, shooting, speed, jump lift and gravity, then calls Move and stores the CollisionFlags
 * that the next Update reads for grounded, hithead and hitsides. OnControllerColliderHit runs
 * inside that Move and sets Bounce, MegaBounce and activePlatform, which the following frames
 * consume. SetPower resizes both colliders, so Awake fetches them before calling it. Lives,
 * princesses and colors persist through PlayerPrefs, and power, animation, color, name and held
 * items are mirrored to other peers by networkView RPCs when a network session is active.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(CharacterController))]
public class CharControler : MonoBehaviour
{
    /// <summary>
    /// Last animation state sent; SetMyAni compares against it so an RPC goes out only on a change,
    /// not every frame.
    /// </summary>
    private Ani myAni = Ani.idle;

    /// <summary>
    /// Point the player is moved to after falling below y = -100; found by tag in Awake and
    /// OnLevelWasLoaded, or by team tag in SetTeam.
    /// </summary>
    public Transform Respawn;

    /// <summary>
    /// While inapipe is set and pipecool is negative, Update skips all movement; Move itself runs
    /// only when inapipe is clear or outapipe is set.
    /// </summary>
    public bool inapipe; private bool outapipe;
    /// <summary>
    /// Exit countdown in seconds. Update only counts it down while it is zero or more, and clears
    /// inapipe once it drops below zero. DownPipe's -1 therefore freezes the player until OutofPipe
    /// or NoPipe changes it.
    /// </summary>
    private float pipecool = -1;
    /// <summary>
    /// Set by each UnderWater call and cleared by OutWater 0.1 s after the last one; halves
    /// gravity, caps falling at 10 and lets jump be pressed again mid-water.
    /// </summary>
    bool InWater;
    public AudioClip watersound;
    bool jumping; // Are we jumping?

    //GUI Stuff
    public GUISkin guiskin;
    public Texture livesicon;
    public Texture coinicon;
    public Texture princessicon;

    //Spinning
    public Texture bzillaspin;
    /// <summary>
    /// True during a blue-power jump lift; cleared on landing or entering water. While set, side
    /// contact with enemies stomps them instead of hurting the player.
    /// </summary>
    public float spin;
    public bool spinning;

    //NEKO POLICE STUFF
    public GameObject NekoPoPo;
    private bool Wanted;
    /// <summary>
    /// Extra speed given to each spawned cop; grows by 0.01 per spawn and resets to 0 on landing or
    /// entering water.
    /// </summary>
    private float copspeed;
    /// <summary>
    /// Number of cops each addcop call spawns; reset to 1 on landing.
    /// </summary>
    int copcount = 1;
    /// <summary>
    /// Seconds spent airborne and out of water, driving cop spawns in CopUpdate.
    /// </summary>
    private float coptimer;

    /// <summary>
    /// Seconds left on a tail swipe; when it runs out the tail hides and the facing flip made at
    /// the swipe is undone.
    /// </summary>
    private float tailwait = 0;
    public GameObject Tail;

    /// <summary>
    /// Time since the last UnderWater call, used by OutWater as a 0.1 s grace period.
    /// </summary>
    private float watercheckwait;

    /// <summary>
    /// Loaded from PlayerPrefs "lives" in Awake; only player 1 writes it back.
    /// </summary>
    public int Lives = 1;


    public Power PowerUp = Power.small; //Handling of Powerups for PlayerSprite
    public AudioClip powerupsound;

    public AudioClip jumpsound;
    public AudioClip bonksound;
    public AudioClip hurtsound;
    public AudioClip flysound;


    public Transform Sprite1;
    public Texture idle;
    public Texture walk1;
    public Texture walk2;
    public Texture jump;
    public Texture duck;

    public Transform Shirt;
    public Texture sidle;
    public Texture swalk1;
    public Texture swalk2;
    public Texture sjump;
    public Texture sduck;

    public Color color;

    //CowboyHat
    private float hangtime;
    public GameObject cowboyhat;

    //Bullets!
    public GameObject Bullet;
    public GameObject Egg;

    /// <summary>
    /// Base ground speed; speed is reset to it whenever run is not held.
    /// </summary>
    public float normalSpeed = 6; //Normal Running speed
    /// <summary>
    /// Current ground speed, ramped from normalSpeed toward runSpeed while running. It is kept
    /// while airborne because it is only recomputed on the ground.
    /// </summary>
    private float speed = 6;

    /// <summary>
    /// Overwritten by SetPower: 16 for every power, 20 for blue.
    /// </summary>
    public float runSpeed = 6.0F; //Run Running Speed
    public float jumpSpeed = 12;
    /// <summary>
    /// Overwritten by SetPower: 80 normally, 160 for mega; halved in water.
    /// </summary>
    public float gravity = 2.0F;
    private int walktime;

    /// <summary>
    /// Velocity in units per second. The y part carries over between frames; the x part is rebuilt
    /// from input each frame and, after Move, holds the inertia value.
    /// </summary>
    private Vector3 movedirection = Vector3.zero;

    [NonSerialized]
    public bool grounded;
    [NonSerialized]
    public bool hithead;
    [NonSerialized]
    public bool hitsides;

    private CharacterController controler;
    /// <summary>
    /// Result of the last controler.Move; the next Update reads it, so grounded, hithead and
    /// hitsides describe the previous frame.
    /// </summary>
    private CollisionFlags flags;

    int tr;

    /// <summary>
    /// Upper limit for jumphght during this jump, chosen while grounded: Jump, Jump plus JumpBoost
    /// when running, or Jump times four after a mega bounce.
    /// </summary>
    float thisjump;
    /// <summary>
    /// Compared with jumphght, which accumulates Time.deltaTime, so it acts as the number of
    /// seconds the upward speed is held while jump stays pressed.
    /// </summary>
    public float Jump = 0.001f; //Jump force
    public float JumpBoost = 0.001f; //Additional Boost if you hold Run Button

    /// <summary>
    /// Seconds of held-jump lift used so far. Setting it to 100 ends the lift at once, which
    /// happens on a head bonk or when jump is released.
    /// </summary>
    private float jumphght;
    /// <summary>
    /// Cleared once the lift runs out, so keeping jump held cannot restart a lift; set again on
    /// landing with jump released.
    /// </summary>
    private bool canjump = true;
    /// <summary>
    /// Limits the bonk sound to one play per ceiling contact.
    /// </summary>
    private bool bonked;
    public int points;

    // Ducking Stuff
    private bool ducked;

    // Some stuff to make faster walking animations
    float wcount;
    float aspeed = 1;

    //Inertia stuff
    public float Inert = 1;
    private float inertia;

    float duckmove = 1f;

    public HeadHit HeadHit;
    public bool diein;

    Transform activePlatform;
    Vector3 activeLocalPlatformPoint;
    Vector3 activeGlobalPlatformPoint;
    Vector3 lastPlatformVelocity;

    Quaternion activeLocalPlatformRotation;
    Quaternion activeGlobalPlatformRotation;
    /// <summary>
    /// Limits brick hits to one per rise: cleared 0.5 s after a hit or on landing with jump
    /// released.
    /// </summary>
    bool onebrickhit;
    /// <summary>
    /// Set by landing on a "bounce"-tagged object; a jump held on the next launch adds 20 upward
    /// and four times the lift time.
    /// </summary>
    private bool MegaBounce;
    /// <summary>
    /// Request for an automatic launch on the next Update, set by stomps, water jumps and death. It
    /// overrides the jump button checks.
    /// </summary>
    private bool Bounce;
    /// <summary>
    /// While set, jump sounds are skipped, the -30 fall cap is lifted and z is held at -5, until
    /// the y &lt; -100 respawn clears it.
    /// </summary>
    private bool Dead;

    /// <summary>
    /// Stomp combo: each bounce scores 10 times this and then raises it, so three stomps in a row
    /// give 10, 20, 30. Landing without a bounce resets it to 1.
    /// </summary>
    private int pointmulti = 1;

    // Held shells
    private bool HasShell;
    /// <summary>
    /// Prefab for the carried object, taken from the picked-up shell's Held field, or set to the
    /// bomb or Egg prefab.
    /// </summary>
    public GameObject HeldShell;
    /// <summary>
    /// Prefab network-instantiated by DropShell when letting go, replaced by the held object's
    /// HeldShell.Shell when it has one.
    /// </summary>
    public GameObject LaunchShell;
    /// <summary>
    /// The local carried instance, parented to the player so it moves along with them.
    /// </summary>
    private GameObject hShell;

    // Player input
    public int PlayerNumber;
    /// <summary>
    /// Input names such as "Horizontal2" built by SetPlayer; they stay empty until SetPlayer runs.
    /// </summary>
    private string horz = "";
    private string vert = "";
    private string jumpb = "";
    private string runb = "";

    // Projectiles
    public GameObject FireBall;
    public GameObject PewPew;
    /// <summary>
    /// Seconds since the last shot; a shot needs more than 0.3. Powers that set it negative get
    /// longer cooldowns: -2 for bomber means 2.3 s, -0.5 for cowboy means 0.8 s.
    /// </summary>
    private float lastfireball;

    private CapsuleCollider capsule;
    /// <summary>
    /// When true, Update reads movement from VJoy instead of the cInput axes.
    /// </summary>
    private bool phone;
    private Joystick VJoy;
    public string pname;
    public bool isteam;
    public bool isblue;
    /// <summary>
    /// Two-second grace period after a hit or respawn: Hurt is ignored and both sprites blink every
    /// frame.
    /// </summary>
    private bool invinceable;
    private float invtime;
    /// <summary>
    /// Integer speed above a threshold, recomputed each Update; drives the woosh particles and
    /// extra glide lift.
    /// </summary>
    private int V;
    public ParticleEmitter woosh;
    private float BrickTime;
    public string SpeedTxt;
    /// <summary>
    /// Stays true for 0.1 s after leaving the ground (timed by groundcount), so a jump pressed just
    /// after walking off a ledge still launches.
    /// </summary>
    private bool wasgrounded;
    private float groundcount;
    /// <summary>
    /// Accumulator that makes the inertia update happen in steps of about 0.06 s instead of every
    /// frame.
    /// </summary>
    private float onetime;
    public int coins;
    public int Princesses;
    public float lasty;
    /// <summary>
    /// Movement input read this frame, stored at the end of Update, including frames spent in a
    /// pipe.
    /// </summary>
    public Vector2 LastInput;
    public GameObject bomb;

    /// <summary>
    /// Records the animation and, only when it differs and a network session is active, sends it to
    /// other peers through RemAni.
    /// </summary>
    public virtual void SetMyAni(Ani a)
    {
        if (a != myAni)
        {
            myAni = a;
            if (Network.isClient || Network.isServer) networkView.RPC("RemAni", RPCMode.Others, (int)a);
        }
    }

    /// <summary>
    /// Hit normal with y negated, recorded when a ducked, grounded player touches a tagged object.
    /// </summary>
    private Vector3 slidemod;


    /// <summary>
    /// Draws the lives, coins, princesses and points HUD: player 1 in the top-left corner, any
    /// other player number on the right half of the screen.
    /// </summary>
    public virtual void OnGUI()
    {
        GUI.skin = guiskin;
        if (PlayerNumber == 1) 
            GUILayout.BeginArea(new Rect(10, 10, 400, 60));
        else
            GUILayout.BeginArea(new Rect((Screen.width/2)+10, 10, 400, 60));
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
			GUILayout.Label(new GUIContent(livesicon));
			GUILayout.Label("x"+Lives);
			GUILayout.Label(new GUIContent(coinicon));
			GUILayout.Label("x"+coins);
            GUILayout.Label(new GUIContent(princessicon));
            GUILayout.Label("x" + Princesses);
		 GUILayout.EndHorizontal();
        // Negative space pulls the points line up toward the icon row.
        GUILayout.Space(-18f);	
		GUILayout.Label(" Points: "+points);
        
        GUILayout.EndVertical();
		GUILayout.EndArea();
        // DEBUG MESSAGES
        GUI.Label(new Rect(Screen.width / 2, (Screen.height - 120), 400, 20), GUI.tooltip);
    }

    public virtual bool Spin() { return spinning; }

    /// <summary>
    /// Network-spawns copcount police objects 50 units right and 10 up from the player, all chasing
    /// this player. Each is faster than its prefab by copspeed, which grows by 0.01 per spawn.
    /// </summary>
    [RPC]
    public virtual void addcop()
    {
        int i = 0;
        for (i = 0; i < copcount; i++) //This way I am not really adding a cop, but making a new one
        {
            Vector3 newpos = transform.position;
            newpos.x += 50;
            newpos.y += 10;

            GameObject newpopo = (GameObject)Network.Instantiate(NekoPoPo, newpos, transform.rotation, 0);
            ((NekoPolice)newpopo.GetComponent(typeof(NekoPolice))).speed += copspeed;
            ((NekoPolice)newpopo.GetComponent(typeof(NekoPolice))).ChasePlayer = gameObject;
            copspeed += 0.01f;
        }
    }

    /// <summary>
    /// Spawns cops while the player stays airborne. After more than 5 s in the air one cop is added
    /// and the timer is set back to 2, so another follows every 3 s: cops at 5 s, 8 s, 11 s, each
    /// 0.01 faster than the last. Landing or entering water resets everything. In NekoJoust the
    /// timer drops to -100, putting off further checks for 105 s.
    /// </summary>
    public virtual void CopUpdate()
    {
        if (grounded || InWater)
        {
            coptimer = 0;
            copspeed = 0;
            copcount = 1;
        }
        else
        {
            coptimer += Time.deltaTime;
            if (coptimer > 5)
            {
                if (Application.loadedLevelName != "NekoJoust")
                {
                    addcop();
                    coptimer = 2;
                }
                else
                    coptimer = -100;
            }
        }
    }

    public virtual bool Chase()
    {
        // && binds tighter than ||, so this reads neko, or fox out of water, or airborne; any
        // airborne player returns true.
        return (PowerUp == Power.neko || PowerUp == Power.fox && !InWater || !grounded);
    }

    /// <summary>
    /// Must be called repeatedly while in water, because each call resets the grace timer that
    /// OutWater counts up.
    /// </summary>
    public virtual void UnderWater()
    {
        InWater = true;
        transform.FindChild("Bubbles").particleEmitter.emit = true;
        watercheckwait = 0f;
    }

    /// <summary>
    /// Called at the end of every Update; leaves water state only after 0.1 s passes with no
    /// UnderWater call, then stops the bubbles.
    /// </summary>
    public virtual void OutWater()
    {
        watercheckwait+=Time.deltaTime;
        if (watercheckwait > 0.1f)
        {
            InWater = false;
            watercheckwait = 0f;
            transform.FindChild("Bubbles").particleEmitter.emit = false;
        }
    }
    /// <summary>
    /// Clears both pipe flags; pipecool becomes 1, but with inapipe false the countdown never runs.
    /// </summary>
    public virtual void NoPipe() { Debug.Log("No Pipe"); inapipe = false; outapipe = false; pipecool = 1;} //End of the Pipe...
    /// <summary>
    /// Starts the exit: with pipecool at 1 and outapipe set, movement and Move resume, and inapipe
    /// clears after 1 s.
    /// </summary>
    public virtual void OutofPipe() { pipecool = 1; outapipe = true;}
    /// <summary>
    /// Enters a pipe with pipecool at -1, which skips all of Update's movement until OutofPipe or
    /// NoPipe.
    /// </summary>
    public virtual void DownPipe() { inapipe = true; outapipe = false; pipecool = -1; }

    /// <summary>
    /// Resends this player's power and color as buffered RPCs to all peers, so peers joining later
    /// also receive them, and resends the name.
    /// </summary>
    [RPC]
    public virtual void HeyImNew(NetworkPlayer player)
    {
        Debug.Log("Hey Listen");
        int p = (int)PowerUp;
        networkView.RPC("SetRemPower",RPCMode.AllBuffered,p);
        Vector3 c = new Vector3();
        // Only r, g and b are packed into a Vector3 for the RPC; alpha is not sent.
        c.x = color.r; c.y = color.g; c.z = color.b;
        networkView.RPC("SetRemColor",RPCMode.AllBuffered,c);
        SetName();
    }

    /// <summary>
    /// Applies a power by number. When networked it informs other peers and sets the duck animation
    /// state. Every call hides the tail and resets gravity to 80 and runSpeed to 16. Small shrinks
    /// both colliders to about 0.7 high; any other value restores the tall sizes. Each matching
    /// branch below then sets PowerUp and swaps the texture set by name.
    /// </summary>
    public virtual void SetPower(int p)
    {
        if (Network.isClient || Network.isServer) 
            { networkView.RPC("SetRemPower", RPCMode.Others, p); SetMyAni(Ani.duck); }
        Tail.SetActiveRecursively(false);
        gravity = 80;
        runSpeed = 16;
        if (p == (int)Power.small)
        {
            this.SetAnimations("small");
            controler.height = 0.7f;
            Vector3 temp = controler.center;
            temp.y = -0.5f;
            controler.center = temp;

            capsule.height = 0.83f;
            temp = capsule.center;
            temp.y = -0.5f;
            capsule.center = temp;


            PowerUp = (Power)p;
        }
        else
        {   
            
            controler.height = 1.7f;
            Vector3 temp = controler.center;
            temp.y = -0.05f;
            controler.center = temp;

            capsule.height = 1.71f;
            temp = capsule.center;
            temp.y = 0;
            capsule.center = temp;
        }
        // Hurt passes 8 to demote any power above big; this branch turns it into big with no
        // points awarded.
        if (p == 8)
        {
            PowerUp = Power.big;
            SetAnimations("big");
        }
        if (p == (int)Power.big)
        {
            // Compares enum values, so a big pickup leaves any power whose value is above big in
            // place; the 50 points are awarded in either case.
            if (PowerUp <= Power.big)
            {
                PowerUp = (Power)p;
                SetAnimations("big");
            }
            Point(50);
        }
        if (p == (int)Power.cowboy)
        {
            PowerUp = Power.cowboy;
            SetAnimations("big");
            cowboyhat.SetActiveRecursively(true);
            cowboyhat.renderer.enabled = true;
        }
        if (p == (int)Power.leaf)
        {
            PowerUp = Power.leaf;
            SetAnimations("leaf");
        }
        if (p == (int)Power.chicken)
        {
            PowerUp = Power.chicken;
            SetAnimations("chicken");

        }
        if (p == (int)Power.zilla)
        {
            PowerUp = Power.zilla;
            SetAnimations("zilla");

        }
        if (p == (int)Power.bomber)
        {
            PowerUp = Power.bomber;
            SetAnimations("bomber");

        }
        if (p == (int)Power.fox) 
        {
            
            PowerUp = Power.fox; 
            SetAnimations("fox");
        }
        if (p == (int)Power.mega) 
        {
            PowerUp = Power.mega; 
            SetAnimations("mega");
            // Mega falls twice as hard, which balances its extra jump lift in Update.
            gravity = 160; 
        }
        if (p == (int)Power.neko) 
        { 
            PowerUp = Power.neko;
            SetAnimations("neko"); 
        }
        if (p == (int)Power.blue)
        {
            PowerUp = Power.blue;
            SetAnimations("bzilla");
            runSpeed = 20;
        }
    }
    /// <summary>
    /// Copies the ten body and shirt textures from the PlayerAniSet on the child of Sprite1 with
    /// the given name. Update reads these fields for idle, walking, jumping and ducking, so every
    /// power's set must exist as such a child.
    /// </summary>
    public virtual void SetAnimations(string aniname)
    {
        Transform sprite = transform.Find("Sprite1").Find(aniname);
        idle = ((PlayerAniSet)sprite.GetComponent(typeof(PlayerAniSet))).idle;
        walk1 = ((PlayerAniSet)sprite.GetComponent(typeof(PlayerAniSet))).walk1;
        walk2 = ((PlayerAniSet)sprite.GetComponent(typeof(PlayerAniSet))).walk2;
        jump = ((PlayerAniSet)sprite.GetComponent(typeof(PlayerAniSet))).jump;
        duck = ((PlayerAniSet)sprite.GetComponent(typeof(PlayerAniSet))).duck;

        sidle = ((PlayerAniSet)sprite.GetComponent(typeof(PlayerAniSet))).sidle;
        swalk1 = ((PlayerAniSet)sprite.GetComponent(typeof(PlayerAniSet))).swalk1;
        swalk2 = ((PlayerAniSet)sprite.GetComponent(typeof(PlayerAniSet))).swalk2;
        sjump = ((PlayerAniSet)sprite.GetComponent(typeof(PlayerAniSet))).sjump;
        sduck = ((PlayerAniSet)sprite.GetComponent(typeof(PlayerAniSet))).sduck;
    } 
    /// <summary>
    /// Binds input names to the player number, so num 2 reads "Horizontal2", "Vertical2", "Jump2"
    /// and "Run2". The local or offline player 1 loads its saved shirt color (default 0, 0.5, 1)
    /// and name. On a server, player 2 loads the second saved color (default 1, 0.5, 0).
    /// </summary>
    public virtual void SetPlayer(int num)
    {
        PlayerNumber = num;
        horz = "Horizontal" + PlayerNumber;
        vert = "Vertical" + PlayerNumber;
        jumpb = "Jump" + PlayerNumber;
        runb = "Run" + PlayerNumber;
        if (networkView.isMine || (!Network.isClient && !Network.isServer))
        {
            if (num == 1)
            {
                Color c = new Color();
                c.r = PlayerPrefs.GetFloat("Rcolor", 0f);
                c.g = PlayerPrefs.GetFloat("Gcolor", 0.5f);
                c.b = PlayerPrefs.GetFloat("Bcolor", 1f);
                c.a = 1;
                SetColor(c);
                SetName();
            }
        }
        if (Network.isServer && num == 2)
        {
            Color c = new Color();
            c.r = PlayerPrefs.GetFloat("Rcolor2", 1f);
            c.g = PlayerPrefs.GetFloat("Gcolor2", 0.5f);
            c.b = PlayerPrefs.GetFloat("Bcolor2", 0f);
            c.a = 1;
            Debug.Log("colorsetwha");
            SetColor(c);
        }
    }
    public virtual void BounceMe() { Bounce = true; }
    /// <summary>
    /// Called by Unity for each contact during controler.Move in Update, so everything set here is
    /// read by the rest of that Update or by the next one.
    /// </summary>
    public virtual void OnControllerColliderHit(ControllerColliderHit hit)
    {
        //Lets try to do a simpler form of moving platforms...
        if (hit.normal.y > 0.1F)
        {            
            if(!hit.gameObject.CompareTag("BadGuy") && !hit.gameObject.CompareTag("Shellx") && !hit.gameObject.CompareTag("Shell") && !hit.gameObject.CompareTag("Player"))
            activePlatform = hit.collider.transform;
        }
        // Untagged objects count only as platforms and trigger none of the reactions below.
        if ((hit.gameObject.tag != "Untagged"))
        {
            // Records the slope direction while sliding ducked on the ground.
            if (ducked && grounded)
            {
                Vector3 temp = hit.normal;
                slidemod = new Vector3(temp.x, -temp.y, 0f);
            }

            // Neko-named objects are judged by height rather than by contact direction: if the
            // player's origin is higher the object is stomped, otherwise the player is hurt.
            if (hit.gameObject.name.StartsWith("Neko"))
            {
                if (hit.transform.position.y < this.transform.position.y)
                    hit.gameObject.SendMessage("HitTop", hit.normal.x, SendMessageOptions.DontRequireReceiver);
                else
                    Hurt();
            }
            else
            {
                // A landing from above: the player is moving down and the surface faces up.
                if (hit.moveDirection.y < -0.1F && hit.normal.y > 0.1F)
                {
                    if (hit.gameObject.tag == "BadGuy")
                        hit.gameObject.SendMessage("Stomp", SendMessageOptions.DontRequireReceiver);
                    // Every tagged object landed on gets HitTop with the horizontal normal, so it
                    // can tell which side the hit came from.
                    hit.gameObject.SendMessage("HitTop", hit.normal.x, SendMessageOptions.DontRequireReceiver); //Spin matters...
                    if (hit.gameObject.tag == "bounce")
                    {
                        Bounce = true;
                        MegaBounce = true;
                    }
                    // Stomping an enemy or shell bounces the player and scores with the combo
                    // multiplier.
                    if (hit.gameObject.tag == "BadGuy" || hit.gameObject.tag == "Shellx" || hit.gameObject.tag=="Shell")
                    {
                        Bounce = true;
                        if (hit.gameObject.tag == "Shellx")
                        {
                            // Toasted shells and pickup-block clones are landed on without a
                            // bounce or points.
                            if (((Shell)hit.gameObject.GetComponent(typeof(Shell))).toast) Bounce = false;
                            if (hit.gameObject.name == "PickupBlock(Clone)") Bounce = false;
                        }
                        if (Bounce)
                        {
                            Point(10 * pointmulti);
                            pointmulti += 1;
                        }
                    }
                }
                else
                {
                    // Side contact with an enemy hurts unless the player is spinning, in which
                    // case it counts as a stomp.
                    if (hit.gameObject.tag == "BadGuy")
                        if (spinning)
                            hit.gameObject.SendMessage("HitTop", hit.normal.x, SendMessageOptions.DontRequireReceiver);
                        else
                            Hurt();
                    if (hit.gameObject.tag == "Shell")
                    {   
                        // Shells flagged Release are passed through; others hurt on side contact
                        // unless spinning.
                        if (!((Shell)hit.gameObject.GetComponent(typeof(Shell))).Release)
                        {
                            Debug.Log("HitShell");
                            if (spinning)
                                hit.gameObject.SendMessage("HitTop", hit.normal.x, SendMessageOptions.DontRequireReceiver);
                            else
                                Hurt();
                        }
                    }
                    else if (hit.gameObject.tag == "Shellx")
                    {
                        Debug.Log("About to Pickup Shell");
                        // Pick-up needs run held, no object already carried, and the shell not
                        // released. It spawns the shell's Held prefab 1 unit toward the facing
                        // side and 0.1 up, parents it to the player, toasts the original and tells
                        // other peers to show the held object by name.
                        if (cInput.GetButton(runb) && !HasShell && !((Shell)hit.gameObject.GetComponent(typeof(Shell))).Release)
                        {
                            Debug.Log("ShellPickup");
                            Vector3 shpos = new Vector3();
                            shpos.x = 1f;
                            if (transform.localScale.x < 0) shpos.x = -shpos.x; //Flip to the side the player is facing
                            shpos.y = 0.1f; //Little higher up so dont get hit on the way

                            hit.gameObject.SendMessage("ToastMe");
                            Shell shell = (Shell)hit.gameObject.GetComponent(typeof(Shell));
                            this.HeldShell = shell.Held;

                            this.hShell = (GameObject)Instantiate(this.HeldShell, transform.position + shpos, transform.rotation);
                            hShell.gameObject.transform.parent = this.transform;
                            networkView.RPC("HoldShell", RPCMode.OthersBuffered, hShell.name);

                            HasShell = true;
                            
                        }
                        else
                        {
                            // Touching a resting shell from the side without meeting the pick-up
                            // conditions kicks it via HitTop.
                            Debug.Log("Shell Kick");
                            hit.gameObject.SendMessage("HitTop", hit.normal.x, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
            // A ceiling contact while rising, against a Breakable, handles one brick per rise:
            // powered players smash it for 2 points, small players only tap it.
            if (movedirection.y > 0.1F) //Rising..
                if (hit.normal.y < -0.5F)
                    if (hit.gameObject.tag == "Breakable")
                        if (!onebrickhit)
                        {
                            onebrickhit = true;
                            if (PowerUp != Power.small)
                            {
                                hit.gameObject.SendMessage("BrickSmash"); Point(2);
                            }
                            else
                                hit.gameObject.SendMessage("BrickTap");
                        }
        }
    }

    /// <summary>
    /// Lives come from PlayerPrefs, default 5, and are refilled to 5 when the stored value is 0 or
    /// less, or below 5 on the start menu. The components must be fetched before SetPlayer and
    /// SetPower, since those change the colliders and may send RPCs. A "Respawn"-tagged object must
    /// exist in the scene.
    /// </summary>
    public virtual void Awake()
    {
        Lives = PlayerPrefs.GetInt("lives", 5);
        if (Lives <= 0)
            Lives = 5;
        if (Application.loadedLevelName == "StartMenu" && Lives < 5)
        {
            Lives = 5;
            if (PlayerNumber == 1) //Only want player 1 to be the gameowner in 2-player... we can't have 2 lives collectors
            {
                PlayerPrefs.SetInt("lives", Lives);
                PlayerPrefs.Save();
            }
            
        }
        Princesses = PlayerPrefs.GetInt("princess", 0);
        Tail.SetActiveRecursively(false);

        controler = (CharacterController)GetComponent(typeof(CharacterController));
        capsule = (CapsuleCollider)GetComponent(typeof(CapsuleCollider));
        SetPlayer(PlayerNumber);
        // Small non-zero starting x velocity, read by the first Update's speed-effect check before
        // input rebuilds it.
        movedirection.x = 0.1f;
        SetPower((int)PowerUp);
        Respawn = GameObject.FindGameObjectWithTag("Respawn").transform;
    }

    /// <summary>
    /// Loads the saved player name (default "Player") and sends it to other peers.
    /// </summary>
    public virtual void SetName()
    {
        pname = PlayerPrefs.GetString("playername", "Player");
        networkView.RPC("SetRemName", RPCMode.Others, pname);
    }

    /// <summary>
    /// Paints the shirt and stores the color. The local player 1, or player 2 on a server, also
    /// saves it to its own PlayerPrefs keys, except in the CTF level. When networked, rgb goes to
    /// other peers.
    /// </summary>
    public virtual void SetColor(Color c)
    {
        Debug.Log("Set Shurt Colur");
        Shirt.renderer.material.color = c;
        color = c;
        if ((PlayerNumber == 1) && networkView.isMine)
            if (Application.loadedLevelName != "CTF")
            {
                PlayerPrefs.SetFloat("Rcolor", c.r);
                PlayerPrefs.SetFloat("Gcolor", c.g);
                PlayerPrefs.SetFloat("Bcolor", c.b);
                PlayerPrefs.Save();
            }
        if (PlayerNumber==2 && Network.isServer)
            if (Application.loadedLevelName != "CTF")
            {
                PlayerPrefs.SetFloat("Rcolor2", c.r);
                PlayerPrefs.SetFloat("Gcolor2", c.g);
                PlayerPrefs.SetFloat("Bcolor2", c.b);
                PlayerPrefs.Save();
                Debug.Log("Set " + c);
            }
        if (Network.isClient || Network.isServer)
        {
            // Color converts to Vector4 and then to Vector3, dropping alpha, since only rgb is
            // sent.
            Vector3 rgb = (Vector4)c;
            networkView.RPC("SetRemColor", RPCMode.Others, rgb);
        }
    }

    /// <summary>
    /// Joins a team: the respawn point becomes the "CTFB" or "CTFR" tagged object and the player is
    /// moved there at once. isteam also stops falls from costing lives.
    /// </summary>
    public virtual void SetTeam(bool ib)
    {
        isblue = ib;
        isteam = true;
        if (isblue) 
            Respawn = GameObject.FindGameObjectWithTag("CTFB").transform;
        else
            Respawn = GameObject.FindGameObjectWithTag("CTFR").transform;
        transform.position = Respawn.position;
    }

    /// <summary>
    /// After a scene change it finds the new respawn point and moves there, refills lives on the
    /// start menu, reports lives to the "NetCom" object and clears any pipe state left from the
    /// previous level.
    /// </summary>
    public virtual void OnLevelWasLoaded(int lvl)
    {
        Debug.Log("Got CC Level Was Loaded: " + Application.loadedLevelName+Time.realtimeSinceStartup);
        Respawn = GameObject.FindGameObjectWithTag("Respawn").transform;
        transform.position = Respawn.position;
        if (Application.loadedLevelName == "StartMenu" && Lives < 5)
        {
            Lives = 5;
            if (PlayerNumber == 1) //Only want player 1 to be the gameowner in 2-player... we can't have 2 lives collectors
            {
                PlayerPrefs.SetInt("lives", Lives);
                PlayerPrefs.Save();
            }
        }
        GameObject netcom = GameObject.FindWithTag("NetCom");
        netcom.SendMessage("OkHowAbout", Lives);
        NoPipe(); //Leaving pipes
    }

    /// <summary>
    /// Point(0) adds nothing; it only runs the scoring path once at startup. The lives count is
    /// reported to the "NetCom"-tagged object, which must exist.
    /// </summary>
    public virtual void Start()
    {
        Point(0); //We want to display points on startup..
        GameObject netcom = GameObject.FindWithTag("NetCom");
        netcom.SendMessage("OkHowAbout", Lives);
    }
    /// <summary>
    /// Runs one frame of player control. The order matters: the collision flags from the last Move
    /// are read first, then ducking, shooting, horizontal speed, jump lift, gravity, glide,
    /// platform carry and inertia build up movedirection before this frame's Move. Respawn and
    /// facing come after the move, and platform-relative points are saved last for the next frame.
    /// </summary>
    public virtual void Update()
    {
        float v = 0.0F;
        float h = 0.0F;
        if (phone)
        {
            h = VJoy.position.x;
            v = VJoy.position.y;
        }
        else
        {
            h = cInput.GetAxis(horz);
            v = cInput.GetAxis(vert);
        }
        // Allows another brick hit 0.5 s after the last one, even in mid-air.
        if (onebrickhit)
        {
            BrickTime += Time.deltaTime;
            if (BrickTime > 0.5f)
            {
                onebrickhit = false;
                BrickTime = 0;
            }
        }


        // Here movedirection.x still holds last frame's inertia. The int cast truncates, so V
        // stays 0 below 18: an inertia of 20 gives velocity 10, V = 2 and an emission of 10, while
        // V = 0 sets emission to -10.
        int velocity = (int)(movedirection.x * 0.5f);
        if (velocity > 8)
            V = velocity - 8;
        else if (velocity < -8)
            V = -velocity - 8;
        else
            V = 0;
        this.woosh.minEmission = (V - 1) * 10;
        this.woosh.maxEmission = (V - 1) * 10;

        // Pipe exit countdown, running only after OutofPipe or NoPipe has set pipecool to 1.
        if (inapipe && pipecool >=0)
        {            
            pipecool -= Time.deltaTime;
            if (pipecool < 0)
                inapipe = false;
        }

        // Blinks both sprites by toggling their renderers each frame for 2 s, then shows them
        // steadily.
        if (invinceable)
        {
            invtime += Time.deltaTime;
            if (invtime > 2)
            {
                invinceable = false;
                invtime = 0;
            }
            Shirt.renderer.enabled = !Shirt.renderer.enabled;
            Sprite1.renderer.enabled = !Sprite1.renderer.enabled;
        }
        else
        {
            Sprite1.renderer.enabled = true;
            Shirt.renderer.enabled = true;
        }
        
        // Neko and fox swipe their tail on a run press: the tail is shown, facing is flipped and
        // the fly sound plays, then after 0.1 s the tail hides and facing flips back. Any other
        // power keeps the tail hidden.
        if ((PowerUp == Power.neko || PowerUp == Power.fox))
        {
            if (tailwait>0)
            {
                tailwait -= Time.deltaTime;
                if (tailwait <= 0)
                {
                    Tail.SetActiveRecursively(false);
                    Vector3 scale = transform.localScale;
                    scale.x = -scale.x;
                    transform.localScale = scale;
                }
            }
            if (cInput.GetButtonDown(runb) && !(tailwait > 0) )
            {
                Tail.SetActiveRecursively(true);
                Vector3 scale = transform.localScale;
                scale.x = -scale.x;
                transform.localScale = scale;
                AudioSource.PlayClipAtPoint(flysound, transform.position);

                tailwait = 0.1f;

            }
        }
        else
            Tail.SetActiveRecursively(false);

        // While held in a pipe (pipecool negative) nothing below runs, including Move, so the
        // player stays in place.
        if (inapipe && pipecool<0)
        {
        }
        else
        {
            // Keeps the player's own capsule and controller from colliding with each other.
            Physics.IgnoreCollision(controler, capsule);
            // Flags come from the previous frame's Move.
            grounded = (flags & CollisionFlags.CollidedBelow) != 0;
            hithead = (flags & CollisionFlags.CollidedAbove) != 0;

            if (grounded)
            {
                wasgrounded = true;
                groundcount = 0;
            }
            else
            {
                groundcount += Time.deltaTime;
                if (groundcount >= 0.1f)
                    wasgrounded = false;
            }

            CopUpdate();


            // Landing resets the stomp combo and vertical speed, unless a bounce is waiting to
            // launch the player again.
            if (grounded && !Bounce)
            {
                pointmulti = 1; //rest combo
                movedirection.y = 0f;
            }

            // Remembers the last direction pressed as +1 or -1; projectiles and the stand-up push
            // use it, and ducking freezes it.
            if (!ducked && (h != 0.0F))
            {
                if (h > 0.0F)
                    duckmove = 1;
                else
                    duckmove = -1;
            }
            // Standing up runs only once, on the first frame down is released (or while dead).
            // Powered players cast two 1-unit rays upward from 0.35 either side of centre,
            // starting 0.5 below it. If either hits, they stay ducked and inertia is set to
            // runSpeed opposite the last direction, which with runSpeed 16 and duckmove 1 gives
            // -16. Otherwise both colliders return to full height. The colliders are switched to
            // triggers during the check and back afterwards.
            if (v >= 0 || Dead)
            {
                if (ducked)
                { //Standing up again, if there is room above us
                    Vector3 hatpos = cowboyhat.transform.localPosition;
                    hatpos.y = 2.75f;
                    cowboyhat.transform.localPosition = hatpos;
                    if (PowerUp != Power.small)
                    {
                        Vector3 rightray = transform.position;
                        rightray.x += 0.35f;
                        rightray.y -= 0.5f;
                        Vector3 leftray = transform.position;
                        leftray.x -= 0.35f;
                        leftray.y -= 0.5f;
                        capsule.isTrigger = true;
                        controler.collider.isTrigger = true;
                        Debug.DrawRay(rightray, Vector3.up, Color.red, 1);
                        Debug.DrawRay(leftray, Vector3.up, Color.red, 1);
                        if (Physics.Raycast(rightray, Vector3.up, 1) || Physics.Raycast(leftray, Vector3.up, 1))
                            inertia = -duckmove * runSpeed;
                        else
                        {
                            controler.height = 1.7f;
                            Vector3 temp = controler.center;
                            temp.y = -0.05f;
                            controler.center = temp;

                            capsule.height = 1.71f;
                            temp = capsule.center;
                            temp.y = 0;
                            capsule.center = temp;

                            Sprite1.renderer.material.SetTexture("_MainTex", idle);
                            Shirt.renderer.material.SetTexture("_MainTex", sidle);
                            ducked = false;
                        }
                    }
                    else
                    {
                        Sprite1.renderer.material.SetTexture("_MainTex", idle);
                        Shirt.renderer.material.SetTexture("_MainTex", sidle);
                        ducked = false;
                    }
                    capsule.isTrigger = false;
                    controler.collider.isTrigger = false;
                }
            }
            else
            { //Ducked, because we are pressing down. Having these checks once is better performace than doing it all the time...
                // Ducking resizes colliders, swaps textures and lowers the hat only on entry, so
                // holding down repeats none of it. Small players keep their already short
                // colliders.
                if (!ducked)
                {
                    if (PowerUp != Power.small)
                    {
                        controler.height = 0.7f;
                        Vector3 temp = controler.center;
                        temp.y = -.52f;
                        controler.center = temp;

                        capsule.height = 0.69f;
                        temp = capsule.center;
                        temp.y = -.52f;
                        capsule.center = temp;
                    }
                    Sprite1.renderer.material.SetTexture("_MainTex", duck);
                    Shirt.renderer.material.SetTexture("_MainTex", sduck);
                    SetMyAni(Ani.duck);
                    Vector3 hatpos = cowboyhat.transform.localPosition;
                    hatpos.y = 1.25f;
                    cowboyhat.transform.localPosition = hatpos;
                }
                ducked = true;
            }

            //Shooting and throwing
            lastfireball += Time.deltaTime;
            // A run press after a 0.3 s cooldown fires according to power. Zilla and fox fireballs
            // spawn 0.5 units to one side, mirrored when facing left, and get their direction both
            // locally and by RPC. Bomber and chicken instead start carrying a bomb or egg. Cowboy
            // bullets and mega shots need the player standing and fly toward -duckmove. Fox also
            // swipes its tail on the same press.
            if (cInput.GetButtonDown(runb) && lastfireball > 0.3f)
            {
                Vector3 firepos = new Vector3();
                if (PowerUp == Power.zilla || PowerUp == Power.fox)
                {
                    lastfireball = 0;
                    firepos.x = -0.5f;
                    if (transform.localScale.x < 0) firepos.x = -firepos.x;
                    firepos.y = 0.1f;
                    GameObject fireball = (GameObject)Network.Instantiate(FireBall, transform.position + firepos, transform.rotation, 0);
                    Physics.IgnoreCollision(controler, (CharacterController)fireball.GetComponent(typeof(CharacterController)));
                    Physics.IgnoreCollision(capsule, (CharacterController)fireball.GetComponent(typeof(CharacterController)));
                    fireball.SendMessage("GoThisWay", duckmove);
                    fireball.networkView.RPC("GoThisWay", RPCMode.All, duckmove);
                }
                if (PowerUp == Power.bomber)
                {
                    HoldBomb();
                    lastfireball = -2;
                }
                if (PowerUp == Power.chicken)
                {
                    HoldEgg();
                    lastfireball = 0;
                }
                if (PowerUp == Power.cowboy && !ducked)
                {
                    lastfireball = -0.5f;
                    firepos.x = 0.2f;
                    if (transform.localScale.x < 0) firepos.x = -firepos.x;
                    firepos.y = -0.1f;
                    GameObject bullet = (GameObject)Network.Instantiate(Bullet, transform.position + firepos, transform.rotation, 0);
                    bullet.networkView.RPC("GoThisWay", RPCMode.All, -duckmove);
                }
                if (PowerUp == Power.mega && !ducked)
                {
                    lastfireball = -0.1f;
                    firepos.x = 0.2f;
                    if (transform.localScale.x < 0) firepos.x = -firepos.x;
                    firepos.y = -0.1f;
                    GameObject pewpew = (GameObject)Network.Instantiate(PewPew, transform.position + firepos, transform.rotation, 0);
                    Physics.IgnoreCollision(controler, (CharacterController)pewpew.GetComponent(typeof(CharacterController)));
                    Physics.IgnoreCollision(capsule, (CharacterController)pewpew.GetComponent(typeof(CharacterController)));
                    pewpew.networkView.RPC("GoThisWay", RPCMode.All, -duckmove);
                }
            }
            // Carrying needs run held; releasing it drops and launches the carried object.
            if (!cInput.GetButton(runb))
                DropShell();

            // The horizontal vector is rebuilt below, so vertical speed is saved here and restored
            // after.
            float fally = movedirection.y;
            //Moving Up
            if (!ducked)
            {


                // Ground speed and animation are set only while grounded, so a jump keeps the
                // speed it started with.
                if (grounded)
                {
                    thisjump = Jump;

                    // Holding run while moving adds normalSpeed per second up to runSpeed: with 6
                    // and 16, top speed comes after about 1.67 s. It also lengthens this jump by
                    // JumpBoost and quickens the walk cycle from 0.15 s to 0.1 s per frame.
                    if (cInput.GetButton(runb) && !InWater)
                    {
                        aspeed = 0.1f;
                        if (h > 0 || h < 0)
                        {
                            speed += normalSpeed * Time.deltaTime;
                            if (speed > runSpeed)
                            {
                                speed = runSpeed;
                            }
                            thisjump = JumpBoost + Jump;
                        }
                        else
                        {
                            speed = normalSpeed;
                        }
                    }
                    else
                    {
                        aspeed = 0.15f;
                        speed = normalSpeed;
                    }
                    // Blue adds 50 × deltaTime on top each frame, about 0.83 at 60 fps, so its
                    // speed sits just above the usual cap.
                    if (PowerUp == Power.blue)
                        speed += 50f * Time.deltaTime;

                    if (h > 0 || h < 0)//walking
                    {

                        // Walk frames alternate: walk2 after aspeed seconds, then walk1 after
                        // twice that, when the counter resets.
                        wcount += Time.deltaTime;
                        if (wcount >= aspeed * 2)
                        {
                            Sprite1.renderer.material.SetTexture("_MainTex", walk1);
                            Shirt.renderer.material.SetTexture("_MainTex", swalk1);
                            wcount = 0;
                        }
                        else if (wcount >= aspeed)
                        {
                            Sprite1.renderer.material.SetTexture("_MainTex", walk2);
                            Shirt.renderer.material.SetTexture("_MainTex", swalk2);
                        }
                        SetMyAni(Ani.walk);
                    }
                    else
                    {
                        Sprite1.renderer.material.SetTexture("_MainTex", idle);
                        Shirt.renderer.material.SetTexture("_MainTex", sidle);
                        SetMyAni(Ani.idle);
                    }
                }
                else //In jumping mode
                {
                    Sprite1.renderer.material.SetTexture("_MainTex", jump);
                    Shirt.renderer.material.SetTexture("_MainTex", sjump);
                    SetMyAni(Ani.jump);
                }

                // Horizontal velocity is input times speed, for example h = 1 at speed 6 gives 6.
                movedirection = new Vector3(h, 0, 0);

                movedirection *= speed;

                movedirection.y = fally;
                // Touching a wall clears built-up inertia so the player doesn't keep pushing into
                // it.
                hitsides = (flags & CollisionFlags.CollidedSides) != 0;


                //Added this to make it more smooth... 
                if (hitsides)
                    inertia = 0;

            }
            else
            {
                // Ducked players give no input-driven velocity; only inertia slides them.
                movedirection.x = 0;
            }
            // Hitting the ceiling ends the jump lift and starts a downward speed of 2.
            if (hithead)
            {
                if (!bonked)
                {
                    bonked = true;
                    AudioSource.PlayClipAtPoint(bonksound, transform.position);
                }
                jumphght = 100;
                movedirection.y = -2;
            }
            else
            {
                bonked = false;
            }

            // Precedence reads (jump pressed and not ducked) or Bounce. This block only plays the
            // sound, clears a fireball platform, and in water sets Bounce so the launch below
            // happens without ground contact. The upward speed itself is set in the next jump
            // block.
            if (cInput.GetButtonDown(jumpb) && !ducked || Bounce) //you're on the ground when you jump
                if (wasgrounded || grounded || Bounce || InWater)
                    if (!Dead)
                    {
                        if ((activePlatform != null) && (activePlatform.tag == "FireBall"))
                            activePlatform = null; // Fireballs will bounce you off

                        if (InWater)
                        {
                            Bounce = true;
                            AudioSource.PlayClipAtPoint(watersound, transform.position);
                            
                        }
                        else
                            AudioSource.PlayClipAtPoint(jumpsound, transform.position);
                    }

            //aNIMATIONS!
            if (spinning)
            {
                if (grounded || InWater)
                    spinning = false;
                else
                {
                    Sprite1.renderer.material.SetTexture("_MainTex", bzillaspin);
                    Shirt.gameObject.active= false;
                    Sprite1.Rotate(new Vector3(0, 0, 90));
                }
            }
            else
            {
                Vector3 spinangles = Sprite1.localEulerAngles;
                spinangles.z = 0;
                Sprite1.localEulerAngles = spinangles;
                Shirt.gameObject.active = true;
            }

            // Precedence again reads (jump held and not ducked) or Bounce. The first frame with
            // ground contact, coyote time or a bounce sets jumpSpeed and resets jumphght. Later
            // frames hold y at jumpSpeed until jumphght passes thisjump, so with thisjump at 0.3
            // the climb lasts 0.3 s before gravity takes over.
            if (cInput.GetButton(jumpb) && !ducked|| Bounce)
            {


                if (canjump || Bounce)
                    if (grounded || Bounce || wasgrounded)
                    {
                        wasgrounded = false;
                        movedirection.y = jumpSpeed;
                        // A mega bounce with jump held adds 20 upward and four times the base lift
                        // time.
                        if (MegaBounce && cInput.GetButton(jumpb)) //Big power if coming out of Mega Bounce
                        {
                            movedirection.y += 20;
                            thisjump = Jump * 4;
                            MegaBounce = false;
                        }
                        else if (Bounce && cInput.GetButton(jumpb)) //Rebound power
                        {
                            thisjump = Jump + JumpBoost;
                        }
                        jumphght = 0;
                        Bounce = false;
                        canjump = true;
                    }
                    else if (jumphght < thisjump)
                    {
                        // Blue starts spinning during the lift; mega gets 1.5 times jumpSpeed.
                        if (PowerUp == Power.blue && !InWater)
                            spinning = true;
                        jumphght += Time.deltaTime;

                        movedirection.y = jumpSpeed;
                        if (PowerUp == Power.mega)
                            movedirection.y += jumpSpeed * .5f; //Megazilla jumps higher
                        canjump = true;
                    }
                    else
                        canjump = false;
            }
            else
            {
                // Releasing jump ends the lift for good. Landing with jump released allows the
                // next jump and clears the brick limit.
                jumphght = 100;
                if (grounded)
                {
                    canjump = true;
                    onebrickhit = false;
                }
            }
            if (InWater) //Moving Down
                movedirection.y -= gravity/2 * Time.deltaTime;
            else
                movedirection.y -= gravity * Time.deltaTime;
            // Fall speed is capped at 10 in water and 30 otherwise; a dead player falls without a
            // cap until the y < -100 respawn.
            if (InWater && movedirection.y < -10f)
                movedirection.y = -10f;

            if (!Dead && movedirection.y < -30f)
                movedirection.y = -30f; //Finite fall rate

            if (PowerUp == Power.fox || PowerUp==Power.neko) {
                // A jump press in the air starts 0.5 s of glide. It can be restarted once 0.3 s of
                // it has passed, when hangtime has dropped to 0.2 or less.
                if (cInput.GetButtonDown(jumpb) && !grounded && !(hangtime > 0.2f) && !Dead)
                {
                    hangtime = 0.5f;
            
                    AudioSource.PlayClipAtPoint(flysound, transform.position);
                }
                
                if (hangtime > 0 && !Dead) {
                    hangtime -= Time.deltaTime;
                    // Lift cancels gravity when V is 0. Each V step adds a tenth, so V = 2 gives a
                    // net rise of 0.2 × gravity per second. Climbing is capped at 10 while jumping
                    // is false.
                    float lift = V / 10.0f + 1;
                    movedirection.y += gravity * lift* Time.deltaTime;
                    if (!jumping && movedirection.y > 10.0f)
                        movedirection.y = 10.0f;
                }
            }
            // Moving platform support

            Vector3 moveDistance = Vector3.zero;

            // activePlatform was found during the previous frame's Move and its contact point
            // saved at the end of that frame. The player is moved by however far that point has
            // since travelled, and turned by the platform's rotation change with any tilt of the
            // player's up axis removed.
            if (activePlatform != null)
            {
                Vector3 newGlobalPlatformPoint = activePlatform.TransformPoint(activeLocalPlatformPoint);
                moveDistance = (newGlobalPlatformPoint - activeGlobalPlatformPoint);
                if (moveDistance != Vector3.zero)
                    this.transform.position = this.transform.position + moveDistance;

                lastPlatformVelocity = (newGlobalPlatformPoint - activeGlobalPlatformPoint);

                // Support moving platform rotation as well:
                Quaternion newGlobalPlatformRotation = activePlatform.rotation
                    * activeLocalPlatformRotation;
                Quaternion rotationDiff = newGlobalPlatformRotation
                    * Quaternion.Inverse(activeGlobalPlatformRotation);

                // Prevent rotation of the local up vector
                rotationDiff = Quaternion.FromToRotation(rotationDiff * transform.up, transform.up)
                    * rotationDiff;

                transform.rotation = rotationDiff * transform.rotation;

            }
            // Cleared so that the Move below can set it again only while the player is still
            // standing on the platform.
            activePlatform = null; // the move below finds it again while standing on it


            // Moving 


            onetime += Time.deltaTime;
            // About every 0.06 s, inertia gains 0.8 of the input velocity and is then damped by
            // 0.7 (0.9 ducked). With steady x = 6, inertia settles near 11.2 (solving i = 0.7 × (i
            // + 4.8)), and the x passed to Move is (6 + 11.2) × 0.3 ≈ 5.16 per second.
            if (onetime > 0.06f)
            {
                inertia += movedirection.x * 0.8f;
                if (ducked)
                    inertia *= 0.9f;
                else
                    inertia *= 0.7f;
                onetime = 0;
            }

            //Now we add inertia to the controler, first, make sure we aren't in a pipe...
            if (!inapipe || outapipe)
            {
                movedirection.x += inertia;

                movedirection.x *= 0.3f;
                flags = controler.Move(movedirection * Time.deltaTime);
                // After the move x holds inertia, which the next frame's speed-effect check reads
                // before input rebuilds it.
                movedirection.x = inertia;
            }

            // Keeps the player on a fixed depth: z = 2 while alive, -5 while dead.
            if (!Dead)
            {
                Vector3 pos = transform.position;
                pos.z = 2;
                transform.position = pos;
            }
            else
            {
                Vector3 pos = transform.position;
                pos.z = -5;
                transform.position = pos;
            }

            // Falling below y = -100 respawns the player: the carried object is dropped, the hat
            // is hidden on every peer, the player is moved to Respawn and set upright, the power
            // resets (neko in NekoJoust, small elsewhere) and 2 s of invincibility begin. Outside
            // the start menu and test level a life is lost, except for team players, and the count
            // is reported to NetCom.
            if (transform.position.y < -100) //Need a way to do this in another time, so he can fall a little bit...
            {
                Debug.Log("REspaaaaaaaawn");
                DropShell();
                this.cowboyhat.renderer.enabled = false;
                networkView.RPC("NoHat", RPCMode.OthersBuffered);

                transform.position = Respawn.position;
                Vector3 scale = transform.localScale;
                scale.y = 1;
                transform.localScale = scale;

                Dead = false;
                if (Application.loadedLevelName == "NekoJoust")
                    SetPower((int)Power.neko);
                else
                    SetPower((int)Power.small); //Back to small
                invinceable = true;
                if (!(Application.loadedLevelName == "StartMenu" || Application.loadedLevelName=="Blank Testing"))
                {
                    if (!isteam)
                    { //Teams have infinite lives
                        Lives--;
                        if (PlayerNumber == 1) //Only want player 1 to be the gameowner in 2-player... we can't have 2 lives collectors
                        {
                            PlayerPrefs.SetInt("lives", Lives);
                            PlayerPrefs.Save();
                        }
                    }
                    GameObject netcom = GameObject.FindWithTag("NetCom");
                    netcom.SendMessage("OkHowAbout", Lives);
                }    
            
            }

		// Facing follows the sign of the input; with no input the last facing stays.
		if (h > 0)
            {
                Vector3 facing = this.transform.localScale;
                facing.x = 1;
                this.transform.localScale = facing;
            }
            else if (h < 0)
            {
                Vector3 facing = this.transform.localScale;
                facing.x = -1;
                this.transform.localScale = facing;
            }


            //Pseudo Moving Platforms
            if (activePlatform != null)
            {
                activeGlobalPlatformPoint = this.transform.position;
                activeLocalPlatformPoint = activePlatform.InverseTransformPoint(this.transform.position);
                activeGlobalPlatformRotation = this.transform.rotation;
                activeLocalPlatformRotation = Quaternion.Inverse(activePlatform.rotation) * this.transform.rotation;
            }
        }
        LastInput.x = h;
        LastInput.y = v;
        // Runs even while in a pipe, so leaving water is still detected.
        OutWater();

    }
    /// <summary>
    /// Turns the player upside down and sets them to z = -5. Bounce gives a death hop on the next
    /// Update, and Dead lifts the fall cap so the player drops to the y &lt; -100 respawn.
    /// </summary>
    public virtual void PlayerDie() {
        Vector3 scale = this.transform.localScale;
        scale.y = -1;
        this.transform.localScale = scale;
        Vector3 pos = this.transform.position;
        pos.z = -5;
        this.transform.position = pos;
        Bounce = true;
        Dead = true;

        DropShell();

    }
    /// <summary>
    /// Ignored during invincibility. Otherwise the hat is lost and the sound plays. Small players
    /// and anyone in NekoJoust die; big drops to small; any other power drops to big through
    /// SetPower(8). Each demotion grants 2 s of invincibility.
    /// </summary>
    public virtual void Hurt()
    {
        if (!invinceable) //If You Took hurt in rapid succesion it would just kill thee.
        {
            DropShell();
            this.cowboyhat.renderer.enabled = false;
            networkView.RPC("NoHat", RPCMode.OthersBuffered);

            AudioSource.PlayClipAtPoint(hurtsound, transform.position);
            if (Application.loadedLevelName == "NekoJoust")
                PlayerDie();
            else if (PowerUp == Power.small)
                PlayerDie();
            else if (PowerUp == Power.big) { SetPower((int)Power.small); invinceable = true; }
            else
            {
                SetPower(8); invinceable = true;
            }
        }
    }
    /// <summary>
    /// Adds to the score with no cap or multiplier; callers apply any combo themselves.
    /// </summary>
    public virtual void Point(int amt) { 
        points += amt;
    }

    /// <summary>
    /// Every 100 coins becomes a life and the rest are kept: 99 + 3 gives 2 coins and one more
    /// life. Only one life is granted per call, so one call adding 250 leaves 150. Nothing is
    /// counted in the test level.
    /// </summary>
    public virtual void Coin(int am) {
        
        if (Application.loadedLevelName != "Blank Testing")
        {
            coins += am;
            if (coins >= 100)
            {
                coins -= 100;
                Lives += 1;
                if (PlayerNumber == 1) //Only want player 1 to be the gameowner in 2-player... we can't have 2 lives collectors
                {
                    PlayerPrefs.SetInt("lives", Lives);
                    PlayerPrefs.Save();
                }
            }
        }
    }

    /// <summary>
    /// Princess count is saved right away, shared by all players through a single PlayerPrefs key.
    /// </summary>
    public virtual void Princess()
    {
        Princesses += 1;
        PlayerPrefs.SetInt("princess", Princesses);
        PlayerPrefs.Save();
    }
    public virtual void setPrincess(int i)
    {
        Princesses = i;
        PlayerPrefs.SetInt("princess", Princesses);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Sets score, coins and power directly without SetPower, so collider sizes and textures are
    /// left as they were.
    /// </summary>
    public virtual void SetStuff(int Pow, int C, int Po)
    {
        points = Po;
        coins = C;
        Debug.Log("Pow: "+Pow);
        PowerUp = (Power)Pow;
    }

    /// <summary>
    /// Spawns the bomb as a carried object 1 unit toward the facing side; it is launched by
    /// DropShell when run is released.
    /// </summary>
    public virtual void HoldBomb()
    {
        Debug.Log("BombPickup");
        {
            Vector3 shpos = new Vector3();
            shpos.x = 1f;
            if (transform.localScale.x < 0) shpos.x = -shpos.x; //Flip to the side the player is facing
            shpos.y = 0.1f; //Little higher up so dont get hit on the way

            this.HeldShell = this.bomb;

            this.hShell = (GameObject)Instantiate(this.HeldShell, transform.position + shpos, transform.rotation);
            hShell.gameObject.transform.parent = this.transform;
            networkView.RPC("HoldShell", RPCMode.OthersBuffered, hShell.name);

            HasShell = true;

        }
    }

    //holding the egg code
    public virtual void HoldEgg()
    {
        // Same as carrying a bomb, but with the Egg prefab.
        Debug.Log("Egg!");
        {
            Vector3 shpos = new Vector3();
            shpos.x = 1f;
            if (transform.localScale.x < 0) shpos.x = -shpos.x; //Flip to the side the player is facing
            shpos.y = 0.1f; //Little higher up so dont get hit on the way

            this.HeldShell = this.Egg;

            this.hShell = (GameObject)Instantiate(this.HeldShell, transform.position + shpos, transform.rotation);
            hShell.gameObject.transform.parent = this.transform;
            networkView.RPC("HoldShell", RPCMode.OthersBuffered, hShell.name);

            HasShell = true;

        }
    }

    /// <summary>
    /// Lets go of the carried object like DropShell but does not spawn a launched replacement.
    /// </summary>
    public virtual void UnHold()
    {
        if (hShell == null) HasShell = false;
        if (HasShell && !Dead)
        {
            HeldShell hs = (HeldShell)hShell.GetComponent("HeldShell");
            if (hs != null) LaunchShell = hs.Shell; //defaults to shell
            
            hShell.transform.parent = null;
            hShell.SendMessage("ToastMe");
            networkView.RPC("NukeShell", RPCMode.Others);
            
            HasShell = false;
        }
    }

    /// <summary>
    /// Releases the carried object: detaches and toasts the local instance, tells other peers to
    /// remove theirs, then network-spawns LaunchShell 1 unit toward the facing side and 0.25 up. A
    /// pickup block or flag is placed 1 unit straight above instead. The new object is given a
    /// direction of -shpos.x (0 for a block or flag) and marked Released on all peers.
    /// </summary>
    public virtual void DropShell()
    {
        if (hShell == null) HasShell = false;
        if (HasShell && !Dead)
        {
            HeldShell hs = (HeldShell)hShell.GetComponent("HeldShell");
            if (hs != null) LaunchShell = hs.Shell; //defaults to shell
            hShell.transform.parent = null;
            hShell.SendMessage("ToastMe");
            networkView.RPC("NukeShell", RPCMode.Others);
            
            HasShell = false;
            Vector3 shpos = new Vector3();
            shpos.x = 1f;
            if (transform.localScale.x < 0) { shpos.x = -shpos.x; } //Flip to the side the player is facing
            shpos.y = 0.25f; //Little higher up so dont get hit on the way
            if (LaunchShell.name == "PickupBlock" || hShell.name.EndsWith("Flag")){
                shpos.x = 0;
                shpos.y = 1f;
            }
            Vector3 shp = transform.position + shpos;
            GameObject shelly = (GameObject)Network.Instantiate(LaunchShell, shp, transform.rotation, 0);
            shelly.networkView.RPC("Direction",RPCMode.All,-shpos.x);
            shelly.networkView.RPC("Released", RPCMode.All);
        }
    }
    public virtual void Main(){}
}
