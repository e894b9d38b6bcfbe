/*
 * Checks enemy scripts by spawning each one as a networked BadGuy prefab next to a started player
 * and stepping frames. NekoPolice chase, fly, score when stomped, hurt from above and run away. A
 * walker turns at a wall while a GunZilla fires the way it faces. A Dragon breathes fire and dies,
 * and a Monkey taunts, throws and falls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{

    /// <summary>
    /// Every prefab gets the named script, a NetworkView, a CharacterController and any extras. It
    /// is then spawned with Network.Instantiate in group 0.
    /// </summary>
    static T Make<T>(string name, Vector3 at, params System.Type[] more) where T : Component
    {
        var types = new[] { typeof(T), typeof(NetworkView), typeof(CharacterController) }.Concat(more).ToArray();
        return ((GameObject)Network.Instantiate(Prefab(name, "BadGuy", types), at, Quaternion.identity, 0)).GetComponent<T>();
    }

    [Fact]
    public void NekoPoliceChaseFlyDieForPointsHurtFromAboveAndRunAway()
    {
        var player = StartIn("1");
        player.SetPower(4);
        // Starting at x 10, the cop must be left of x 9 after 30 frames, with its x scale at 2.
        var cop = Make<NekoPolice>("Neko", new Vector3(10, 1.5f, 2));
        cop.party = Party();
        cop.Drop = Prefab("Drop", "Untagged");
        Engine.Step(30);
        Assert.True(cop.transform.position.x < 9);
        Assert.Equal(2, cop.transform.localScale.x);
        cop.SendMessage("HitTop");
        Engine.Step();
        Assert.True(cop == null);
        // Stomping with HitTop destroys the cop after a frame, gives 50 points and leaves a
        // g-named object left of x 9.
        Assert.Equal(50, player.points);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name.StartsWith("g") && g.transform.position.x < 9);

        // This cop is spawned 1.9 above the player. After 30 frames, the player, who was set to
        // power 4, is down to Power.big.
        var above = Make<NekoPolice>("Neko", player.transform.position + new Vector3(0, 1.9f, 0));
        Engine.Step(30);
        Assert.Equal(Power.big, player.PowerUp);
        above.Joust = true;
        above.transform.position = new Vector3(0, 40, 2);
        above.RandomTarget();
        // In Joust mode at y 40, RandomTarget picks a target y of 27, which is 13 below.
        Assert.Equal(27, above.target.y);
        var chase = above.gameObject.AddComponent<NekoChase>();
        above.gameObject.AddComponent<AudioSource>();
        // Entering and then leaving the chase trigger still leaves ChasePlayer set to this player.
        chase.OnTriggerEnter(player.collider);
        chase.OnTriggerExit(player.collider);
        Assert.Same(player.gameObject, above.ChasePlayer);
        // At power 0, the cop is gone within 600 frames.
        player.SetPower(0);
        Engine.Step(600);
        Assert.True(above == null, "runs away when its player can't be chased, and is gone");

        var cat = Make<NekoPolice>("Neko", new Vector3(-10, 1.5f, 2));
        (cat.Police, cat.ChasePlayer) = (false, null);
        Assert.InRange(Enumerable.Range(0, 20).Select(_ => { Engine.Step(); return cat.target; }).Distinct().Count(), 2, 6);
    }

    [Fact]
    public void AWalkerTurnsAtWallsAndAGunZillaFiresTheWayItFaces()
    {
        // A wall at x 2 lies left of the walker, which starts at x 5. After 40 frames, the
        // walker's left flag is false.
        var player = StartIn("1", () => Host.Box("Wall", new Vector3(2, 1.5f, 2), Vector3.one));
        var walker = Make<walkaround>("Walker", new Vector3(5, 1.5f, 2));
        var gun = Host.Child(walker.gameObject, "Gun").AddComponent<GunZilla>();
        // The gun child gets a 12 by 4 by 4 trigger.
        gun.gameObject.AddComponent<BoxCollider>().size = new Vector3(12, 4, 4);
        gun.GetComponent<BoxCollider>().isTrigger = true;
        gun.Fire = Prefab("Fire", "FireBall", typeof(FireMissle), typeof(NetworkView), typeof(CharacterController));
        gun.grr = new Texture();
        walker.gameObject.AddComponent<Renderer>();
        walker.SendMessage("StartWalking");
        Engine.Step(40);
        Assert.False(walker.left);
        walker.SendMessage("StopWalking");
        float x = walker.transform.position.x;
        Engine.Step(40);
        // StopWalking holds the walker's x for 40 frames while the gun fires.
        Assert.Equal(x, walker.transform.position.x);
        var fire = GameObject.FindWithTag("FireBall");
        Assert.True(fire.transform.position.x < x);
        // The fire lies left of the walker, its left flag is the opposite of the walker's, and the
        // walker shows the grr texture.
        Assert.Equal(!walker.left, fire.GetComponent<FireMissle>().left);
        Assert.Same(gun.grr, walker.renderer.material.mainTexture);
    }

    [Fact]
    public void ADragonBreathesFireAndLeavesItsSaveTextWhenBeaten()
    {
        StartIn("1", () => Music());
        var dragon = Make<Dragon>("Dragon", new Vector3(10, 3, 2));
        dragon.gameObject.AddComponent<Renderer>();
        dragon.Fire = Prefab("Fire", "FireBall");
        dragon.savetxt = Host.Instantiate(Prefab("Save", "Untagged", typeof(LevelTxt)), Vector3.zero);
        dragon.savetxt.renderer.enabled = false;
        // With dmg 2, two Die messages destroy the dragon within a frame.
        dragon.dmg = 2;
        Engine.Step(80);
        // After 80 frames, the fire is at x 8, two units left of the dragon at x 10.
        Assert.Equal(8, GameObject.FindWithTag("FireBall").transform.position.x, 0);
        dragon.SendMessage("Die");
        dragon.SendMessage("Die");
        Engine.Step();
        Assert.True(dragon == null);
        // The save text, hidden at the start, is shown once the dragon dies, and the music stops.
        Assert.True(GameObject.Find("Save(Clone)").renderer.enabled);
        Assert.False(GameObject.Find("Music").audio.isPlaying);
    }

    [Fact]
    public void AMonkeyTauntsThrowsShellsAndFallsToThem()
    {
        StartIn("1", () => { Music(); Host.Box("Wall", new Vector3(18, 1.5f, 2), Vector3.one); });
        // The monkey is spawned with plain Instantiate and tagged Untagged, unlike the networked
        // BadGuys that Make creates.
        var monkey = Instantiate(Prefab("Monkey", "Untagged", typeof(Monkey)), new Vector3(10, 1.5f, 2)).GetComponent<Monkey>();
        monkey.collider.isTrigger = true;
        monkey.throwables = new[] { Prefab("Coconut", "Shellx", typeof(Shell), typeof(NetworkView)) };
        monkey.blood = Prefab("Blood", "Untagged", typeof(ParticleAnimator)).GetComponent<ParticleAnimator>();
        monkey.HP = 1;
        Engine.Step(10);
        float flip = monkey.transform.localScale.x;
        Engine.Step(10);
        // Between frame 10 and frame 20, the monkey flips its x scale.
        Assert.NotEqual(flip, monkey.transform.localScale.x);
        Engine.Step(40);
        // A thrown coconut carries the Shell tag, although its prefab is tagged Shellx.
        Assert.Equal("Shell", GameObject.Find("Coconut(Clone)").tag);
        Engine.Step(60);
        // With HP 1, the monkey is gone by frame 120, and the music stops.
        Assert.True(monkey == null);
        Assert.False(GameObject.Find("Music").audio.isPlaying);
    }

    static GameObject Instantiate(GameObject prefab, Vector3 at) => Host.Instantiate(prefab, at);
}
