using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// J3 keyboard walking and J4 other movers.
public class MovementTests : EngineTest
{
    /// The player as the exploration scene holds it: a body with a collider, the eye child, and the
    /// dice, inventory, hint and menu scripts the mover reads, on "Systems" and held idle (their own
    /// frames are other jobs). Dice window objects start hidden.
    internal static MonoBehaviour Player(Type mover, float yaw = 0f)
    {
        var player = Host.Make("Player", typeof(Rigidbody), typeof(CapsuleCollider), mover);
        player.tag = "Player";
        // With yaw 90 the body's forward is +x, so walking along facing shows up on x rather than
        // on world z.
        player.transform.rotation = Quaternion.Euler(0, yaw, 0);
        // The eye child sits 0.5 above the body and is handed to every Transform field of the
        // mover.
        var eye = Host.Make("Eye", player.transform);
        eye.transform.localPosition = new Vector3(0, 0.5f, 0);
        var systems = new GameObject("Systems");
        var script = (MonoBehaviour)player.GetComponent(mover);
        // GetFields with no flags returns public fields only, so private fields of the mover are
        // left unset.
        foreach (var f in mover.GetFields())
        {
            if (typeof(MonoBehaviour).IsAssignableFrom(f.FieldType))
            {
                // Each MonoBehaviour field gets its own component on "Systems", disabled so its
                // frames never run; Flag later sets the first of these that declares the wanted
                // field.
                var idle = (MonoBehaviour)systems.AddComponent(f.FieldType);
                idle.enabled = false;
                f.SetValue(script, idle);
            }
            else if (f.FieldType == typeof(Transform)) f.SetValue(script, eye.transform);
            else if (f.FieldType == typeof(GameObject))
            {
                // Each GameObject field gets a new inactive object named after the field, so every
                // dice window starts closed.
                var window = new GameObject(f.Name);
                window.SetActive(false);
                f.SetValue(script, window);
            }
        }
        return script;
    }

    /// Sets a flag on the idle script of "Systems" that has it (dicewindow_S, open, setsumei, isMenuOpen).
    internal static void Flag(string name, bool value = true) =>
        Host.Set(GameObject.Find("Systems").GetComponents<MonoBehaviour>().First(c => c.GetType().GetField(name) != null), name, value);

    /// <summary>
    /// Passes when the difference is shorter than 0.01, and prints both vectors when it fails.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-2f, $"expected {expected}, got {actual}");

    [Theory]
    [InlineData(typeof(Player_move))]
    [InlineData(typeof(Player_move1))]
    [InlineData(typeof(Player_moveB))]
    [InlineData(typeof(Move_addC))]
    [InlineData(typeof(PMove))]
    public void HeldWWalksAlongFacingAtMoveSpeed(Type mover)
    {
        // The downward -1 is set before walking; the expected (5, -1, 0) shows the mover replaces
        // only the horizontal speed and keeps the vertical part.
        var body = Player(mover, yaw: 90f).GetComponent<Rigidbody>();
        body.velocity = new Vector3(0, -1f, 0);
        Host.Hold(KeyCode.W);
        Host.RunSeconds(0.5f);
        Near(new Vector3(5f, -1f, 0), body.velocity);
        // At 5 per second for 0.5 s the body travels about 2.5 along x, hence the range 2.4 to
        // 2.6.
        Assert.InRange(body.position.x, 2.4f, 2.6f);
    }

    [Theory]
    [InlineData(typeof(Player_move))]
    [InlineData(typeof(Player_move1))]
    [InlineData(typeof(Player_moveB))]
    [InlineData(typeof(Move_addC))]
    public void ReversedWalksBackAndDiceWindowStops(Type mover)
    {
        var script = Player(mover, yaw: 90f);
        var body = script.GetComponent<Rigidbody>();
        // With the reversed flag, holding W gives -5 along the yaw-90 forward, that is, backward.
        Host.Set(script, "isReversed", true);
        Host.Hold(KeyCode.W);
        Host.Run(5);
        Near(new Vector3(-5f, 0, 0), body.velocity);

        // Player_moveB reads the dice window as the GameObject diceWindowS; the other movers read
        // the bool dicewindow_S on a "Systems" script.
        if (script is Player_moveB b) b.diceWindowS.SetActive(true);
        else Flag("dicewindow_S");
        // Adding one upward unit and expecting exactly Vector3.up after one frame shows the open
        // window zeroes the horizontal speed and leaves the vertical part.
        body.velocity += Vector3.up;
        Host.Run();
        Near(Vector3.up, body.velocity);
        float x = body.position.x;
        Host.Run(10);
        Assert.Equal(x, body.position.x);
    }

