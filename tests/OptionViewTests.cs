/*
 * Tests option bricks that cycle or toggle a saved PlayerPrefs value, and the view-side parts of a
 * level: the following camera, the player's detector, the background, particles and clouds. Each
 * test builds a level through StartIn with a setup callback. It then steps the engine and checks
 * transforms, texts, prefs and enabled states.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OptionViewTests : GameTest
{
    [Fact]
    public void HardnessCyclesItsTextsAndSavesTheChoice()
    {
        // With the pref at 1, the text starts at index 1, Normal. BrickSmash moves it to Hard, and
        // BrickTap then takes it to Easy, saving 0.
        PlayerPrefs.SetInt("hardness", 1);
        Hardness hard = null;
        StartIn("Options", () =>
        {
            hard = Spawn<Hardness>("Hardness", new Vector3(5, 4, 2), Vector3.one, "Breakable");
            hard.Option = "hardness";
            hard.settingtxts = new[] { "Easy", "Normal", "Hard" };
            hard.txt = hard.gameObject.AddComponent<TextMesh>();
        });
        Assert.Equal("Normal", hard.txt.text);
        hard.SendMessage("BrickSmash");
        Assert.Equal("Hard", hard.txt.text);
        hard.SendMessage("BrickTap");
        Assert.Equal("Easy", hard.txt.text);
        Assert.Equal(0, PlayerPrefs.GetInt("hardness"));
    }

    [Fact]
    public void OptionSoundTogglesTheMusicPrefAndTheMusicFollows()
    {
        OptionSound option = null;
        StartIn("Options", () =>
        {
            Music();
            option = Spawn<OptionSound>("Sound", new Vector3(5, 4, 2), Vector3.one);
            // ontxt is shown when the Music pref becomes 1 and the music stops; offtxt is shown
            // when it plays again.
            option.Option = "Music";
            option.ontxt = "Music: off";
            option.offtxt = "Music: on";
            option.txt = option.gameObject.AddComponent<TextMesh>();
        });
        var audio = GameObject.Find("Music").audio;
        Assert.True(audio.isPlaying);
        option.SendMessage("BrickSmash");
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.Equal("Music: off", option.txt.text);
        Assert.False(audio.isPlaying);
        option.SendMessage("BrickTap");
        Assert.Equal("Music: on", option.txt.text);
        Assert.True(audio.isPlaying);
        audio.SendMessage("SpeedUp");
        Assert.Equal(1.5f, audio.pitch);
        audio.SendMessage("stop");
        Assert.False(audio.isPlaying);
        // A freshly loaded Music object follows the pref, so with Music at 1 it stays silent.
        Application.LoadLevel("Options");
        PlayerPrefs.SetInt("Music", 1);
        Engine.Step();
        Assert.False(GameObject.Find("Music").audio.isPlaying);
    }

    [Fact]
    public void TheCameraFollowsItsTargetWithinBoundsAndShakes()
    {
        var player = StartIn("1");
        var cam = Camera.main.GetComponent<FollowOnX>();
        // 150 steps let the camera settle on the player at x 0.
        Engine.Step(150);
        Assert.Equal(new Vector3(0, 6.4f, -1600), cam.transform.position);
        // A jump of the target to (30, 300) is followed only part way in one step, so the camera
        // moves toward it rather than snapping.
        player.transform.position = new Vector3(30, 300, 2);
        Engine.Step();
        Assert.True(cam.transform.position.x > 0 && cam.transform.position.x < 30, "lerps");
        // After 100 more steps x has reached 30 while y stays at 85, not 300. After a shake, y
        // changes between frames and is back at 85 30 steps later.
        player.gameObject.active = false;
        Engine.Step(100);
        Assert.Equal(new Vector3(30, 85, -1600), cam.transform.position);
        cam.ShakeShakeShake();
        Engine.Step();
        float y = cam.transform.position.y;
        Engine.Step();
        Assert.NotEqual(y, cam.transform.position.y);
        Engine.Step(30);
        Assert.Equal(85, cam.transform.position.y);
    }

    [Fact]
    public void TheDetectorScalesWithTheViewAndWakesWhatItMeets()
    {
        var player = StartIn("1", () =>
        {
            // With camerafov 2 the detector is expected at a scale of (48, 24, 16). The walker at
            // x 3.5 lies inside it and starts walking, then stops within two steps once the player
            // is moved to x -50.
            new GameObject("GameLauncher").AddComponent<GameLauncher>().camerafov = 2;
            var walker = Spawn<walkaround>("Walker", new Vector3(3.5f, 1.4f, 2), Vector3.one);
            walker.gameObject.AddComponent<NetworkView>();
            walker.GetComponent<CharacterController>().radius = 0.4f;
        });
        var detector = player.transform.Find("Detector");
        Engine.Step(110);
        Assert.Equal(new Vector3(48, 24, 16), detector.localScale);
        var walker = GameObject.Find("Walker").GetComponent<walkaround>();
        Assert.True(walker.walking);
        player.transform.position = new Vector3(-50, 1.4f, 2);
        Engine.Step(2);
        Assert.False(walker.walking);
    }

    [Fact]
    public void BackgroundParticlesAndCloudsFitTheView()
    {
        StartIn("1", () =>
        {
            // The background inset is expected to fill a 1024 by 768 rect. The emitter near the
            // player runs while the one at x 500 does not, and a spawned cloud drifts right with a
            // cloudmover attached.
            new GameObject("Background").AddComponent<GUITexture>().gameObject.AddComponent<BackgroundRes>();
            var near = Spawn<ParticlesOn>("Near", new Vector3(0, 3, 2), Vector3.one);
            near.gameObject.AddComponent<ParticleEmitter>();
            var far = Spawn<ParticlesOn>("Far", new Vector3(500, 3, 2), Vector3.one);
            far.gameObject.AddComponent<ParticleEmitter>();
            var clouds = new GameObject("Clouds").AddComponent<Cloudspawn>();
            clouds.Cloud = Prefab("Cloud", "Untagged");
        });
        Assert.Equal(new Rect(0, 0, 1024, 768), GameObject.Find("Background").guiTexture.pixelInset);
        Engine.Step(110);
        Assert.True(GameObject.Find("Near").particleEmitter.enabled);
        Assert.False(GameObject.Find("Far").particleEmitter.enabled);
        var cloud = GameObject.Find("Cloud(Clone)");
        float x = cloud.transform.position.x;
        Engine.Step(10);
        Assert.True(cloud.transform.position.x > x);
        Assert.NotNull(cloud.GetComponent<cloudmover>());
    }
}
