/*
 * Loads the TEST, Splash, Garage and BioDome levels in the Player and checks what the level
 * scripts leave in the scene after stepped frames: streamed assets, culled renderers, animation
 * states, avatar materials, wakes and positions. Each test gets a fresh Backend through the field
 * initializer, which the streaming requests reach through http_proxy, and Dispose stops it.
 * Several tests add their own GameObjects carrying a script to reach an edge case once the level
 * is up. State passes from one level to the next through PlayerPrefs, as in the avatar and gate
 * tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static BioDomeTests;

/// <summary>The rest of the level scripts: streamed bundles (from the backend stand-in, which each test
/// starts), culling, animation sequences, avatars, and the car on water with the small scripts of TEST.</summary>
public class LevelScriptTests : IDisposable
{
    /// <summary>
    /// No options: nothing is banned and the backend only serves the streamed requests.
    /// </summary>
    readonly Backend backend = new Backend();

    public void Dispose() { backend.Dispose(); }

    static void Run(Runner runner, params string[] steps) { foreach (var step in steps) runner.Execute(step); }

    [Fact]
    public void TheMapItsMusicAndAnAdditiveSceneComeStreamedFromTheBackend()
    {
        var log = new StringWriter();
        var runner = BioDomeTests.Load("Splash", log);
        // Two frames after Create BioDome the stream has started but loaded nothing, so the screen
        // reads 0%.
        Run(runner, "frames 5", "press Play as Guest", "frames 3", "press Create BioDome", "frames 2");
        Assert.Contains("Loading Scene: 0%", Screen(runner, log));
        // Three more frames bring the map in as an instantiated clone, which is why the plain name
        // is absent.
        runner.Execute("frames 3");
        Assert.Null(GameObject.Find("BioDome"));
        Assert.NotNull(GameObject.Find("BioDome(Clone)"));
        var music = GameObject.Find("Stream").GetComponent<AudioSource>();
        Assert.Equal("music_BioDome", music.clip.name);
        Assert.True(music.isPlaying);
        // A stream with neither the map nor the music to load draws nothing.
        new GameObject("Idle").AddComponent<StreamBundle>();
        // The idle stream gets two frames in the scene; ErrorCount then shows it raised nothing.
        runner.Execute("frames 2");
        Assert.Equal(0, Host.ErrorCount);

        // The same log is reused; Screen clears it before each read.
        runner = BioDomeTests.Load("TEST", log);
        runner.Execute("frames 3");
        var stream = UnityEngine.Object.FindObjectOfType<AudioStream>();
        Assert.Equal("music_TEST", stream.src_audio.clip.name);
        Assert.True(stream.src_audio.isPlaying);
        Assert.NotNull(GameObject.Find("aCity"));
        Assert.Contains("100%", Screen(runner, log));
        // WaitFor covers the backend's log trailing the reply.
        backend.WaitFor("aTEST: blank bundle");
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void PropsCityAndClothHideWhenTheCameraCutsFarAndShowWhenItComesBack()
    {
        var runner = BioDomeTests.Load("TEST", new StringWriter());
        // References are taken before any frame, so the same objects are checked through all three
        // phases.
        var crates = GameObject.Find("Props").GetComponentsInChildren<Renderer>();
        var tower = GameObject.Find("City/Tower1");
        var cloth = UnityEngine.Object.FindObjectOfType<InteractiveCloth>();
        // A grouping object with no renderer in the city, and a LOD switched off from the start.
        new GameObject("Group").transform.parent = GameObject.Find("City").transform;
        var off = new GameObject("Off").AddComponent<LOD>();
        off.isEnabled = false;
        off.enablePhysics(false);
        // Worked through: drawn at frame 90 (1.8 s), hidden by 120 (2.4 s) once the camera has cut
        // far, drawn again by 220 (4.4 s).
        runner.Execute("frames 90");
        Assert.All(crates, r => Assert.True(r.enabled));
        Assert.True(tower.renderer.enabled);
        Assert.True(cloth.enabled);
        runner.Execute("frames 30");
        Assert.All(crates, r => Assert.False(r.enabled));
        Assert.False(tower.renderer.enabled);
        Assert.False(cloth.enabled);
        runner.Execute("frames 100");
        Assert.All(crates, r => Assert.True(r.enabled));
        Assert.True(tower.renderer.enabled);
        Assert.True(cloth.enabled);
    }

    [Fact]
    public void SequencesPlayTheirSegmentsInOrderFromTheStartAndOnAClick()
    {
        var runner = BioDomeTests.Load("TEST", new StringWriter());
        // Wave at frame 2, walk by frame 27 with the robot turned to about 45°, wave again by 52:
        // the segments come in order.
        runner.Execute("frames 2");
        var robot = GameObject.Find("Robot");
        Assert.True(robot.animation.IsPlaying("wave"));
        runner.Execute("frames 25");
        Assert.True(robot.animation.IsPlaying("walk"));
        Assert.InRange(robot.transform.eulerAngles.y, 44f, 50f);
        runner.Execute("frames 25");
        Assert.True(robot.animation.IsPlaying("wave"));

        var door = GameObject.Find("Door");
        var onScreen = Camera.main.WorldToScreenPoint(door.transform.position);
        // Invariant formatting keeps a decimal point in the coordinates whatever the culture.
        runner.Execute(FormattableString.Invariant($"mouse {onScreen.x} {onScreen.y}"));
        Run(runner, "hold Mouse0", "frames 1", "release Mouse0", "frames 30");
        // After 30 frames the door is turned and its animation has stopped, so the click's
        // sequence ran once.
        Assert.InRange(door.transform.eulerAngles.y, 44f, 50f);
        Assert.False(door.animation.isPlaying);

        // A looping sequence with no segments stops rather than starting over for ever.
        var empty = new GameObject("Empty");
        // The Animation sits on the parent and the AnimSequence on the child; playSeq is called
        // directly, so returning at all shows that it stops.
        empty.AddComponent<Animation>();
        var sequence = new GameObject("EmptySeq");
        sequence.transform.parent = empty.transform;
        sequence.AddComponent<AnimSequence>().playSeq();
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void TheGarageAvatarStepsToTheNextCharacterAndTheRaceCarsDriverIsBuiltFromIt()
    {
        // The same folder is passed to Garage and later to Splash, so the saved avatar config
        // reaches the race.
        var data = Directory.CreateTempSubdirectory("carcombat").FullName;
        var runner = BioDomeTests.Load("Garage", new StringWriter(), data);
        runner.Execute("frames 60");
        Assert.NotNull(GameObject.Find("female"));
        Run(runner, "press >", "frames 2");
        Assert.Null(GameObject.Find("female"));
        string config = PlayerPrefs.GetString(MTAvatar.prefName);
        Assert.StartsWith("male|eyes|male_eyes_", config);
        // The config separates fields by "|", each part name followed by its value; in
        // "male|top|male_top-1_blue" the element after "top" is male_top-1_blue.
        string top = config.Split('|').SkipWhile(v => v != "top").ElementAt(1);
        Assert.Equal(top, GameObject.Find("male/top").renderer.material.name);

        runner = BioDomeTests.Load("Splash", new StringWriter(), data);
        Run(runner, "frames 5", "press Play as Guest", "frames 3", "press Create BioDome", "frames 3");
        // The driver is built as a "male" child of the player's car, with the saved top material
        // and the drive animation.
        var driver = UnityEngine.Object.FindObjectOfType<Game>().player.transform.Find("male");
        Assert.Equal(top, driver.Find("top").renderer.material.name);
        Assert.True(driver.animation.IsPlaying("drive"));

        // A car with no NetCar (a bot) gets its driver from the local parts, and the player's config stays.
        var fabs = new GameObject("Fabs");
        // A MaterialPack with one material and a male/top-1 part; createCharacterLocal clones Fabs
        // under the avatar and gives top-1 the material the config names.
        fabs.AddComponent<MaterialPack>().materials = new[] { new Material((Material)null) { name = "male_top-1_blue" } };
        var male = new GameObject("male").transform;
        male.parent = fabs.transform;
        new GameObject("top-1", typeof(MeshRenderer)).transform.parent = male;
        var avatar = new GameObject("BotAvatar").AddComponent<MTAvatar>();
        avatar.allFabs = fabs;
        avatar.createCharacterLocal("male|top|male_top-1_blue");
        Assert.Equal("male_top-1_blue", avatar.transform.Find("Fabs(Clone)/male/top-1").renderer.material.name);
        // The bot's build leaves the player's saved config as it was.
        Assert.Equal(config, PlayerPrefs.GetString(MTAvatar.prefName));
    }

    [Fact]
    public void ACarOnWaterLeavesAWakeAndTheWorldRecentersAroundItAmongTheSmallScripts()
    {
        var runner = BioDomeTests.Load("TEST", new StringWriter());
        var props = GameObject.Find("Props").transform;
        var buoy = GameObject.Find("Buoy").transform;
        runner.Execute("axis Vertical 1");
        // 50 frames (1 s) of throttle before looking for wake segments.
        runner.Execute("frames 50");
        var car = UnityEngine.Object.FindObjectOfType<Game>().player;
        var wakes = UnityEngine.Object.FindObjectsOfType<WakeSeg>();
        Assert.NotEmpty(wakes);
        Assert.All(wakes, w => Assert.Equal(0.2f, w.transform.position.y, 3));
        // Every segment lies behind the car in z, so the car drives toward +z.
        Assert.All(wakes, w => Assert.True(w.transform.position.z < car.transform.position.z));
        // Float tires leave wide wakes (alpha 0.6) that fade.
        Assert.All(wakes, w => Assert.InRange(w.renderer.material.color.a, 0.01f, 0.6f));
        // The barrel in the car's way was hit; the fire of the tire stands upright.
        Assert.NotNull(GameObject.Find("fx_barrelHit(Clone)"));
        // The fire's x angle of 270° is what standing upright means here.
        Assert.Equal(270f, GameObject.Find("fireFX(Clone)").transform.eulerAngles.x, 1);

        // 60 more frames: the hit barrel and its smoke are gone.
        runner.Execute("frames 60");
        Assert.Null(GameObject.Find("Barrel"));
        Assert.Null(GameObject.Find("Smoke"));
        // Past 60 units the world moved back under the car.
        Assert.True(props.position.z < 20f, "props at " + props.position);
        // Only the horizontal distance from the origin counts; the height is zeroed.
        var flat = car.transform.position;
        flat.y = 0;
        Assert.True(flat.magnitude < 60f, "car at " + car.transform.position);
        // The moons pull each other: the left one gains speed toward the right one.
        Assert.InRange(GameObject.Find("Moon1").rigidbody.velocity.x, 1f, 1.3f);
        // The buoy is drawn down to the water surface.
        Assert.InRange(buoy.position.y, -1f, 1.5f);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void TheGateRefusesBelowItsProgressLevelAndLoadsItsLevelFromIt()
    {
        var log = new StringWriter();
        var runner = BioDomeTests.Load("TEST", log);
        Run(runner, "frames 3");
        // With no prgLevel set the gate shows its requirement, and 150 frames (3 s) later the
        // level is still TEST.
        Assert.Contains("Progress level 1 needed", Screen(runner, log));
        Run(runner, "frames 150");
        Assert.Equal("TEST", Application.loadedLevelName);

        // The pref is set before the runner's load, so the reloaded gate reads level 1.
        PlayerPrefs.SetInt("prgLevel", 1);
        Run(runner, "load TEST", "frames 3");
        Assert.Contains("LOADING: ", Screen(runner, log));
        Run(runner, "frames 110");
        // 110 frames later BioDome is loaded and unlockLevel holds 2.
        Assert.Equal("BioDome", Application.loadedLevelName);
        Assert.Equal(2, PlayerPrefs.GetInt("unlockLevel"));
    }
}
