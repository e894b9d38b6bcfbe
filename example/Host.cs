// The host's part of the game, done in code because the Unity scenes, prefabs and art are not in the repo:
// blank placeholder prefabs with the children and fields the scripts look up, and the start level "StartMenu".
using System.Reflection;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Each entry becomes a child of Sprite1 that carries a PlayerAniSet, so these strings are both
    /// child names and the prefixes of the texture names Player() hands out.
    /// </summary>
    public static readonly string[] AnimationSets = { "small", "big", "zilla", "fox", "neko", "bomber", "mega", "bzilla", "leaf", "chicken" };

    /// <summary>
    /// The child sits at its parent's origin because localPosition is zero, so a parent at (5,1,2)
    /// gives a child at (5,1,2).
    /// </summary>
    public static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        return child;
    }

    /// <summary>
    /// Builds a solid, visible block: a BoxCollider of the given size plus a Renderer, tagged
    /// "Untagged" unless told otherwise. Coin, Held, the start level and the tests all build on it.
    /// </summary>
    public static GameObject Box(string name, Vector3 position, Vector3 size, string tag = "Untagged")
    {
        var box = new GameObject(name) { tag = tag };
        box.transform.position = position;
        box.AddComponent<BoxCollider>().size = size;
        box.AddComponent<Renderer>();
        return box;
    }

    /// <summary>
    /// Build hands this method to Engine.Prefab as the factory for "Player".
    /// </summary>
    public static GameObject Player()
    {
        var player = new GameObject("Player") { tag = "Player" };
        var cc = player.AddComponent<CharControler>();
        // Nothing in this method adds a CharacterController, so this line relies on one arriving
        // with CharControler. The CapsuleCollider below gets the same 0.4 radius.
        player.GetComponent<CharacterController>().radius = 0.4f;
        player.AddComponent<CapsuleCollider>().radius = 0.4f;
        player.AddComponent<NetworkView>();
        var sprite = Child(player, "Sprite1");
        sprite.AddComponent<Renderer>();
        foreach (var set in AnimationSets)
        {
            var ani = Child(sprite, set).AddComponent<PlayerAniSet>();
            // DeclaredOnly leaves out public fields inherited from a base class. Each of
            // PlayerAniSet's own fields gets a fresh Texture named set + "." + field name, so
            // field F under "fox" gets "fox.F". SetValue throws if a field cannot hold a Texture.
            foreach (var field in typeof(PlayerAniSet).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                field.SetValue(ani, new Texture { name = set + "." + field.Name });
        }
        cc.Sprite1 = sprite.transform;
        cc.Shirt = Child(player, "Shirt").transform;
        cc.Shirt.gameObject.AddComponent<Renderer>();
        cc.Tail = Child(player, "Tail");
        cc.cowboyhat = Child(player, "cowboyhat");
        cc.cowboyhat.AddComponent<Renderer>();
        // Bubbles is not stored on CharControler, so it can be reached only by its child name.
        Child(player, "Bubbles").AddComponent<ParticleEmitter>();
        cc.woosh = Child(player, "woosh").AddComponent<ParticleEmitter>();
        cc.Jump = 0.25f;
        cc.JumpBoost = 0.1f;
        var detector = Child(player, "Detector");
        // The Detector's trigger volume takes its extent from this scale: 24 by 12 by 8 around the
        // player.
        detector.transform.localScale = new Vector3(24, 12, 8);
        detector.AddComponent<BoxCollider>().isTrigger = true;
        detector.AddComponent<Detector>();
        // Three separate prefabs built the same way: FireBall-tagged movers whose FireMissle does
        // not hurt players.
        cc.FireBall = Shot("FireBall");
        cc.Bullet = Shot("Bullet");
        cc.PewPew = Shot("PewPew");
        // The launch shell and the held shell point at each other. HeldShell.Shell is this shell,
        // and the shell's Shell.Held is set back to the held prefab on the next line, so both
        // prefabs must exist first.
        cc.LaunchShell = Mover("Shell", "Shellx", typeof(Shell));
        cc.HeldShell = Held("HeldShell", cc.LaunchShell, Mover("Snail", "BadGuy", typeof(walkaround)));
        cc.LaunchShell.GetComponent<Shell>().Held = cc.HeldShell;
        var bomb = Mover("ThrownBomb", "Shellx", typeof(Shell));
        // Passing the bomb as both shell and snail means that a bomb held too long turns into the
        // same thrown bomb.
        cc.bomb = Held("Bomb", bomb, bomb);
        // One Party particle prefab is shared by the egg's pop and by NekoPolice.
        var party = Party();
        var egg = Mover("ThrownEgg", "Shellx", typeof(Shell), typeof(poponhit), typeof(StateSyncOff));
        egg.GetComponent<poponhit>().eggpop = party.gameObject;
        cc.Egg = Held("Egg", egg, egg);
        cc.NekoPoPo = Mover("NekoPoPo", "BadGuy", typeof(NekoPolice), typeof(AudioSource));
        cc.NekoPoPo.GetComponent<NekoPolice>().party = party;
        return player;
    }

    /// <summary>A blank networked prefab that its CharacterController moves, with the given scripts.</summary>
    static GameObject Mover(string name, string tag, params System.Type[] scripts) => Engine.Prefab(name, () =>
    {
        var go = new GameObject(name) { tag = tag };
        var controller = go.AddComponent<CharacterController>();
        // A height of twice the radius makes the controller's capsule a sphere 0.5 across.
        controller.radius = 0.25f;
        controller.height = 0.5f;
        go.AddComponent<NetworkView>();
        go.AddComponent<Renderer>();
        // The scripts are added last, after the controller, NetworkView and Renderer they sit
        // beside.
        foreach (var t in scripts) go.AddComponent(t);
        return go;
    });

    /// <summary>A player's shot: it hurts what it meets, not players.</summary>
    static GameObject Shot(string name)
    {
        var shot = Mover(name, "FireBall", typeof(FireMissle));
        shot.GetComponent<FireMissle>().hurtplayer = false;
        return shot;
    }

    /// <summary>What a player holds: a trigger that throws as shell, and turns into snail when held too long.</summary>
    static GameObject Held(string name, GameObject shell, GameObject snail) => Engine.Prefab(name, () =>
    {
        var held = Box(name, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f));
        // Being a trigger, the held object overlaps things without blocking them.
        held.collider.isTrigger = true;
        var hs = held.AddComponent<HeldShell>();
        hs.Shell = shell;
        hs.Snail = snail;
        return held;
    });

    /// <summary>
    /// Returns the ParticleAnimator rather than the object, so callers can assign it straight to
    /// their party fields.
    /// </summary>
    static ParticleAnimator Party() => Engine.Prefab("Party", () => new GameObject()).AddComponent<ParticleAnimator>();

    static GameObject Camera()
    {
        // The MainCamera tag is what Unity's Camera.main looks for.
        var cam = new GameObject("Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.AddComponent<FollowOnX>();
        Child(cam, "cntr").AddComponent<TextMesh>();
        return cam;
    }

    static GameObject NetCom()
    {
        // The LevelTxt prefab is registered here and handed to NetCom through its LevelTxt field.
        var levelTxt = Engine.Prefab("LevelTxt", () =>
        {
            var txt = new GameObject();
            txt.AddComponent<TextMesh>();
            txt.AddComponent<Renderer>();
            txt.AddComponent<NetworkView>();
            txt.AddComponent<LevelTxt>();
            return txt;
        });
        var netcom = new GameObject("NetCom") { tag = "NetCom" };
        netcom.AddComponent<NetworkView>();
        netcom.AddComponent<AudioSource>();
        var com = netcom.AddComponent<NetCom>();
        com.LevelTxt = levelTxt;
        com.Counter = Engine.Prefab("Counter", () => new GameObject());
        com.Counter.AddComponent<NetworkView>();
        com.Counter.AddComponent<CountDown>();
        return netcom;
    }

    /// <summary>Registers the prefabs and the start level, and asks for the start level.</summary>
    public static void Build()
    {
        var coin = Engine.Prefab("Coin", () =>
        {
            var c = Box("Coin", Vector3.zero, Vector3.one);
            c.collider.isTrigger = true;
            c.AddComponent<Collect>();
            return c;
        });
        // Player, Camera and NetCom are registered only from inside this factory, so they exist
        // once it runs, not merely once Build does.
        var gameInfo = Engine.Prefab("GameInfo", () =>
        {
            var go = new GameObject("GameInfo") { tag = "GameInfo" };
            var info = go.AddComponent<GameInfo>();
            info.Player = Engine.Prefab("Player", Player);
            info.Cam = Engine.Prefab("Camera", Camera);
            info.netcom = Engine.Prefab("NetCom", NetCom);
            return go;
        });
        // The level is given as a builder; the objects below are made only when it runs.
        Engine.Level("StartMenu", () =>
        {
            new GameObject("GameLauncher").AddComponent<GameLauncher>().gameinfo = gameInfo;
            // Respawn at y 2 sits above the floor. The floor's unit-thick box is centred at y 0,
            // so its top is at 0.5, and it spans x from -10 to 30.
            new GameObject("Respawn") { tag = "Respawn" }.transform.position = new Vector3(0, 2, 2);
            Box("Floor", new Vector3(10, 0, 2), new Vector3(40, 1, 4));
            // This is a placed instance at (3,1.2,2); the same coin prefab is also what the brick
            // pays out.
            Instantiate(coin, new Vector3(3, 1.2f, 2));
            // The brick's unit box is centred at y 3.6, so its underside is at 3.1. Program finds
            // it afterwards by the Breakable tag.
            var brick = Box("Brick", new Vector3(6, 3.6f, 2), Vector3.one, "Breakable").AddComponent<BrickHit>();
            // With alwaysStuff set, BrickTests shows that a brick holds its item and is neither
            // evil nor multi-coin.
            brick.alwaysStuff = true;
            brick.makecoins = new[] { coin };
            brick.party = Party();
            brick.gameObject.AddComponent<NetFwoosh>();
        });
        // Loading comes last, because StartMenu and its prefabs must be registered before the load
        // asks for them.
        Application.LoadLevel("StartMenu");
    }

    /// <summary>
    /// Copies a prefab at a position with no rotation and casts the result back to GameObject; the
    /// tests use it too.
    /// </summary>
    public static GameObject Instantiate(GameObject prefab, Vector3 position) =>
        (GameObject)UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
}