    [Theory]
    [InlineData(typeof(Player_move), "open")]
    [InlineData(typeof(Player_move), "setsumei")]
    [InlineData(typeof(Player_move), "isMenuOpen")]
    [InlineData(typeof(Move_addC), "open")]
    [InlineData(typeof(PMove), "open")]
    public void InventoryHintOrMenuPausesWalking(Type mover, string window)
    {
        // With yaw 0, W gives +z and D would give +x; the expected (0, 0, 5) is the W velocity, so
        // while the window is open the mover leaves the last velocity unchanged and ignores D.
        var body = Player(mover).GetComponent<Rigidbody>();
        Host.Hold(KeyCode.W);
        Host.Run(3);
        Flag(window);
        Host.Release(KeyCode.W);
        Host.Hold(KeyCode.D);
        Host.Run(3);
        Near(new Vector3(0, 0, 5f), body.velocity);
    }

    [Fact]
    public void MoveAddCTakesTheStickThroughHandleMovement()
    {
        var move = (Move_addC)Player(typeof(Move_addC));
        var body = move.GetComponent<Rigidbody>();
        Host.Hold(KeyCode.W);
        Host.Run();
        // A 0.3 stick to the side still gives the full speed 5 along x, and it wins over the held
        // W until ResetControllerOverride hands control back to the keys.
        move.HandleMovement(0.3f, 0f);
        Host.Run();
        Near(new Vector3(5f, 0, 0), body.velocity);
        move.ResetControllerOverride();
        Host.Run();
        Near(new Vector3(0, 0, 5f), body.velocity);
    }

    [Fact]
    public void PlayerMovementWalksAlongThePivotAndQTurnsIt()
    {
        var fog = Host.Make("Fog", typeof(FogManager)).GetComponent<FogManager>();
        // The fog manager stays disabled so its frames don't run, while the walker still holds it.
        fog.enabled = false;
        var walker = Host.Make("Player", typeof(PlayerMovement)).GetComponent<PlayerMovement>();
        walker.cameraPivot = Host.Make("CameraPivot", walker.transform).transform;
        // The pivot's 90 yaw makes W walk the transform along +x: at 5 per second, one second ends
        // at (5, 0, 0).
        walker.cameraPivot.localRotation = Quaternion.Euler(0, 90, 0);
        walker.fogManager = fog;
        Host.Hold(KeyCode.W);
        Host.RunSeconds(1f);
        Near(new Vector3(5f, 0, 0), walker.transform.position);
        Host.Release(KeyCode.W);
        Host.Hold(KeyCode.Q);
        Host.RunSeconds(0.5f);
        // Half a second of Q takes the pivot from 90 to 60, a turn of 60 degrees per second.
        Assert.Equal(60f, walker.cameraPivot.localEulerAngles.y, 2);
    }

