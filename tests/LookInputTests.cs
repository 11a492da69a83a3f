/*
 * Tests for mouse and stick look, the options menu and its sensitivity slider, input debug loggers
 * and small UI toggles. Player() builds one wired exploration rig, in which the camera and the
 * body's stick look reference each other and share the slider's sensitivity. Open() then puts a
 * chosen window into its open state. Each test feeds axes, keys or buttons through Host, runs
 * frames and reads signed angles, cursor state, played cue numbers and log lines. A fixed
 * deltaTime keeps every per-frame step the same size.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J5 mouse look and options, J6 stick look, J8 input debugging and panels, J35 small toggles.
public class LookInputTests : EngineTest
{
    /// <summary>
    /// Right-stick axis names, shared by the stick-look and logger tests.
    /// </summary>
    const string StickX = "Horizontal Stick-R", StickY = "Vertical Stick-R";

    /// <summary>
    /// With 0.01 s frames, a per-second speed of 120 gives 1.2 a frame, as the Camera_Pro test
    /// checks.
    /// </summary>
    public LookInputTests() => Time.deltaTime = 0.01f;

    /// The exploration player as the scene holds it: Body → Holder → Camera (Player_camera), the stick
    /// look on the body, the options panel and its slider, the ADX manager, and the windows the camera
    /// watches. SAN, ItemList and Shikai only hold their open flags here (their own jobs are elsewhere).
    sealed class Rig
    {
        public Transform body, holder, cam;
        public Player_camera look;
        public PlayerLook stick;
        public GameObject panel;
        public Slider slider;
        public SAN san; public Meboshi meboshi; public ItemList items; public Shikai shikai;
    }

    static Rig Player()
    {
        var r = new Rig();
        Host.Build(() =>
        {
            var adx = Host.Make("ADXManager", typeof(S_ADXplayer));
            // The cue reference is private, so it is set by reflection to the "Game" cue sheet,
            // which lets the menu tests read the cues that were started.
            Host.Set(adx.GetComponent<S_ADXplayer>(), "cueReference", Host.Cues("Game"));
            Host.Make("12DiceCamera_M");
            r.body = Host.Make("Player", typeof(PlayerLook)).transform;
            r.holder = Host.Make("Holder", r.body).transform;
            r.cam = Host.Make("Camera", r.holder, typeof(Player_camera)).transform;
            r.panel = Host.Make("Panel");
            r.slider = Host.Make("Slider", r.panel.transform, typeof(Slider)).GetComponent<Slider>();
            var windows = Host.Make("Windows", typeof(SAN), typeof(ItemList), typeof(Shikai), typeof(Meboshi));
            r.san = windows.GetComponent<SAN>();
            r.items = windows.GetComponent<ItemList>();
            r.shikai = windows.GetComponent<Shikai>();
            // Disabling the components keeps their own update logic out of the rig, so only their
            // open flags are read.
            r.san.enabled = r.items.enabled = r.shikai.enabled = false;
            r.meboshi = windows.GetComponent<Meboshi>();
            var look = r.look = r.cam.GetComponent<Player_camera>();
            (look.playerBody, look.Panel, look.slider) = (r.body, r.panel, r.slider.gameObject);
            (look.sanScript, look.meboshiScript, look.itemScript, look.shikai) = (r.san, r.meboshi, r.items, r.shikai);
            // The camera holds the stick look and the stick look holds the camera, which is how a
            // slider change reaches both sensitivities.
            var stick = look.lookSkript = r.stick = r.body.GetComponent<PlayerLook>();
            (stick.playerBody, stick.cameraHolder, stick.cameraScript) = (r.body, r.holder, look);
            (stick.meboshiScript, stick.sanScript) = (r.meboshi, r.san);
            r.meboshi.mainCameraScript = look;
        });
        Host.Run();
        return r;
    }

    /// <summary>
    /// The menu opens through a real Escape press, so its cue and cursor handling runs. The other
    /// windows just have their flags set.
    /// </summary>
    static void Open(Rig r, string window)
    {
        switch (window)
        {
            case "Menu": Host.Press(KeyCode.Escape); break;
            case "SAN": r.san.dicewindow_S = true; break;
            case "Meboshi": r.meboshi.dicewindow_M = true; break;
            case "ItemList": r.items.open = true; break;
            case "Shikai": r.shikai.setsumei = true; break;
        }
    }

    /// <summary>
    /// Maps Unity's 0 to 360 angles to -180 to 180, so 359° reads as -1°.
    /// </summary>
    static float Signed(float angle) => angle > 180f ? angle - 360f : angle;
    /// <summary>
    /// Uses local angles, so the camera's pitch is measured against its holder.
    /// </summary>
    static float Pitch(Transform t) => Signed(t.localEulerAngles.x);
    static float Yaw(Transform t) => Signed(t.eulerAngles.y);
    static bool Logged(string message) => Host.Log.Any(l => l.message == message);
    static int Count(string message) => Host.Log.Count(l => l.message == message);

    // ---- J5 ----

    [Fact]
    public void PlayerCameraMouseTurnsBodyAndPitchesCameraClamped()
    {
        var r = Player();
        Host.Axis("Mouse X", 2f);
        Host.Axis("Mouse Y", 1f);
        Host.Run();
        Assert.Equal(2f, Yaw(r.body), 3);
        // Positive Mouse Y pitches up, which is a negative x angle.
        Assert.Equal(-1f, Pitch(r.cam), 3);
        Host.Axis("Mouse Y", -50f);
        // From -1, three frames of +50 would reach 149, but the pitch stops at 90.
        Host.Run(3);
        Assert.Equal(90f, Pitch(r.cam), 3);
        Assert.False(Cursor.visible);
    }

    [Theory]
    [InlineData("Esc")]
    [InlineData("Option")]
    public void EscOrOptionTogglesMenuWithCuesAndCursor(string input)
    {
        var r = Player();
        Action push = () => { if (input == "Esc") Host.Press(KeyCode.Escape); else Host.PressButton("Option button"); };
        push();
        Assert.True(r.look.isMenuOpen && r.panel.activeSelf && r.look.AnyOpen && Cursor.visible);
        push();
        Assert.False(r.look.isMenuOpen || r.panel.activeSelf || r.look.AnyOpen || Cursor.visible);
        // Cue 29 plays on opening and cue 0 on closing, and nothing else plays.
        Assert.Equal(new[] { 29, 0 }, Host.CuesStarted);
    }

    [Theory]
    [InlineData("SAN")]
    [InlineData("Meboshi")]
    [InlineData("ItemList")]
    public void MenuOpensOverNoWindowButClosesOverAny(string window)
    {
        var r = Player();
        Open(r, window);
        Host.Press(KeyCode.Escape);
        // Over an open window Escape neither opens the menu nor closes the window, and it plays no
        // cue.
        Assert.False(r.look.isMenuOpen);
        Assert.True(r.look.AnyOpen);

        r.san.dicewindow_S = r.meboshi.dicewindow_M = r.items.open = false;
        Open(r, "Menu");
        // A window opened over the menu makes the next Escape close the menu, with the same two
        // cues as a plain toggle.
        Open(r, window);
        Host.Press(KeyCode.Escape);
        Assert.False(r.look.isMenuOpen);
        Assert.Equal(new[] { 29, 0 }, Host.CuesStarted);
    }

    [Fact]
    public void MenuStickStepsSensitivityWithinLimitsAndSliderBothWays()
    {
        var r = Player();
        Assert.Equal(7f, r.slider.value);
        Host.Axis(StickX, 1f);
        Host.Run(2);
        // Outside the menu the stick does not touch sensitivity.
        Assert.Equal(7f, r.slider.value);
        Host.ClearAxis(StickX);
        Open(r, "Menu");
        Host.Axis(StickX, 0.1f);
        Host.Run();
        // A 0.1 tilt falls inside the dead zone.
        Assert.Equal(7f, r.slider.value);
        Host.Axis(StickX, 0.5f);
        Host.Run(5);
        // Five frames are enough to climb from 7 to the upper limit of 10, and the value goes no
        // further.
        Assert.Equal(10f, r.slider.value);
        Host.Axis(StickX, -0.5f);
        Host.Run(20);
        // Twenty frames at -0.5 bring it down to the lower limit of 1.
        Assert.Equal(1f, r.slider.value);
        Host.ClearAxis(StickX);
        r.slider.value = 4.6f;
        Host.Run(2);
        // A fractional slider value is cut down to the whole number below: 4.6 becomes 4. That
        // value then reaches both the camera and the stick look.
        Assert.Equal(4f, r.slider.value);
        Assert.Equal(4f, r.look.contSensitivity);
        Assert.Equal(4f, r.stick.lookSpeed);
    }

    /// <summary>
    /// Every window freezes look, but only some set AnyOpen or show the cursor. Shikai does
    /// neither.
    /// </summary>
    [Theory]
    [InlineData("Menu", true, true)]
    [InlineData("SAN", true, true)]
    [InlineData("Meboshi", true, true)]
    [InlineData("ItemList", true, false)]
    [InlineData("Shikai", false, false)]
    public void OpenWindowFreezesLookAndSetsAnyOpenAndCursor(string window, bool anyOpen, bool cursor)
    {
        var r = Player();
        Open(r, window);
        Host.Axis("Mouse X", 5f);
        Host.Axis("Mouse Y", 5f);
        Host.Run(3);
        Assert.Equal(0f, Yaw(r.body), 3);
        Assert.Equal(0f, Pitch(r.cam), 3);
        Assert.Equal(anyOpen, r.look.AnyOpen);
        Assert.Equal(cursor, Cursor.visible);
    }

    [Fact]
    public void ReversedCameraPitchesTheOtherWay()
    {
        var r = Player();
        r.look.isReversed_camera = true;
        Host.Axis("Mouse Y", 10f);
        Host.Run();
        // Reversed, each frame of Mouse Y 10 adds +10° of pitch, giving 10 and then 20.
        Assert.Equal(10f, Pitch(r.cam), 3);
        Host.Run();
        Assert.Equal(20f, Pitch(r.cam), 3);
    }

    static Camera_Pro Pro(bool withList)
    {
        Camera_Pro pro = null;
        Host.Build(() =>
        {
            var adx = Host.Make("ADXManager", typeof(S_ADXplayer));
            Host.Set(adx.GetComponent<S_ADXplayer>(), "cueReference", Host.Cues("Game"));
            var body = Host.Make("Player").transform;
            var holder = Host.Make("Holder", body).transform;
            pro = Host.Make("Camera", holder, typeof(Camera_Pro)).GetComponent<Camera_Pro>();
            pro.playerBody = body;
            pro.cameraHolder = holder;
            pro.Panel = Host.Make("Panel");
            pro.slider = Host.Make("Slider", pro.Panel.transform, typeof(Slider)).gameObject;
            pro.isActive = true;
            // Without the list, no windows exist and shikai stays unassigned.
            if (!withList) return;
            var windows = Host.Make("Windows", typeof(ItemList), typeof(Shikai));
            windows.GetComponent<ItemList>().enabled = windows.GetComponent<Shikai>().enabled = false;
            pro.shikai = windows.GetComponent<Shikai>();
        });
        Host.Run();
        return pro;
    }

    [Fact]
    public void CameraProArrowsStepSensitivityAndMouseAndStickLook()
    {
        var pro = Pro(true);
        Transform body = pro.playerBody, holder = pro.cameraHolder;
        var slider = pro.slider.GetComponent<Slider>();
        Assert.Equal(200f, slider.value);
        Host.Press(KeyCode.Escape);
        Assert.True(pro.Panel.activeSelf && Cursor.visible);
        Host.Hold(KeyCode.RightArrow);
        Host.Run(3);
        // Inside the panel each held-arrow frame moves 1 from the default 200.
        Assert.Equal(203f, slider.value);
        Host.Release(KeyCode.RightArrow);
        Host.Hold(KeyCode.LeftArrow);
        Host.Run(300);
        // 300 frames of the left arrow bottom out at 10.
        Assert.Equal(10f, slider.value);
        Host.Release(KeyCode.LeftArrow);
        slider.value = 120.7f;
        Host.Run();
        // 120.7 is cut down to 120.
        Assert.Equal(120f, slider.value);
        Host.Axis("Mouse X", 1f);
        Host.Run();
        // While the panel is open the mouse does not turn the body.
        Assert.Equal(0f, Yaw(body), 3);
        Host.Press(KeyCode.Escape);
        Assert.Equal(new[] { 29, 0 }, Host.CuesStarted);
        Assert.False(Cursor.visible);

        float yaw = Yaw(body);
        pro.isReversed_camera = true;
        Host.Axis("Mouse Y", 1f);
        Host.Run();
        // Mouse X 1 is still set: 1 × 120 × 0.01 = 1.2 of yaw. Reversed Mouse Y gives +1.2 of
        // pitch on the camera itself.
        Assert.Equal(yaw + 1.2f, Yaw(body), 3);
        Assert.Equal(1.2f, Pitch(pro.transform), 3);
        Host.ReleaseAll();
        Host.Axis(StickX, 1f);
        Host.Axis(StickY, 1f);
        Host.Run();
        Assert.Equal(yaw + 3.2f, Yaw(body), 3);
        // Stick pitch goes to the holder, not the camera, while the body's yaw reaches yaw + 3.2.
        Assert.Equal(-0.8f, Pitch(holder), 3);
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void CameraProLooksOnlyWhileActiveAndOverOpenWindowsOnlyWithoutItemList(bool active, bool withList)
    {
        var pro = Pro(withList);
        pro.isActive = active;
        Host.Press(KeyCode.Escape);
        Host.Axis("Mouse X", 1f);
        Host.Run();
        // An active camera still turns, 1 × 200 × 0.01 = 2, after Escape when no item list is
        // assigned. An inactive one ignores both the mouse and Escape, so no cue plays.
        Assert.Equal(active ? 2f : 0f, Yaw(pro.playerBody), 3);
        Assert.Equal(active ? new[] { 29 } : new int[0], Host.CuesStarted);
    }

    [Fact]
    public void PCameraLocksCursorAndMouseLooksClamped()
    {
        var body = Host.Make("Player").transform;
        var cam = Host.Make("Camera", body, typeof(PCamera)).GetComponent<PCamera>();
        cam.playerBody = body;
        Host.Axis("Mouse X", 3f);
        Host.Axis("Mouse Y", 50f);
        Host.Run(2);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(6f, Yaw(body), 3);
        // Two frames of Mouse X 3 give a yaw of 6. Mouse Y 50 would pitch -100, but it is held at
        // -90.
        Assert.Equal(-90f, Pitch(cam.transform), 3);
    }

    [Fact]
    public void CameraMoveStickYawsSelfAndPitchesCameraWithin60()
    {
        var self = Host.Make("Player", typeof(CameraMove)).GetComponent<CameraMove>();
        self.cameraTransform = Host.Make("Camera", self.transform).transform;
        Host.Axis(StickX, 1f);
        Host.Axis(StickY, -1f);
        Host.Run(40);
        // 40 frames at full tilt give 80° of yaw, 2° a frame. Stick Y -1 pitches positive and
        // stops at 60.
        Assert.Equal(80f, Yaw(self.transform), 3);
        Assert.Equal(60f, Pitch(self.cameraTransform), 3);
    }

    // ---- J6 ----

    [Fact]
    public void PlayerLookStickYawsBodyAndPitchesHolderAtCameraSpeed()
    {
        var r = Player();
        Host.Axis(StickX, 1f);
        Host.Axis(StickY, 1f);
        Host.Run();
        // At full tilt each frame moves 7°, the slider's default sensitivity. Stick Y +1 pitches
        // the holder negative.
        Assert.Equal(7f, Yaw(r.body), 3);
        Assert.Equal(-7f, Pitch(r.holder), 3);
        Host.Run(20);
        // The pitch reaches -147 after 21 frames but is clamped to -90.
        Assert.Equal(-90f, Pitch(r.holder), 3);
    }

    [Theory]
    [InlineData("L2")]
    [InlineData("R2")]
    [InlineData("DeadZone")]
    [InlineData("SAN")]
    [InlineData("Meboshi")]
    [InlineData("Menu")]
    public void PlayerLookSuspended(string cause)
    {
        var r = Player();
        // A half-pulled trigger blocks look just as an open window or menu does.
        if (cause == "L2" || cause == "R2") Host.Axis(cause + " button", 0.5f); else Open(r, cause);
        float tilt = cause == "DeadZone" ? 0.1f : 1f;
        Host.Axis(StickX, tilt);
        Host.Axis(StickY, tilt);
        Host.Run(3);
        Assert.Equal(0f, Yaw(r.body), 3);
        Assert.Equal(0f, Pitch(r.holder), 3);
    }

    [Theory]
    [InlineData("none")]
    [InlineData("L2")]
    [InlineData("R2")]
    [InlineData("DeadZone")]
    [InlineData("diceWindowM")]
    [InlineData("diceWindowS")]
    public void PlayerLookBStickLooksUnlessSuspended(string cause)
    {
        var look = Host.Make("Player", typeof(PlayerLookB)).GetComponent<PlayerLookB>();
        look.playerBody = look.transform;
        look.cameraHolder = Host.Make("Holder", look.transform).transform;
        look.diceWindowM = Host.Make("diceWindowM");
        look.diceWindowS = Host.Make("diceWindowS");
        look.diceWindowM.SetActive(cause == "diceWindowM");
        look.diceWindowS.SetActive(cause == "diceWindowS");
        if (cause == "L2" || cause == "R2") Host.Axis(cause + " button", 0.5f);
        float tilt = cause == "DeadZone" ? 0.1f : 1f;
        Host.Axis(StickX, tilt);
        Host.Axis(StickY, -tilt);
        Host.Run(50);
        bool turns = cause == "none";
        // 50 frames at 2° a frame give 100° of yaw, and pitch stops at 90.
        Assert.Equal(turns ? 100f : 0f, Yaw(look.transform), 3);
        Assert.Equal(turns ? 90f : 0f, Pitch(look.cameraHolder), 3);
        // The trigger line is logged every frame unless a dice window is active, whether or not
        // the stick turned.
        Assert.Equal(cause.StartsWith("dice") ? 0 : 50, Host.Log.Count(l => l.message.StartsWith("L2: ")));
        if (cause == "L2") Assert.True(Logged("L2: 0.5, R2: 0"));
    }

    // ---- J8 ----

    [Theory]
    [InlineData(typeof(ControllerInputDebug), "Axis 10", "[Axis Debug] Axis 10 = 0.5", 12, "[Button Debug] 押されたボタン: joystick button 12")]
    [InlineData(typeof(InputDetector), "JoystickAxis10", "Joystick Axis 10 の値: 0.5", 19, "Joystick Button 19 が押されたよ！")]
    [InlineData(typeof(debug), "Joystick Axis 10", "Joystick Axis 10: 0.5", 0, null)]
    [InlineData(typeof(debug), StickX, "右スティック横入力きた！: 0.5", 0, null)]
    public void DebugLoggersLogAxesPastDeadZoneAndButtonsOnPress(Type logger, string axis, string axisLog, int button, string buttonLog)
    {
        Host.Make("Debug", logger);
        // A -0.1 value inside the dead zone must not be logged.
        Host.Axis(axis, -0.1f);
        Host.Run();
        Host.Axis(axis, 0.5f);
        Host.Run(2);
        Assert.Equal(2, Count(axisLog));
        // Two frames at 0.5 log twice, and nothing else is logged.
        Assert.Equal(2, Host.Log.Count);
        if (buttonLog == null) return;
        Host.ClearAxis(axis);
        Host.Hold(KeyCode.JoystickButton0 + button);
        // A button held for three frames is logged only once, on the press.
        Host.Run(3);
        Assert.Equal(1, Count(buttonLog));
    }

    [Fact]
    public void InputUIControllerTriangleTogglesPreInventorySquareTurnsCube()
    {
        var ui = Host.Make("UI", typeof(InputUIController)).GetComponent<InputUIController>();
        ui.PreInventory = Host.Make("PreInventory");
        ui.PreMenu = Host.Make("PreMenu");
        ui.cube = Host.Make("Cube");
        Host.Run();
        Assert.False(ui.PreInventory.activeSelf || ui.PreMenu.activeSelf);
        Host.PressButton("Triangle button");
        Assert.True(ui.PreInventory.activeSelf);
        Assert.True(Logged("押された：△"));
        Host.PressButton("Triangle button");
        Assert.False(ui.PreInventory.activeSelf);
        Host.PressButton("Square button");
        // One Square press turns the cube from identity to Euler(10, 10, 10).
        Assert.True(Quaternion.Angle(Quaternion.Euler(10, 10, 10), ui.cube.transform.rotation) < 0.01f);
        Host.PressButton("Circle button");
        Host.PressButton("Cross button");
        Host.Press(KeyCode.JoystickButton19);
        Assert.True(Logged("押された：〇") && Logged("押された：✕") && Logged("押されたボタン: joystick button 19"));
    }

    [Fact]
    public void PrePanelStartsHiddenAndOpensAndClosesEachPanel()
    {
        var panel = Host.Make("Panels", typeof(PrePanel)).GetComponent<PrePanel>();
        panel.PreInventory = Host.Make("PreInventory");
        panel.PreMenu = Host.Make("PreMenu");
        Host.Run();
        // Start hides both panels, whatever their state when they were created.
        Assert.False(panel.PreInventory.activeSelf || panel.PreMenu.activeSelf);
        panel.OpenInventory();
        panel.OpenMenu();
        Assert.True(panel.PreInventory.activeSelf && panel.PreMenu.activeSelf);
        panel.CloseInventory();
        panel.CloseMenu();
        Assert.False(panel.PreInventory.activeSelf || panel.PreMenu.activeSelf);
    }

    // ---- J35 ----

    [Fact]
    public void ModeChangeSpaceAndCTogglesGM()
    {
        var mode = Host.Make("Mode", typeof(ModeChange)).GetComponent<ModeChange>();
        mode.GM = Host.Make("GM");
        Host.Run();
        Host.Press(KeyCode.C);
        Assert.True(mode.GM.activeSelf);
        Host.Hold(KeyCode.Space);
        Host.Press(KeyCode.C);
        Assert.False(mode.GM.activeSelf);
        Host.Press(KeyCode.C);
        Assert.True(mode.GM.activeSelf);
        Host.Release(KeyCode.Space);
        // Once Space is released and a frame has passed, C no longer changes the state.
        Host.Run();
        Host.Press(KeyCode.C);
        Assert.True(mode.GM.activeSelf);
    }

    [Fact]
    public void MouseCursorShowsCursorMiniCameraLooksDownFalseHides()
    {
        Host.Make("Cursor", typeof(MouseCursor));
        var player = Host.Make("Player");
        player.transform.rotation = Quaternion.Euler(20, 45, 30);
        var mini = Host.Make("MiniCamera", player.transform, typeof(Mini_camera));
        var hidden = Host.Make("Hidden", typeof(False));
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        Host.Run();
        Assert.False(Cursor.visible || hidden.activeSelf);
        // The mini camera points straight down in world space whatever the parent's rotation.
        Assert.True(Quaternion.Angle(Quaternion.Euler(90, 0, 0), mini.transform.rotation) < 0.01f);
        // The cursor stays hidden until M is pressed, which then shows and unlocks it.
        Host.Press(KeyCode.M);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }
}
