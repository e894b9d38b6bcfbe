/*
 * Represents a player's character on every peer by applying state received through RPCs. Awake
 * removes the CharControler from copies this peer does not own, keeps the object across level
 * loads and caches the controller and capsule. Start asks the owner, through HeyImNew, for current
 * player info. SetRemPower resizes the colliders and loads one of several texture sets from
 * children of Sprite1 through SetAnimations. RemAni then shows the right frame and records the
 * state that Update uses for walk cycling. Update also drives the speed-based woosh particles and
 * keeps the name tag mirrored with the body.
 */
using UnityEngine;

[System.Serializable]
public class NetCharCon : MonoBehaviour {
  public GameObject NameTag;
  public Ani myAni = Ani.idle;
  public Power PowerUp = Power.small;
  private CharacterController controler;
  private CapsuleCollider capsule;
  public GameObject cowboyhat;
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
  public AudioClip watersound;
  public Texture bzillaspin;
  public float spin = 0;
  public bool spinning;
  public AudioClip powerupsound;
  public AudioClip jumpsound;
  public AudioClip bonksound;
  public AudioClip hurtsound;
  public AudioClip pewpewsound;
  public AudioClip flysound;
  public Color color;
  private bool invinceable;
  public ParticleEmitter woosh;
  private float wcount;
  private float aspeed = 0.15f;
  private bool ducked;
  private float lastx;
  private bool jumpin;
  private bool HasShell;
  public GameObject HeldShell;
  private GameObject hShell;
  public void Start() {
    Debug.Log("Send already connected player info");
    // HeyImNew runs only on the owner's machine and receives this machine's NetworkPlayer.
    networkView.RPC("HeyImNew", networkView.owner, Network.player);
    NameTag.renderer.enabled = true;
  }
  public void Awake() {
    // Only the owning peer keeps the local input controller.
    if (!networkView.isMine) Destroy(gameObject.GetComponent("CharControler"));
    Object.DontDestroyOnLoad(this);
    controler = (CharacterController)GetComponent(typeof(CharacterController));
    capsule = (CapsuleCollider)GetComponent(typeof(CapsuleCollider));
  }
  [RPC]
  public void SetRemPower(int p) {
    // Small uses short colliders, and any other value uses tall ones. The enum branches below then
    // set PowerUp, swap textures and play the pickup sound.
    if (p == (int)Power.small) {
      SetAnimations("small");
      controler.height = 0.7f;
      Vector3 curcen = controler.center;
      curcen.y = -0.5f;
      controler.center = curcen;
      capsule.height = 0.83f;
      Vector3 curcen1 = capsule.center;
      curcen1.y = -0.5f;
      capsule.center = curcen1;
      PowerUp = (Power)p;
    }
    else {
      controler.height = 1.7f;
      Vector3 curcen2 = controler.center;
      curcen2.y = -0.05f;
      controler.center = curcen2;
      capsule.height = 1.71f;
      Vector3 curcen3 = capsule.center;
      curcen3.y = 0;
      capsule.center = curcen3;
    }
    // Value 8 sets big textures without sound.
    if (p == 8) {
      PowerUp = Power.big;
      SetAnimations("big");
    }
    // Grants big only when the current power does not rank above big in enum order, so a higher
    // power is not downgraded.
    if (p == (int)Power.big && PowerUp <= Power.big) {
      PowerUp = (Power)p;
      SetAnimations("big");
      AudioSource.PlayClipAtPoint(powerupsound, transform.position);
    }
    if (p == (int)Power.cowboy) {
      PowerUp = Power.cowboy;
      SetAnimations("big");
      // The hat is activated here, and NoHat later hides only its renderer.
      cowboyhat.SetActiveRecursively(true);
      cowboyhat.renderer.enabled = true;
      AudioSource.PlayClipAtPoint(powerupsound, transform.position);
    }
    if (p == (int)Power.chicken) {
      PowerUp = Power.chicken;
      SetAnimations("chicken");
      AudioSource.PlayClipAtPoint(powerupsound, transform.position);
    }
    if (p == (int)Power.leaf) {
      PowerUp = Power.leaf;
      SetAnimations("leaf");
      AudioSource.PlayClipAtPoint(powerupsound, transform.position);
    }
    if (p == (int)Power.bomber) {
      PowerUp = Power.bomber;
      SetAnimations("bomber");
      AudioSource.PlayClipAtPoint(powerupsound, transform.position);
    }
    if (p == (int)Power.zilla) {
      PowerUp = Power.zilla;
      SetAnimations("zilla");
      AudioSource.PlayClipAtPoint(powerupsound, transform.position);
    }
    if (p == (int)Power.fox) {
      PowerUp = Power.fox;
      SetAnimations("fox");
      AudioSource.PlayClipAtPoint(powerupsound, transform.position);
    }
    if (p == (int)Power.mega) {
      PowerUp = Power.mega;
      SetAnimations("mega");
      AudioSource.PlayClipAtPoint(powerupsound, transform.position);
    }
    if (p == (int)Power.neko) {
      PowerUp = Power.neko;
      SetAnimations("neko");
      AudioSource.PlayClipAtPoint(powerupsound, transform.position);
    }
    if (p == (int)Power.blue) {
      PowerUp = Power.blue;
      SetAnimations("bzilla");
      AudioSource.PlayClipAtPoint(powerupsound, transform.position);
    }
  }
  public void SetAnimations(string aniname) {
    // Requires a child named aniname under "Sprite1" with a PlayerAniSet. Only the stored textures
    // change, so the visible frame updates on the next RemAni or walk tick.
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
  [RPC]
  public void PlayerRemDie() {
    Vector3 curscale = transform.localScale;
    curscale.y = -1;
    transform.localScale = curscale;
    Vector3 curpos = transform.position;
    curpos.z = -5;
    transform.position = curpos;
  }
  public void Update() {
    // Emission follows horizontal distance per frame. A move of 0.3 units gives diff 3 and
    // emission 20, and any move under 0.1 gives zero or negative emission.
    float diff = Mathf.Abs(lastx - transform.position.x) * 10;
    woosh.minEmission = (diff - 1) * 10;
    woosh.maxEmission = (diff - 1) * 10;
    if (myAni == Ani.walk) {
      wcount += Time.deltaTime;
      // With aspeed at 0.15, walk2 shows from 0.15 s, and at 0.3 s walk1 shows and the counter
      // restarts.
      if (wcount >= aspeed * 2) {
        Sprite1.renderer.material.SetTexture("_MainTex", walk1);
        Shirt.renderer.material.SetTexture("_MainTex", swalk1);
        wcount = 0;
      }
      else if (wcount >= aspeed) {
        Sprite1.renderer.material.SetTexture("_MainTex", walk2);
        Shirt.renderer.material.SetTexture("_MainTex", swalk2);
      }
    }
    // Spins 90 degrees every rendered frame, so the speed depends on frame rate.
    if (spinning) Sprite1.Rotate(new Vector3(0, 0, 90));
    lastx = transform.position.x;
    // The tag's y-scale is half the body's x-scale, sign included, and its x-offset is mirrored to
    // match the way the body faces.
    float height = transform.localScale.x * 0.5f;
    Vector3 curscale = NameTag.transform.localScale;
    curscale.y = height;
    NameTag.transform.localScale = curscale;
    if (transform.localScale.x < 0) {
      Vector3 curpos = NameTag.transform.localPosition;
      curpos.x = 0.5f;
      NameTag.transform.localPosition = curpos;
    }
    else {
      Vector3 curpos1 = NameTag.transform.localPosition;
      curpos1.x = -0.5f;
      NameTag.transform.localPosition = curpos1;
    }
  }
  [RPC]
  public void RemAni(int AnimationID) {
    if (AnimationID == (int)Ani.duck) {
      ducked = true;
      Sprite1.renderer.material.SetTexture("_MainTex", duck);
      Shirt.renderer.material.SetTexture("_MainTex", sduck);
    }
    else ducked = false;
    // Ducking shrinks the tall colliders and lowers the hat, and standing restores them. Small
    // characters keep their short colliders either way.
    if (PowerUp != Power.small) {
      if (ducked) {
        controler.height = 0.7f;
        Vector3 curcen = controler.center;
        curcen.y = -0.52f;
        controler.center = curcen;
        capsule.height = 0.69f;
        Vector3 curcen1 = capsule.center;
        curcen1.y = -0.52f;
        capsule.center = curcen1;
        Vector3 curpos = cowboyhat.transform.localPosition;
        curpos.y = 1.25f;
        cowboyhat.transform.localPosition = curpos;
      }
      else {
        controler.height = 1.7f;
        Vector3 curcen2 = controler.center;
        curcen2.y = -0.05f;
        controler.center = curcen2;
        capsule.height = 1.71f;
        Vector3 curcen3 = capsule.center;
        curcen3.y = 0;
        capsule.center = curcen3;
        Vector3 curcen4 = capsule.center;
        curcen4.y = 0;
        capsule.center = curcen4;
        Vector3 curpos1 = cowboyhat.transform.localPosition;
        curpos1.y = 2.75f;
        cowboyhat.transform.localPosition = curpos1;
      }
    }
    if (AnimationID == (int)Ani.jump) {
      jumpin = true;
      // The blue power replaces the jump frame with a spin texture and hides the shirt until the
      // next non-jump animation.
      if (PowerUp == Power.blue) /* blue */ {
        Sprite1.renderer.material.SetTexture("_MainTex", bzillaspin);
        Shirt.renderer.enabled = false;
        spinning = true;
      }
      else {
        Sprite1.renderer.material.SetTexture("_MainTex", jump);
        Shirt.renderer.material.SetTexture("_MainTex", sjump);
      }
    }
    else {
      jumpin = false;
      if (spinning) {
        spinning = false;
        Shirt.renderer.enabled = true;
        // Leaving the jump resets the spun sprite to the shirt's rotation.
        Sprite1.localRotation = Shirt.localRotation;
      }
    }
    if (AnimationID == (int)Ani.idle) {
      Sprite1.renderer.material.SetTexture("_MainTex", idle);
      Shirt.renderer.material.SetTexture("_MainTex", sidle);
    }
    // Walk has no branch above, because Update animates it from myAni.
    myAni = (Ani)AnimationID;
  }
  [RPC]
  public void SetRemColor(Vector3 col) {
    // The color arrives as a Vector3 of RGB values, and alpha is forced to 1.
    Color color = new Color();
    color.r = col.x;
    color.g = col.y;
    color.b = col.z;
    color.a = 1;
    Shirt.renderer.material.color = color;
    NameTag.renderer.material.color = color;
  }
  [RPC]
  public void SetRemName(string s) {
    Debug.Log("Got Name: " + s);
    TextMesh ntext = (TextMesh)NameTag.GetComponent(typeof(TextMesh));
    ntext.text = "" + s;
  }
  [RPC]
  public void HoldShell(string n) {
    if (!HasShell) {
      // Removes "(Clone)" so Resources.Load looks the prefab up by its asset name.
      if (n.Contains("(Clone)")) n = n.Replace("(Clone)", string.Empty);
      Debug.Log("ShellBuild: " + n);
      HeldShell = (GameObject)Resources.Load(n);
      Vector3 offset = new Vector3();
      offset.x = 1f;
      // The shell sits 1 unit ahead in the facing direction and 0.1 up, and parenting makes it
      // follow the player. Calls made while a shell is already held are ignored.
      if (transform.localScale.x < 0) offset.x = -offset.x;
      offset.y = 0.1f;
      hShell = (GameObject)Instantiate(HeldShell, transform.position + offset, transform.rotation);
      hShell.gameObject.transform.parent = transform;
      HasShell = true;
    }
  }
  [RPC]
  public void NukeShell() {
    // Detaches the shell before destroying it. This does nothing when no shell is held.
    if (HasShell) {
      HasShell = false;
      hShell.transform.parent = null;
      Destroy(hShell);
    }
  }
  [RPC]
  public void NoHat() {
    cowboyhat.renderer.enabled = false;
  }
}