    [Fact]
    public void PlayerTestWalksCameraRelativeAndTurnsToTheMove()
    {
        var camera = Host.Make("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        // The camera's 30-degree pitch is dropped from the walk: W moves the player flat along +x
        // at 10 per second, and the player turns to face +x.
        camera.transform.rotation = Quaternion.Euler(30, 90, 0);
        var player = Host.Make("Player", typeof(Rigidbody), typeof(Player_test));
        Host.Hold(KeyCode.W);
        Host.RunSeconds(1f);
        Near(new Vector3(10f, 0, 0), player.transform.position);
        Assert.True(player.transform.forward.x > 0.99f);
    }

    [Fact]
    public void PControllerPushesByVelocityChangeWithTheRunFlag()
    {
        var player = Host.Make("Player", typeof(Rigidbody), typeof(Animator), typeof(PController));
        var control = player.GetComponent<PController>();
        control.speed = 1f;
        control.anim = player.GetComponent<Animator>();
        Host.Hold(KeyCode.D);
        Host.Run(10);
        // With speed 1, ten frames of D leave the expected velocity at 8 along x, with the run
        // flag on and the body facing +x.
        Near(new Vector3(8f, 0, 0), player.GetComponent<Rigidbody>().velocity);
        Assert.True(control.anim.GetBool("run"));
        Near(Vector3.right, player.transform.forward);
        Host.Release(KeyCode.D);
        // Two frames after D is released, the run flag is back to false.
        Host.Run(2);
        Assert.False(control.anim.GetBool("run"));
    }

    [Theory]
    [InlineData("pad", 1f, true)]
    [InlineData("", 1f, false)]
    [InlineData("pad", 5f, false)]
    [InlineData("pad", 0.05f, false)]
    [InlineData(",pad", 1f, true)] // plugged in again, in a later slot
    public void CotrollerMoveTakesTheStickOnlyFromAConnectedPad(string pad, float stick, bool moves)
    {
        var player = Host.Make("Player", typeof(Rigidbody), typeof(CotrollerMove));
        player.GetComponent<CotrollerMove>().cameraHolder = Host.Make("Holder", player.transform).transform;
        // Each comma-separated name fills one pad slot: "" gives one empty slot, and ",pad" puts
        // the pad in the second slot. Only a stick of 1 with a named pad moves 5 in one second; 5
        // and 0.05 are both rejected.
        Host.Joysticks(pad.Split(','));
        Host.Axis("Horizontal Stick-L", stick);
        Host.RunSeconds(1f);
        Assert.Equal(moves ? 5f : 0f, player.transform.position.x, 1);
    }

    [Fact]
    public void CotrollerMoveYawsAndPitchesWithinSixty()
    {
        var player = Host.Make("Player", typeof(Rigidbody), typeof(CotrollerMove));
        var holder = Host.Make("Holder", player.transform).transform;
        player.GetComponent<CotrollerMove>().cameraHolder = holder;
        Host.Joysticks("pad");
        Host.Axis("Horizontal Stick-R", 1f);
        Host.Axis("Vertical Stick-R", 1f);
        // Forty frames at full right stick give a yaw of 80, which is 2 degrees a frame. The
        // holder's pitch stops at 300, that is -60.
        Host.Run(40);
        Assert.Equal(80f, player.transform.eulerAngles.y, 2);
        Assert.Equal(300f, holder.localEulerAngles.x, 2);
    }

    [Fact]
    public void YurasuPushesTheBallWithArrowsOrWasd()
    {
        var ball = Host.Make("Ball", typeof(Rigidbody), typeof(SphereCollider), typeof(Yurasu));
        var body = ball.GetComponent<Rigidbody>();
        Host.Hold(KeyCode.UpArrow);
        Host.Run(10);
        // Ten frames of the up arrow give 8 along z.
        Near(new Vector3(0, 0, 8f), body.velocity);
        Host.Release(KeyCode.UpArrow);
        Host.Hold(KeyCode.LeftArrow);
        // Left arrow and D push in opposite directions, so x stays 0 and the z speed of 8 is
        // unchanged.
        Host.Hold(KeyCode.D);
        Host.Run(10);
        Near(new Vector3(0, 0, 8f), body.velocity);
        Assert.True(ball.transform.position.z > 1f);
    }

    [Fact]
    public void RotateWithArrowKeysYawsTwiceAndPitches()
    {
        var cube = Host.Make("Cube", typeof(RotateWithArrowKeys));
        Host.Hold(KeyCode.D);
        Host.RunSeconds(0.5f);
        Host.Release(KeyCode.D);
        Host.Hold(KeyCode.W);
        Host.RunSeconds(0.5f);
        // Half a second of D gives a yaw of 100 and half a second of W a pitch of 50: 200 and 100
        // degrees per second.
        Near(new Vector3(50f, 100f, 0), cube.transform.eulerAngles);
    }
}
