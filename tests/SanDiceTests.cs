/*
 * Scene-level checks for the sanity gauge, the mouse- and pad-driven dice and the search points.
 * Explore and Sanb build a scene inside Host.Build, wiring every cross-reference between
 * components in the callback, then call Host.Run once so assertions start from a running scene.
 * Each test then feeds input through Host (keys, mouse position and buttons, axes, pad buttons) or
 * writes public fields, advances frames or seconds, and asserts on values, active objects, the log
 * and Host.CuesStarted. Face, Die, Trigger, Room and MouseTurns are shared setup and probes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J10 sanity (SAN, SANB, SAN1), J11 the SAN die, J13 search points (Meboshi, Meboshi1, MeboshiB),
// J14 the search die.
public class SanDiceTests : EngineTest
{
    /// <summary>
    /// Handles to Explore's components, reassigned by each call; Sanb reuses player and blink for
    /// its own scene, so each test uses one builder or the other.
    /// </summary>
    SAN san;
    Meboshi meboshi;
    Player_camera cam;
    Player_move move;
    DiceRotate_S dieS;
    DiceRotate_M dieM;
    Image blink;
    GameObject player;

    /// The exploration scene's parts these jobs use, as its scene file would hold them. The inventory
    /// script is there for the others to read but left disabled: its own job is elsewhere.
    void Explore(Action more = null)
    {
        Host.Build(() =>
        {
            var adx = Host.Make("ADXManager", typeof(S_ADXplayer));
            Host.Set(adx.GetComponent<S_ADXplayer>(), "cueReference", Host.Cues("Game"));
            var ui = Host.Make("UI", typeof(Canvas));
            Host.Make("Image", ui.transform, typeof(Image));
            var slider = Host.Make("SAN", ui.transform, typeof(Slider)).GetComponent<Slider>();
            // A maximum of 50 matches the starting SAN; the gauge lights one piece per two points,
            // so 25 at the start.
            slider.maxValue = 50;
            blink = Host.Make("Target", ui.transform, typeof(Image)).GetComponent<Image>();
            Host.Make("Eye", blink.transform, typeof(Image));
            meboshi = Host.Make("Meboshi", ui.transform, typeof(Meboshi)).GetComponent<Meboshi>();
            // Four slots for the search points: the point tests expect a Meboshi with four slots
            // to start full, and a roll leaves three.
            Host.Set(meboshi, "imageSlots", Enumerable.Range(0, 4).Select(i => Host.Make("Slot" + i, ui.transform, typeof(Image)).GetComponent<Image>()).ToList());
            // No field is set to these cameras here, yet the tests read san.cameraWindow_S and
            // meboshi.cameraWindow_M.
            foreach (var name in new[] { "12DiceCamera_S", "6DiceCamera_S", "6DiceCamera_M", "12DiceCamera_M" }) Host.Make(name, typeof(Camera));
            var hints = Host.Make("ItemHatsuGet", typeof(Canvas));
            Host.Make("Text", Host.Make("HintPanel", hints.transform, typeof(Image)).transform, typeof(Text));
            var list = Host.Make("List", typeof(ItemList)).GetComponent<ItemList>();
            list.enabled = false;

            // One object carries the rigidbody, collider, SAN, walker and Shikai, so a trigger
            // placed at its position is what it touches, and velocity checks read this Rigidbody.
            player = Host.Make("Player", typeof(Rigidbody), typeof(CapsuleCollider), typeof(SAN), typeof(Player_move), typeof(Shikai));
            player.tag = "Player";
            // The look camera is a child of the player; MouseTurns measures the player's rotation,
            // not the camera's, to tell whether look is locked.
            var eye = Host.Make("Main Camera", player.transform, typeof(Camera), typeof(Player_camera), typeof(PlayerLook));
            eye.tag = "MainCamera";
            cam = eye.GetComponent<Player_camera>();
            var look = eye.GetComponent<PlayerLook>();
            var shikai = player.GetComponent<Shikai>();
            shikai.light = Host.Make("Light");
            shikai.light2 = Host.Make("Light2");
            cam.playerBody = player.transform;
            cam.Panel = Host.Make("Menu", ui.transform, typeof(Image));
            cam.slider = Host.Make("Sensitivity", cam.Panel.transform, typeof(Slider));
            cam.lookSkript = look;
            (cam.sanScript, cam.meboshiScript, cam.itemScript, cam.shikai) = (player.GetComponent<SAN>(), meboshi, list, shikai);
            (look.cameraScript, look.meboshiScript, look.sanScript, look.playerBody, look.cameraHolder) = (cam, meboshi, cam.sanScript, player.transform, eye.transform);
            // Meboshi and the camera point at each other, and the walker, list and look script all
            // share the same SAN, Meboshi and Shikai instances.
            meboshi.mainCameraScript = cam;
            (list.CameraScript, list.shikai) = (cam, shikai);
            move = player.GetComponent<Player_move>();
            (move.SANScript, move.MeboshiScript, move.list, move.shikai, move.playercam, move.rayOriginTransform) = (cam.sanScript, meboshi, list, shikai, cam, eye.transform);

            san = cam.sanScript;
            (san.CameraScript, san.targetImage) = (cam, blink);
            // Gauge pieces come from a prefab placed under a parent; the tests count the active
            // ones through san.gageList.
            san.gagePrefab = Host.Prefab(() => Host.Make("Gage", typeof(Image)));
            san.gageParent = Host.Make("Gages", ui.transform, typeof(RectTransform)).GetComponent<RectTransform>();
            // The two dice sit 100 units apart above the player, and the SAN die and SAN hold each
            // other; its Dicehantei is what Face sets and the loss bands read.
            dieS = Die<DiceRotate_S>("Dice_S", new Vector3(0, 100, 0));
            (dieS.SANScript, dieS.diceHantei) = (san, dieS.GetComponent<Dicehantei>());
            (san.diceRotate_S, san.diceHantei) = (dieS, dieS.diceHantei);
            dieM = Die<DiceRotate_M>("Dice_M", new Vector3(0, 200, 0));
            (dieM.MeboshiScript, dieM.CameraScript, dieM.itemScript, dieM.diceHantei, dieM.shikai) = (meboshi, cam, list, dieM.GetComponent<Dicehantei>(), shikai);
            // Extra objects from a test are made inside the same build, so they exist before the
            // first frame runs.
            more?.Invoke();
        });
        // One frame after building, so the following asserts see start-up results such as the full
        // gauge.
        Host.Run();
    }

    /// <summary>
    /// Builds a die whose rotate script is T, setting its private tuning fields by name; the same
    /// three field names serve DiceRotate_S and DiceRotate_M.
    /// </summary>
    static T Die<T>(string name, Vector3 at) where T : MonoBehaviour
    {
        var die = Host.Make(name, typeof(Rigidbody), typeof(Dicehantei), typeof(T));
        die.transform.position = at;
        // Heavy angular drag lets a spin die down quickly, so a test can zero angularVelocity and
        // have the die stay put.
        die.GetComponent<Rigidbody>().angularDrag = 20f;
        Host.Set(die.GetComponent<T>(), "diceTransform", die.transform);
        // The die counts as settled once still for 0.5 s; tests therefore wait 0.6 s after zeroing
        // its spin before asserting the result.
        Host.Set(die.GetComponent<T>(), "stopThresholdTime", 0.5f);
        Host.Set(die.GetComponent<T>(), "torquePower", 1f);
        return die.GetComponent<T>();
    }

    /// Turns a die so that face n (1..12) points up, as Dicehantei reads it.
    static void Face(MonoBehaviour die, int n) =>
        die.transform.rotation = Quaternion.FromToRotation(die.GetComponent<Dicehantei>().GetFaceNormal(n - 1), Vector3.up);

    /// Whether Mouse X turns the player; look is locked while a dice window is open.
    bool MouseTurns()
    {
        // One frame with Mouse X at 5 turns the player when look is free; the axis is cleared
        // afterwards so it does not leak into later frames, and anything over 0.01 degree counts
        // as a turn.
        var before = player.transform.rotation;
        Host.Axis("Mouse X", 5f);
        Host.Run();
        Host.ClearAxis("Mouse X");
        return Quaternion.Angle(before, player.transform.rotation) > 0.01f;
    }

    static GameObject Trigger(Vector3 at, string tag)
    {
        // The trigger's name and tag are the same string; a consumed hazard is destroyed, which
        // the tests check with == null.
        var trigger = Host.Make(tag, typeof(BoxCollider));
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        trigger.tag = tag;
        trigger.transform.position = at;
        return trigger;
    }

    [Fact]
    public void SanGaugeHazardWindowAndReversal()
    {
        Explore();
        // At start SAN is 50, the slider mirrors it and 25 gauge pieces are lit.
        Assert.Equal(50, san.San);
        Assert.Equal(50f, GameObject.Find("UI/SAN").GetComponent<Slider>().value);
        Assert.Equal(25, san.gageList.Count(g => g.activeSelf));
        var window = san.cameraWindow_S;
        Assert.False(window.activeSelf);

        // A hazard at the player's position: after two frames it is gone, cue 20 has started and
        // the SAN die window is open with mouse look locked.
        var hazard = Trigger(player.transform.position, "down");
        Host.Run(2);
        Assert.True(hazard == null);
        Assert.Equal(new[] { 20 }, Host.CuesStarted);
        Assert.True(san.dicewindow_S);
        Assert.True(window.activeSelf);
        Assert.False(MouseTurns());

        // A drop of 5 within one frame reverses the walker; the blink image is sampled over five
        // frames so at least one faded frame is caught.
        san.San -= 5;
        Host.Run();
        Assert.True(move.isReversed);
        var alphas = Enumerable.Range(0, 5).Select(_ => { Host.Run(); return blink.color.a; }).ToArray();
        Assert.Contains(alphas, a => a < 0.9f);
        // After 10 s the reversal ends and both the image and its child are back to full opacity.
        Host.RunSeconds(10f);
        Assert.False(move.isReversed);
        Assert.Equal(1f, blink.color.a);
        Assert.Equal(1f, blink.transform.GetChild(0).GetComponent<Image>().color.a);
    }

    [Theory]
    [InlineData(49, 24)]
    [InlineData(1, 0)]
    [InlineData(-3, 0)]
    public void GaugeShowsOnePiecePerTwoSan(int value, int lit)
    {
        // Worked values: 49 lights 24 pieces, since 49 / 2 rounds down; 1 lights none; -3 also
        // lights none rather than a negative count.
        Explore();
        san.San = value;
        Host.Run();
        Assert.Equal(lit, san.gageList.Count(g => g.activeSelf));
    }

    [Fact]
    public void POpensTheWindowUnlessAnotherIsOpenAndClosingFreesTheCamera()
    {
        Explore();
        // A frame passes after the menu flag is set and before P is pressed, so the press is read
        // with the flag in place; with the menu open P does nothing.
        cam.isMenuOpen = true;
        Host.Run();
        Host.Press(KeyCode.P);
        Assert.False(san.dicewindow_S);

        cam.isMenuOpen = false;
        Host.Run();
        Host.Press(KeyCode.P);
        Assert.True(san.dicewindow_S);
        Assert.True(san.cameraWindow_S.activeSelf);
        Assert.False(MouseTurns());
        // Clearing the flag is enough: one frame later the window is hidden and the mouse turns
        // the player again.
        san.dicewindow_S = false;
        Host.Run();
        Assert.False(san.cameraWindow_S.activeSelf);
        Assert.True(MouseTurns());
    }

    [Theory]
    [InlineData(new[] { 4 }, 4, false)]
    [InlineData(new[] { 3, 3 }, 4, false)]
    [InlineData(new[] { 0 }, 12, true)]
    public void ReversalFollowsADropOfFiveInOneFrameOrATwelveOnTop(int[] drops, int face, bool reversed)
    {
        Explore();
        // Cases: a single drop of 4 is under the threshold; 3 then 3 totals 6 but spreads over two
        // frames, so neither frame reaches 5; no drop at all still reverses when face 12 is on
        // top.
        Face(dieS, face);
        foreach (int drop in drops)
        {
            san.San -= drop;
            Host.Run();
        }
        Assert.Equal(reversed, move.isReversed);
        // 10 s on, W walks forward again, though the 12 stays on top (SAN updates before the walker).
        Host.RunSeconds(10f);
        // A positive z velocity after one frame of W shows the walk is no longer inverted.
        Host.Hold(KeyCode.W);
        Host.Run();
        Assert.True(player.GetComponent<Rigidbody>().velocity.z > 0f);
    }

    // ---- J10 SANB and SAN1 ----

    /// SANB's scene: its window, gauge and the player it reverses. The look script, the Bluetooth die and
    /// the walker are there for SANB to write to and read from; their own jobs are elsewhere.
    SANB Sanb(out Player_move walker, out Player_camera look, bool window = true)
    {
        // With window false the 12Dise_S canvas is never made, which lets
        // SanbWithoutItsWindowStillSetsUpTheGauge reach the logged branch.
        SANB sanb = null;
        Host.Build(() =>
        {
            var adx = Host.Make("ADXManager", typeof(S_ADXplayer));
            Host.Set(adx.GetComponent<S_ADXplayer>(), "cueReference", Host.Cues("Game"));
            var ui = Host.Make("UI", typeof(Canvas));
            Host.Make("Image", ui.transform, typeof(Image));
            Host.Make("SAN", ui.transform, typeof(Slider)).GetComponent<Slider>().maxValue = 50;
            if (window) Host.Make("12Dise_S", typeof(Canvas));
            player = Host.Make("Player", typeof(Rigidbody), typeof(CapsuleCollider), typeof(SANB), typeof(Player_move), typeof(Player_camera), typeof(DiceRotate_SB));
            player.tag = "Player";
            sanb = player.GetComponent<SANB>();
            sanb.mainCameraScript = player.GetComponent<Player_camera>();
            sanb.diceRotate_SB = player.GetComponent<DiceRotate_SB>();
            // Disabling them keeps their own updates out of the way; the tests read only the
            // fields SANB sets on them.
            foreach (var b in new MonoBehaviour[] { sanb.mainCameraScript, sanb.diceRotate_SB, player.GetComponent<Player_move>() }) b.enabled = false;
            sanb.targetImage = blink = Host.Make("Target", ui.transform, typeof(Image)).GetComponent<Image>();
            sanb.gagePrefab = Host.Prefab(() => Host.Make("Gage", typeof(Image)));
            sanb.gageParent = Host.Make("Gages", ui.transform, typeof(RectTransform)).GetComponent<RectTransform>();
        });
        Host.Run();
        (walker, look) = (player.GetComponent<Player_move>(), sanb.mainCameraScript);
        return sanb;
    }

    [Fact]
    public void SanbHazardCostsFiveOpensTheWindowReversesAndResultHidesIt()
    {
        // Here the hazard itself costs 5: 50 falls to 45 and the gauge to 22 pieces, 45 / 2
        // rounded down; that drop of 5 also reverses the walker.
        var sanb = Sanb(out var walker, out var look);
        Assert.Equal(25, sanb.gageList.Count(g => g.activeSelf));
        var hazard = Trigger(player.transform.position, "down");
        Host.Run(2);
        Assert.True(hazard == null);
        Assert.Equal(45, sanb.San);
        Assert.Equal(22, sanb.gageList.Count(g => g.activeSelf));
        Assert.Equal(new[] { 20 }, Host.CuesStarted);
        Assert.True(sanb.Window_S.activeSelf);
        Assert.False(look.isActive);
        Assert.True(walker.isReversed);

        // The result hides the window after about a second, so 1.1 s is waited before checking
        // that look is back.
        sanb.OnDiceResultReceived();
        Host.RunSeconds(1.1f);
        Assert.False(sanb.Window_S.activeSelf);
        Assert.True(look.isActive);
        Host.RunSeconds(10f);
        Assert.False(walker.isReversed);
        Assert.Equal(1f, blink.color.a);

        // The result also pauses the reversal for 2 s once the window hides.
        sanb.OnDiceResultReceived();
        Host.RunSeconds(1.1f);
        // Within the 2 s pause a fresh drop of 5 does not reverse; once the pause has passed, the
        // same drop does.
        sanb.San -= 5;
        Host.Run();
        Assert.False(walker.isReversed);
        Host.RunSeconds(2f);
        sanb.San -= 5;
        Host.Run();
        Assert.True(walker.isReversed);
    }

    [Fact]
    public void SanbWithoutItsWindowStillSetsUpTheGauge()
    {
        var sanb = Sanb(out _, out _, window: false);
        // The missing-window log line is matched exactly, and the gauge is still built to 25
        // pieces.
        Assert.Contains(Host.Log, l => l.message == "12Dise_Sがないよ");
        Assert.Equal(25, sanb.gageList.Count(g => g.activeSelf));
    }

    [Fact]
    public void SanbHazardsCoolDownThreeSecondsAndSanStopsAtZero()
    {
        var sanb = Sanb(out _, out _);
        // The first hazard is consumed; a second one at the same spot two frames later is left
        // alone and SAN stays at 45.
        Trigger(player.transform.position, "down");
        Host.Run(2);
        var second = Trigger(player.transform.position, "down");
        Host.Run(2);
        Assert.Equal(45, sanb.San);
        Assert.False(second == null);

        // The second hazard is moved away for the 3 s cool-down and back after, so contact begins
        // again; with SAN at 3 the 5-point cost stops at 0 instead of -2.
        second.transform.position += Vector3.up * 10;
        Host.RunSeconds(3f);
        sanb.San = 3;
        second.transform.position = player.transform.position;
        Host.Run(2);
        Assert.True(second == null);
        Assert.Equal(0, sanb.San);
    }

    [Fact]
    public void San1StartsAtHundredAndItsWindowFollowsTheFlag()
    {
        SAN1 san1 = null;
        Host.Build(() =>
        {
            // SAN1 is tested alone: its look script is disabled, and only the slider and window
            // fields are set.
            san1 = Host.Make("SAN", typeof(SAN1), typeof(Player_camera)).GetComponent<SAN1>();
            san1.mainCameraScript = san1.GetComponent<Player_camera>();
            san1.mainCameraScript.enabled = false;
            san1.sanSlider = Host.Make("Slider", typeof(Slider)).GetComponent<Slider>();
            san1.sanSlider.maxValue = 100;
            san1.cameraWindow_S = Host.Make("12DiceCamera_S", typeof(Camera));
        });
        Host.Run();
        // The starting value is 100, against a slider maximum also set to 100 here.
        Assert.Equal(100f, san1.sanSlider.value);
        Assert.False(san1.cameraWindow_S.activeSelf);
        // The window follows the flag each frame, locking look while open and freeing it when
        // cleared.
        san1.dicewindow_S = true;
        Host.Run();
        Assert.True(san1.cameraWindow_S.activeSelf);
        Assert.False(san1.mainCameraScript.isActive);
        san1.dicewindow_S = false;
        Host.Run();
        Assert.True(san1.mainCameraScript.isActive);
    }

    // ---- J11 the SAN die ----

    [Fact]
    public void SanDieDraggedSettlesCostsSanSnapsReturnsAndClickCloses()
    {
        Explore();
        var rb = dieS.GetComponent<Rigidbody>();
        // Pressing P to open the window puts a displaced die back at its home position.
        var home = dieS.transform.position;
        dieS.transform.position = home + Vector3.right;
        Host.Press(KeyCode.P);
        Assert.Equal(home, dieS.transform.position);

        // Holding the left button and moving 40 pixels up over a frame spins the die; releasing
        // rolls it.
        Host.MousePosition(new Vector3(100, 100, 0));
        Host.Mouse(0);
        Host.Run();
        Host.MousePosition(new Vector3(100, 140, 0));
        Host.Run();
        Assert.NotEqual(Vector3.zero, rb.angularVelocity);
        Host.Mouse(0, false);
        Host.Run();
        Assert.True(dieS.hasRolled);

        // It lands off its place with 10 on top, and its spin dies away.
        dieS.transform.position = home + Vector3.forward;
        Face(dieS, 10);
        rb.angularVelocity = Vector3.zero;
        Host.RunSeconds(0.6f);
        Assert.Equal(45, san.San);
        Assert.Equal(new[] { 22 }, Host.CuesStarted);
        // On settling the die is turned to a fixed orientation and cannot yet be closed; a second
        // later it is back home and a click closes the window and frees the camera.
        Assert.True(Quaternion.Angle(Quaternion.Euler(194.5f, -47.3f, 62.8f), dieS.transform.rotation) < 0.1f);
        Assert.False(dieS.isReadyToClose);
        Host.RunSeconds(1f);
        Assert.Equal(home, dieS.transform.position);
        Host.Click();
        Assert.False(san.dicewindow_S);
        Assert.True(cam.isActive);
    }

    [Fact]
    public void R2SpinsTheSanDieAndLettingGoRollsIt()
    {
        Explore();
        Host.Press(KeyCode.P);
        var before = dieS.transform.rotation;
        // R2 held for three frames spins the die and marks it dragging; dropping the axis to 0
        // rolls it.
        Host.Axis("R2 button", 1f);
        Host.Run(3);
        Assert.True(dieS.isDragging);
        Assert.True(Quaternion.Angle(before, dieS.transform.rotation) > 1f);
        Host.Axis("R2 button", 0f);
        Host.Run();
        Assert.True(dieS.hasRolled);
    }

    [Theory]
    [InlineData(50, 12, 10)]
    [InlineData(50, 11, 5)]
    [InlineData(50, 5, 3)]
    [InlineData(50, 4, 1)]
    [InlineData(40, 10, 8)]
    [InlineData(40, 7, 5)]
    [InlineData(40, 6, 3)]
    [InlineData(40, 4, 1)]
    [InlineData(40, 2, 1)]
    [InlineData(30, 10, 8)]
    [InlineData(30, 7, 5)]
    [InlineData(30, 4, 3)]
    [InlineData(30, 3, 1)]
    public void SanLossFollowsTheBandsOfGetImpactLevel(int value, int face, int loss)
    {
        Explore();
        // Bands by SAN and face: at 50, face 12 costs 10, 11 costs 5, 5 costs 3, 4 costs 1; at 40
        // and 30, face 10 costs 8 and 7 costs 5; face 6 at 40 or 4 at 30 costs 3; 4 or 2 at 40 and
        // 3 at 30 cost 1. So SAN 40 with face 7 ends at 35.
        san.San = value;
        Host.Press(KeyCode.P);
        // The face is set after the window opens and before the click, and the loss is read 0.6 s
        // later, past the stop threshold.
        Face(dieS, face);
        Host.Click();
        Host.RunSeconds(0.6f);
        Assert.Equal(value - loss, san.San);
    }

    // ---- J14 the search die ----

    static RoomMeboshi Room(string name)
    {
        // Each room is searchable and holds one shelf whose Found child starts hidden; the search
        // test expects it shown after a roll.
        var room = Host.Make(name, typeof(RoomMeboshi)).GetComponent<RoomMeboshi>();
        room.dekiru = true;
        var shelf = Host.Make(name + " shelf", room.transform);
        Host.Make("Base", shelf.transform);
        Host.Make("Found", shelf.transform).SetActive(false);
        room.gameObjects.Add(shelf);
        return room;
    }

    [Theory]
    [InlineData(typeof(Item), "stone", "ただの石")]
    [InlineData(typeof(Kogen), "kogen", "光源")]
    public void SearchDieSpendsAPointJudgesEveryRoomAndTheItemThenCloses(Type kind, string name, string text)
    {
        // The item object is tagged item, named as the case requires and given its panel, words
        // and text fields by name; a Kogen also gets the player's Shikai.
        MonoBehaviour found = null;
        Explore(() =>
        {
            Room("Room A");
            Room("Room B");
            var thing = Trigger(Vector3.zero, "item");
            thing.name = name;
            found = (MonoBehaviour)thing.AddComponent(kind);
            Host.Make("Prompt", thing.transform);
            var words = Host.Make("Words");
            Host.Set(found, "panel", Host.Make("Panel"));
            Host.Set(found, "bunsyo", words);
            Host.Set(found, "buntext", Host.Make("Text", words.transform, typeof(Text)).GetComponent<Text>());
            if (found is Kogen kogen) kogen.shikai = player.GetComponent<Shikai>();
        });
        var rb = dieM.GetComponent<Rigidbody>();
        var home = dieM.transform.position;
        var window = meboshi.cameraWindow_M;
        // The Triangle pad button opens the search window, starts cue 9 and locks mouse look.
        Host.PressButton("Triangle button");
        Assert.True(meboshi.dicewindow_M);
        Assert.Equal(new[] { 9 }, Host.CuesStarted);
        Assert.True(window.activeSelf);
        Assert.False(MouseTurns());

        Host.MousePosition(new Vector3(100, 100, 0));
        Host.Mouse(0);
        Host.Run();
        // The point is spent as soon as the button goes down, before any drag: 4 becomes 3.
        Assert.Equal(3, meboshi.SSpoint);
        // A 40-pixel move to the right spins the die; release rolls it, but the window cannot yet
        // close.
        Host.MousePosition(new Vector3(140, 100, 0));
        Host.Run();
        Assert.NotEqual(Vector3.zero, rb.angularVelocity);
        Host.Mouse(0, false);
        Host.Run();
        Assert.True(dieM.hasRolled);
        Assert.False(dieM.isReadyToClose);

        dieM.transform.position = home + Vector3.left;
        // Settling with face 3 up, off its home spot, shows Found in both rooms, and the cue list
        // grows to 9, 12, 12, 24.
        Face(dieM, 3);
        rb.angularVelocity = Vector3.zero;
        Host.RunSeconds(0.6f);
        Assert.All(new[] { "Room A", "Room B" }, r => Assert.True(GameObject.Find(r + "/" + r + " shelf/Found").activeSelf));
        Assert.Equal(new[] { 9, 12, 12, 24 }, Host.CuesStarted);
        Host.RunSeconds(1f);
        Assert.Equal(home, dieM.transform.position);

        // After the die returns home, a click closes the window, frees the camera and opens the
        // item's panel with text containing the case's expected string.
        Host.Click();
        Assert.False(meboshi.dicewindow_M);
        Assert.False(window.activeSelf);
        Assert.True(cam.isActive);
        Assert.True(Host.Get<GameObject>(found, "panel").activeSelf);
        Assert.Contains(text, Host.Get<Text>(found, "buntext").text);
    }

    [Fact]
    public void RKeyOpensR2SpendsAPointAndCircleCloses()
    {
        Explore();
        // R opens the window from the keyboard; an R2 spin and release leaves 3 points and a
        // rolled die, and after 1.7 s the Circle button closes the window.
        Host.Press(KeyCode.R);
        Assert.True(meboshi.dicewindow_M);
        Host.Axis("R2 button", 1f);
        Host.Run(3);
        Host.Axis("R2 button", 0f);
        Host.Run();
        Assert.Equal(3, meboshi.SSpoint);
        Assert.True(dieM.hasRolled);
        Host.RunSeconds(1.7f);
        Host.PressButton("Circle button");
        Assert.False(meboshi.dicewindow_M);
    }

    [Theory]
    [InlineData(0, false, "Triangle button")]
    [InlineData(1, true, "Triangle button")]
    [InlineData(0, false, "R")]
    [InlineData(1, true, "R")]
    public void SearchWindowRefusedWithoutAPointOrWithAnotherWindowOpen(int points, bool menu, string key)
    {
        Explore();
        // Refused cases: no points with no menu, or a point with the menu open; neither opens the
        // window nor starts any cue.
        meboshi.SSpoint = points;
        cam.isMenuOpen = menu;
        Host.Run();
        if (key == "R") Host.Press(KeyCode.R);
        else Host.PressButton(key);
        Assert.False(meboshi.dicewindow_M);
        Assert.Empty(Host.CuesStarted);
        // A click with the search window shut leaves the other windows' flag alone.
        Host.Mouse(0);
        Host.Run();
        Assert.Equal(menu, cam.AnyOpen);
    }

    // ---- J13 search points ----

    [Theory]
    [InlineData(typeof(Meboshi), 4, null, "SSSS")]
    [InlineData(typeof(Meboshi), 3, null, "SSS")]
    [InlineData(typeof(Meboshi), 4, 1, "oooS")]
    [InlineData(typeof(MeboshiB), 4, 2, "ooSS")]
    [InlineData(typeof(MeboshiB), 4, -2, "oooo")]
    [InlineData(typeof(Meboshi1), 12, null, "SSSSSSSSSS--")]
    [InlineData(typeof(Meboshi1), 12, 3, "SSSooooooo--")]
    public void PointsShowAsStarsInEachScriptsOrderAndCirclesForTheRest(Type script, int slots, int? points, string shown)
    {
        // With no points set, the count ends as the number of stars shown: four for four slots,
        // three for three, ten for Meboshi1's twelve. Meboshi and MeboshiB fill stars from the
        // last slot backwards, so 1 point is oooS and 2 is ooSS, and -2 ends at 0 with all
        // circles; Meboshi1 fills from the first slot and hides the last two, so 3 points is SSS
        // then seven circles.
        MonoBehaviour counter = null;
        var images = new List<Image>();
        var star = Host.Sprite("Star");
        Host.Build(() =>
        {
            var look = Host.Make("Main Camera", typeof(Camera), typeof(Player_camera)).GetComponent<Player_camera>();
            look.enabled = false;
            var window = Host.Make("12DiceCamera_M", typeof(Camera));
            var ui = Host.Make("UI", typeof(Canvas));
            images.AddRange(Enumerable.Range(0, slots).Select(i => Host.Make("Slot" + i, ui.transform, typeof(Image)).GetComponent<Image>()));
            counter = (MonoBehaviour)ui.AddComponent(script);
            bool one = script == typeof(Meboshi1);
            Host.Set(counter, "imageSlots", images);
            // Meboshi1 names its sprite fields differently from the other two, hence the switch on
            // one.
            Host.Set(counter, one ? "starSprite" : "CanuseSprite", star);
            Host.Set(counter, one ? "circleSprite" : "CannotSprite", Host.Sprite("Circle"));
            // These are set only when the script declares them as public fields; GetField returns
            // null otherwise.
            script.GetField("mainCameraScript")?.SetValue(counter, look);
            script.GetField("cameraWindow_M")?.SetValue(counter, window);
        });
        Host.Run();
        var field = script.GetField("SSpoint");
        if (points != null) field.SetValue(counter, points.Value);
        Host.Run();
        Assert.Equal(shown.Count(c => c == 'S'), (int)field.GetValue(counter));
        // Each slot becomes '-' when hidden, 'S' when showing the star sprite and 'o' for any
        // other sprite, and the field must equal the star count.
        Assert.Equal(shown, new string(images.Select(i => !i.gameObject.activeSelf ? '-' : i.sprite == star ? 'S' : 'o').ToArray()));
    }
}
