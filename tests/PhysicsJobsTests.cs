/*
 * Checks scripts that start from a raycast, a trigger or a collision. It builds small scenes of
 * tagged boxes and bodies, runs frames, then reads the log, window flags, played clips or active
 * states. Walker gives a box-shaped "Player" body at a set velocity, which carries it into
 * triggers. Box adds a BoxCollider ahead of any listed components. The lock helpers share one
 * AudioClips and count its played clips to tell when the needle's tip has entered the key.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// J9 gaze, J26 lock, J30 moss, walls and clouds, J33 torch: jobs that start from a cast, a trigger or a collision.
public class PhysicsJobsTests : EngineTest
{
    /// A body tagged "Player" with a box collider, walking at the given velocity.
    static Rigidbody Walker(Vector3 position, Vector3 velocity)
    {
        var body = Host.Make("Player", typeof(Rigidbody), typeof(BoxCollider)).GetComponent<Rigidbody>();
        body.tag = "Player";
        body.position = position;
        body.velocity = velocity;
        return body;
    }

    static GameObject Box(string name, Vector3 position, string tag = "Untagged", bool trigger = false, params Type[] components)
    {
        // BoxCollider is always added first, followed by the other components in the order given.
        var go = Host.Make(name, components.Prepend(typeof(BoxCollider)).ToArray());
        go.transform.position = position;
        go.tag = tag;
        go.GetComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// Reads the same field on the same first matching "Systems" script that MovementTests.Flag
    /// sets.
    /// </summary>
    static bool DiceWindowOpen() =>
        Host.Get<bool>(GameObject.Find("Systems").GetComponents<MonoBehaviour>().First(c => c.GetType().GetField("dicewindow_S") != null), "dicewindow_S");

    [Theory]
    [InlineData(typeof(Player_move), true)]
    [InlineData(typeof(Player_move), false)]
    [InlineData(typeof(Player_moveB), true)]
    [InlineData(typeof(Player_moveB), false)]
    public void EnemyFacingTheEyeOpensTheSanWindow(Type mover, bool facing)
    {
        MovementTests.Player(mover);
        // The enemy stands 5 ahead at the eye's height of 0.5; at yaw 180 it faces back toward the
        // eye.
        var enemy = Box("Enemy", new Vector3(0, 0.5f, 5f), "Enemy");
        enemy.transform.rotation = Quaternion.Euler(0, facing ? 180 : 0, 0);
        Host.Run(2);
        Assert.Equal(facing, DiceWindowOpen());
        // The log message is expected whether the enemy faces the eye or not, so the cast reaches
        // it in both cases; only facing opens the window.
        Assert.Contains(Host.Log, l => l.message == "あたってる");
    }

    [Theory]
    [InlineData(0f, "目が合った！")]
    [InlineData(180f, "目は合ってない")]
    public void EnemyRayOnThePlayerLogsEyeContact(float playerYaw, string logged)
    {
        var player = Walker(Vector3.zero, Vector3.zero);
        player.transform.rotation = Quaternion.Euler(0, playerYaw, 0);
        // The enemy at z 5 turned 180 faces the player; the player's own yaw picks the message, 0
        // for facing back and 180 for turned away.
        var enemy = Box("Enemy", new Vector3(0, 0, 5f), "Enemy", false, typeof(Enemy));
        enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
        enemy.GetComponent<Enemy>().player = player.transform;
        Host.Run();
        Assert.Contains(Host.Log, l => l.message == logged);
    }

    [Fact]
    public void LookTurnsItsBackToThePlayerAsItsModelFacesBackward()
    {
        var look = Host.Make("Enemy", typeof(Look)).GetComponent<Look>();
        look.player = Host.Make("Player").transform;
        // The player stands at +x and one unit higher; the expected forward is exactly
        // Vector3.left, pointing away with no tilt.
        look.player.position = new Vector3(3f, 1f, 0);
        Host.Run();
        Assert.True((look.transform.forward - Vector3.left).magnitude < 1e-3f);
    }

    /// The lock: "AudioManager" with the key and open sounds, the needle turning about its pivot with
    /// its tagged tip 2 away, and the key trigger where the tip points after a quarter turn.
    static AudioClips Lock()
    {
        var clips = Host.Make("AudioManager", typeof(AudioClips)).GetComponent<AudioClips>();
        // The key clip lasts 0.5 s and the open clip 1 s.
        clips.sound01 = Host.Clip("KeySound", 0.5f);
        clips.sound02 = Host.Clip("OpenSound", 1f);
        var needle = Host.Make("Needle", typeof(Rigidbody), typeof(Needle));
        // Kinematic, so the needle turns only under the script, not under physics.
        needle.GetComponent<Rigidbody>().isKinematic = true;
        var tip = Host.Make("Tip", needle.transform, typeof(BoxCollider));
        tip.tag = "Needle";
        // The tip lies 2 along the needle's local x; a quarter turn carries it to (0, 0, 2), where
        // the key trigger sits.
        tip.transform.localPosition = new Vector3(2f, 0, 0);
        tip.transform.localScale = Vector3.one * 0.2f;
        Box("Key", new Vector3(0, 0, 2f), trigger: true, components: typeof(Key)).transform.localScale = Vector3.one * 0.5f;
        // One frame is run, so the pieces have started before any arrow is held.
        Host.Run();
        return clips;
    }

    static string[] Played(AudioClips clips) => Host.Played(clips.audioSource).Select(c => c.name).ToArray();

    /// Holds an arrow until the needle's tip has entered the key (its sound played), at most 120 frames.
    static void TurnIn(AudioClips clips, KeyCode arrow)
    {
        int before = Played(clips).Length;
        Host.Hold(arrow);
        // Stops as soon as any new clip plays, or after 120 frames; the next line fails if the key
        // sound never came.
        for (int i = 0; i < 120 && Played(clips).Length == before; i++) Host.Run();
        Host.Release(arrow);
        Assert.Equal("KeySound", Played(clips).Last());
    }

    [Fact]
    public void NeedleInTheKeyFor500FramesOpensIt()
    {
        var clips = Lock();
        TurnIn(clips, KeyCode.RightArrow);
        // The frame of entry counts as the first: it plus 498 more frames is 499 silent frames,
        // and the next frame, the 500th, plays the open sound.
        Host.Run(498);
        Assert.Equal(new[] { "KeySound" }, Played(clips));
        Host.Run();
        Assert.Equal(new[] { "KeySound", "OpenSound" }, Played(clips));
    }

    [Fact]
    public void NeedleLeavingTheKeyResetsTheCount()
    {
        var clips = Lock();
        TurnIn(clips, KeyCode.RightArrow);
        Host.Run(300);
        Host.Hold(KeyCode.LeftArrow);
        // Thirty frames of the left arrow pull the tip out of the key; 600 frames in total inside
        // still don't open it, because leaving restarts the count.
        Host.Run(30);
        Host.Release(KeyCode.LeftArrow);
        TurnIn(clips, KeyCode.RightArrow);
        Host.Run(300);
        Assert.Equal(new[] { "KeySound", "KeySound" }, Played(clips));
    }

    /// A moss patch whose check points stand over two floor blocks, the second on the given layer.
    static KokeHaitch Moss(string secondFloorLayer)
    {
        // The floor tops are at y 0, under the check points at local x -1 and +1.
        Box("Floor1", new Vector3(-1f, -0.5f, 0)).layer = LayerMask.NameToLayer("Ground");
        Box("Floor2", new Vector3(1f, -0.5f, 0)).layer = LayerMask.NameToLayer(secondFloorLayer);
        var moss = Box("Koke", Vector3.zero, "koke", true, typeof(KokeHaitch), typeof(KokeHikaru)).GetComponent<KokeHaitch>();
        // Only the Ground layer counts, so a second floor on Default leaves the second check point
        // with nothing under it.
        moss.targetLayer = LayerMask.GetMask("Ground");
        moss.checkPos1 = Host.Make("Check1", moss.transform);
        moss.checkPos1.transform.localPosition = new Vector3(-1f, 0, 0);
        moss.checkPos2 = Host.Make("Check2", moss.transform);
        moss.checkPos2.transform.localPosition = new Vector3(1f, 0, 0);
        moss.light1 = Host.Make("Light1", moss.transform);
        moss.light2 = Host.Make("Light2", moss.transform);
        moss.light1.SetActive(false);
        moss.light2.SetActive(false);
        // KokeHikaru is pointed at this patch, whose lights it switches on.
        moss.GetComponent<KokeHikaru>().kokeHaitch = moss;
        return moss;
    }

    [Theory]
    [InlineData("Ground", true)]
    [InlineData("Default", false)]
    public void MossStaysOnlyWhereBothCheckPointsAreOnTheLayer(string secondFloorLayer, bool stays)
    {
        var moss = Moss(secondFloorLayer);
        // One frame is enough for a patch with a check point off the layer to deactivate itself.
        Host.Run();
        Assert.Equal(stays, moss.gameObject.activeSelf);
    }

    [Fact]
    public void PlayersFirstTouchLightsTheMoss()
    {
        var moss = Moss("Ground");
        // Starting 3 back at 5 per second, 1.2 s carries the player 6 units, right through the
        // patch.
        var player = Walker(new Vector3(0, 0.6f, -3f), new Vector3(0, 0, 5f));
        Host.RunSeconds(1.2f);
        Assert.True(moss.light1.activeSelf && moss.light2.activeSelf);
        // The lights are switched off by hand, so the pass back can show whether a second touch
        // lights them again.
        moss.light1.SetActive(false);
        moss.light2.SetActive(false);
        player.velocity = -player.velocity;
        Host.RunSeconds(1.2f);
        // Confirms the player really crossed back over the patch before checking that the lights
        // stayed off.
        Assert.True(player.position.z < -1f);
        Assert.False(moss.light1.activeSelf || moss.light2.activeSelf);
    }

    [Fact]
    public void OverlappingMossAndWallsAreHidden()
    {
        // Each checker overlaps two unit boxes half a unit away: KokeWoKesu hides only the "koke"
        // box and keeps the wall, and KabeWoKesu at x 10 hides only the "wall" box.
        Box("KokeCheck", Vector3.zero, trigger: true, components: new[] { typeof(Rigidbody), typeof(KokeWoKesu) }).GetComponent<Rigidbody>().isKinematic = true;
        var koke = Box("Koke", new Vector3(0.5f, 0, 0), "koke");
        var wallKept = Box("Wall", new Vector3(-0.5f, 0, 0), "wall");
        Box("KabeCheck", new Vector3(10f, 0, 0), trigger: true, components: new[] { typeof(Rigidbody), typeof(KabeWoKesu) }).GetComponent<Rigidbody>().isKinematic = true;
        var wall = Box("Wall", new Vector3(10.5f, 0, 0), "wall");
        var kokeKept = Box("Koke", new Vector3(9.5f, 0, 0), "koke");
        Host.Run(3);
        Assert.False(koke.activeSelf || wall.activeSelf);
        Assert.True(wallKept.activeSelf && kokeKept.activeSelf);
    }

    [Fact]
    public void CloudHidesWhenThePlayerTouchesIt()
    {
        var puff = Box("Cloud", Vector3.zero, trigger: true, components: typeof(cloud));
        // An untagged body resting on the cloud leaves it shown, so only the Player hides it.
        Box("Ball", new Vector3(0, 0, 0.5f), components: typeof(Rigidbody));
        Host.Run(3);
        Assert.True(puff.activeSelf);
        Walker(new Vector3(0, 0, -3f), new Vector3(0, 0, 5f));
        Host.RunSeconds(0.5f);
        Assert.False(puff.activeSelf);
    }

    [Fact]
    public void MukisJumpFlagComesBackOnYuka()
    {
        var muki = Box("Player", Vector3.zero, components: new[] { typeof(Rigidbody), typeof(Muki) });
        Box("Kabe", new Vector3(0, -2f, 0));
        Box("Yuka", new Vector3(0, -5f, 0), "yuka");
        Host.Run();
        var jump = muki.GetComponent<Muki>();
        // The flag is cleared by hand, then the body drops at 5 per second past the untagged
        // "Kabe" box toward the "yuka" floor.
        jump.jum = false;
        muki.GetComponent<Rigidbody>().velocity = new Vector3(0, -5f, 0);
        Host.RunSeconds(0.5f);
        // Nothing restores the flag in the first half second; the test expects it back only after
        // the second half second, by the time the yuka floor is reached.
        Assert.False(jump.jum);
        Host.RunSeconds(0.5f);
        Assert.True(jump.jum);
    }

    [Fact]
    public void BatteryPickupSetsTheTorchWhileAColliderIsInside()
    {
        ElectricTorchOnOff torch = null;
        Host.Build(() =>
        {
            // The torch is assigned inside the Build lambda through the captured local.
            torch = Host.Make("Torch", typeof(ElectricTorchOnOff)).GetComponent<ElectricTorchOnOff>();
            Box("Battery", Vector3.zero, trigger: true, components: typeof(BatteryPowerPickup)).GetComponent<BatteryPowerPickup>().PowerIntensityLight = 2.5f;
        });
        // The walker's box reaches the battery's edge at z -1 after about 0.4 s, is inside at 0.6
        // s and is gone by 1.2 s.
        Walker(new Vector3(0, 0, -3f), new Vector3(0, 0, 5f));
        Host.RunSeconds(0.6f);
        Assert.True(torch._PowerPickUp);
        Assert.Equal(2.5f, torch.intensityLight);
        Host.RunSeconds(0.6f);
        // The pickup flag falls once the collider leaves, but the intensity stays at the picked-up
        // 2.5.
        Assert.False(torch._PowerPickUp);
        Assert.Equal(2.5f, torch.intensityLight);
    }
}
