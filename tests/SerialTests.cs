/*
 * Runs the serial-port readers with the real SerialPort against devices that Host.Sensor opens
 * under COM names. Reading happens on background threads, so WaitFor polls in wall-clock time for
 * up to five seconds, optionally running frames, and Received waits until
 * BluetoothManager.Instance reports a given line. The dice and SAN scripts then read that manager,
 * or their own port, while frames run. Scenes are made object by object without Host.Build, and
 * most tests end by checking that quitting or destroying the reader leaves every sensor unused;
 * Dispose quits even when an assertion throws.
 */
using System;
using System.Linq;
using System.Threading;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J21 serial link, J22 serial trackers, J12 SAN die over Bluetooth and J15 search die over
// Bluetooth, all through the real SerialPort reading the sensor stand-in linked as ./COMn.
public class SerialTests : EngineTest, IDisposable
{
    // Quits first, so that a manager closes its port and ends its read thread even when a test fails.
    public new void Dispose() { Host.Quit(); base.Dispose(); }

    /// The sensor on COM3, streaming these lines.
    static SerialDevice Sensor(params string[] lines)
    {
        // The lines are queued on the device before any reader opens the port.
        var sensor = Host.Sensor("COM3");
        sensor.Send(lines);
        return sensor;
    }

    /// <summary>
    /// Only makes the manager; its port scan runs in the frames that Received and WaitFor drive.
    /// </summary>
    static BluetoothManager Manager() => Host.Make("BluetoothManager", typeof(BluetoothManager)).GetComponent<BluetoothManager>();

    /// Waits in wall-clock time (running frames if asked) for what the sensor's lines lead to.
    static void WaitFor(Func<bool> done, bool frames = false)
    {
        // A 5 s deadline checked every 5 ms; the final assert rechecks done, so a timeout fails
        // the test instead of returning quietly.
        var end = DateTime.Now.AddSeconds(5);
        for (; !done() && DateTime.Now < end; Thread.Sleep(5))
            if (frames) Host.Run();
        Assert.True(done());
    }

    // Frames go on meanwhile, as in the game, so that a scan that missed the first line is retried.
    static void Received(string line) => WaitFor(() => BluetoothManager.Instance.GetLatestData() == line, frames: true);

    /// <summary>
    /// Matches type and message exactly, so the log strings below must match word for word.
    /// </summary>
    static bool Logged(LogType type, string message) => Host.Log.Contains((type, message));

    static void QuitClosesPorts(params SerialDevice[] sensors) { Host.Quit(); Assert.All(sensors, s => Assert.False(s.InUse)); }

    /// <summary>
    /// Destroy takes effect at the end of a frame, hence the Run before checking the close log and
    /// the released port.
    /// </summary>
    static void DestroyClosesPort(Component script, SerialDevice sensor)
    {
        UnityEngine.Object.Destroy(script.gameObject);
        Host.Run();
        Assert.True(Logged(LogType.Log, "Serial port closed."));
        Assert.False(sensor.InUse);
    }

    static void Slots(MonoBehaviour points) =>
        Host.Set(points, "imageSlots", Enumerable.Range(0, 4).Select(i => Host.Make("Slot" + i, typeof(Image)).GetComponent<Image>()).ToList());

    static GameObject[] Images(string name, int count) => Enumerable.Range(0, count).Select(i => Host.Make(name + i)).ToArray();

    static void Adx() => Host.Set(Host.Make("ADXManager", typeof(S_ADXplayer)).GetComponent<S_ADXplayer>(), "cueReference", Host.Cues("Game"));

    // The main camera's look script (J5) only has isActive set here, so it stays off.
    static Player_camera Camera() { var look = Host.Make("Main Camera", typeof(Player_camera)).GetComponent<Player_camera>(); look.enabled = false; return look; }

    static Shikai MakeShikai()
    {
        // The hint panel path matches the one Explore builds in the other test file.
        Host.Make("Text", Host.Make("HintPanel", Host.Make("ItemHatsuGet").transform).transform, typeof(Text));
        var shikai = Host.Make("Shikai", typeof(Shikai)).GetComponent<Shikai>();
        shikai.light = Host.Make("Light");
        shikai.light2 = Host.Make("Light2");
        return shikai;
    }

    /// A room with one searchable object whose second child is still hidden.
    static RoomMeboshi Room(string name)
    {
        // Each room is searchable and has one shelf whose second child, Hidden, starts inactive;
        // Revealed reads that child.
        var room = Host.Make(name, typeof(RoomMeboshi)).GetComponent<RoomMeboshi>();
        room.dekiru = true;
        var shelf = Host.Make(name + "Shelf");
        Host.Make("Seen", shelf.transform);
        Host.Make("Hidden", shelf.transform).SetActive(false);
        room.gameObjects.Add(shelf);
        return room;
    }

    static bool Revealed(RoomMeboshi room) => room.gameObjects[0].transform.GetChild(1).gameObject.activeSelf;

    // ---- J21 ----

    [Fact]
    public void ManagerFindsTheSendingPortAndKeepsTheNewestTrimmedLine()
    {
        // COM2 is open but silent and COM5 sends a padded line; the manager settles on COM5, logs
        // a line for each port and keeps the latest line with spaces trimmed.
        using var quiet = Host.Sensor("COM2");
        using var sensor = Host.Sensor("COM5");
        sensor.Send("  90.79,-1.26 ");
        var manager = Manager();
        Received("90.79,-1.26");
        Assert.True(Logged(LogType.Log, "COM2はデータが来ていないわ"));
        Assert.True(Logged(LogType.Log, "データ受信ありのポートを開いたわ！: COM5"));
        // A newer line replaces the stored one.
        sensor.Send("41.73,47.53");
        Received("41.73,47.53");
        // A second manager object is destroyed on its first frame, and the first stays the
        // Instance.
        var second = Host.Make("BluetoothManager", typeof(BluetoothManager));
        Host.Run();
        Assert.True(second == null);
        Assert.Same(manager, BluetoothManager.Instance);
        QuitClosesPorts(quiet, sensor);
    }

    [Fact]
    public void ManagerReconnectsAfterThreeSecondsOfSilence()
    {
        using var sensor = Sensor("90.79,-1.26");
        Manager();
        Received("90.79,-1.26");
        WaitFor(() => Logged(LogType.Log, "ポート接続に成功したわ！"), frames: true);
        // After the success log the sensor goes quiet; 3.2 s of wall time passes the 3 s limit,
        // and one frame logs the reconnect warning.
        sensor.Silence();
        Thread.Sleep(3200);
        Host.Run();
        Assert.True(Logged(LogType.Warning, "データが3秒以上届いていないわ！再接続するわ！"));
        // The silent port holds the scan 200 ms; the frame does not wait for it.
        Assert.False(Logged(LogType.Log, "COM3はデータが来ていないわ"));
        // The rescan finds no data, logs the retry warning and releases the port; a new line and
        // 1.1 s of frames let the retry connect, giving a second success log.
        WaitFor(() => Logged(LogType.Warning, "接続できなかったわ！1秒後に再試行するわ！"), frames: true);
        Assert.False(sensor.InUse);
        sensor.Send("27.27,-15.08");
        Host.RunSeconds(1.1f);
        Received("27.27,-15.08");
        WaitFor(() => Host.Log.Count(l => l.message == "ポート接続に成功したわ！") == 2, frames: true);
        QuitClosesPorts(sensor);
    }

    // ---- J22 ----

    [Fact]
    public void DodecahedronTrackerLogsTheTopFaceAndSkipsMalformedLines()
    {
        // Rolled 90° the die has face 2's normal (0.894, 0.447, 0) nearest up.
        using var sensor = Sensor("ROLL:90,PITCH:0,YAW:0", "ROLL:x,PITCH:0,YAW:0", "ROLL:1,PITCH:2");
        // This tracker opens its own port, not the manager's; the ROLL:x line is logged as a parse
        // failure, and the line without YAW is not asserted on.
        var tracker = Host.Make("Dice", typeof(DodecahedronDiceTracker)).GetComponent<DodecahedronDiceTracker>();
        Host.Run();
        Assert.True(Logged(LogType.Log, "Serial port opened!"));
        WaitFor(() => Logged(LogType.Log, "上面の面は 2 面よ！"), frames: true);
        Assert.True(Logged(LogType.Warning, "データ解析失敗！"));
        DestroyClosesPort(tracker, sensor);
    }

    [Fact]
    public void TrsTurnsTheTargetFromTheFirstLineAndEnterTakesANewZero()
    {
        // The first line is recorded as the initial pose, and later readings turn the target
        // relative to it.
        using var sensor = Sensor("ROLL:1,PITCH:2,YAW:3");
        var trs = Host.Make("TRS", typeof(TRS)).GetComponent<TRS>();
        var model = Host.Make("Model").transform;
        trs.targetObject = model;
        WaitFor(() => Logged(LogType.Log, "初期姿勢を記録したわ！"), frames: true);
        sensor.Send("ROLL:5.5,PITCH:2,YAW:3", "ROLL:bad,PITCH:2,YAW:3");
        // Worked: roll 5.5 against 1 is 4.5, shown as -45 degrees about x, so each unit is 10
        // degrees with the sign flipped; the bad line logs a parse failure and leaves the angle.
        WaitFor(() => Quaternion.Angle(model.rotation, Quaternion.Euler(-45, 0, 0)) < 1, frames: true);
        Assert.Contains(Host.Log, l => l.message.StartsWith("データの解析に失敗したわ"));
        sensor.Send("ROLL:5.5,PITCH:2,YAW:3");
        Host.Run(2);
        // Return takes the current reading as the new zero, bringing the model back to identity
        // over the frames that follow.
        Host.Press(KeyCode.Return);
        Thread.Sleep(60);
        Host.RunSeconds(3f);
        Assert.True(Logged(LogType.Log, "New zero position set!"));
        Assert.True(Quaternion.Angle(model.rotation, Quaternion.identity) < 1);
        // Yaw 6 against 3 is 3 units, shown as -30 degrees about y under the new zero.
        sensor.Send("ROLL:5.5,PITCH:2,YAW:6");
        WaitFor(() => Quaternion.Angle(model.rotation, Quaternion.Euler(0, -30, 0)) < 1, frames: true);
        DestroyClosesPort(trs, sensor);
    }

    [Fact]
    public void ObjectTrackerFollowsTheManagerResetsOnRAndFreezesWhenStopped()
    {
        // This tracker reads the manager's latest line instead of opening a port; the first
        // reading it receives becomes its initial pose.
        using var sensor = Sensor("ROLL:10,PITCH:20,YAW:30");
        Manager();
        var tracker = Host.Make("Tracker", typeof(ObjectTracker)).GetComponent<ObjectTracker>();
        var model = Host.Make("Model").transform;
        tracker.target = model;
        Received("ROLL:10,PITCH:20,YAW:30");
        Host.Run();
        Assert.True(Logged(LogType.Log, "初期姿勢を記録したわ！"));
        sensor.Send("ROLL:12,PITCH:20,YAW:33");
        Received("ROLL:12,PITCH:20,YAW:33");
        // Worked: roll up 2 and yaw up 3 give -2 about x and +3 about y, one degree per unit here;
        // it is checked only after 120 frames.
        Host.Run(120);
        Assert.True(Quaternion.Angle(model.rotation, Quaternion.Euler(-2, 3, 0)) < 0.1f);
        // R returns the model to identity; a malformed line then leaves it there, and after
        // StopTracking a valid new reading is ignored too.
        Host.Press(KeyCode.R);
        Host.RunSeconds(2f);
        Assert.True(Quaternion.Angle(model.rotation, Quaternion.identity) < 0.1f);
        sensor.Send("ROLL:oops,PITCH:20,YAW:40");
        Received("ROLL:oops,PITCH:20,YAW:40");
        Host.Run(60);
        Assert.True(Quaternion.Angle(model.rotation, Quaternion.identity) < 0.1f);
        tracker.StopTracking();
        sensor.Send("ROLL:30,PITCH:20,YAW:33");
        Received("ROLL:30,PITCH:20,YAW:33");
        Host.Run(60);
        Assert.True(Quaternion.Angle(model.rotation, Quaternion.identity) < 0.1f);
        QuitClosesPorts(sensor);
    }

    // ---- J12 ----

    static (SANB sanb, DiceRotate_SB die) SanbScene()
    {
        // Named objects as in Sanb of the other test file, but built without Host.Build; the die
        // gets 13 images, index 0 shown before a face is confirmed and again after closing.
        Adx();
        Host.Make("Player").tag = "Player";
        Host.Make("12Dise_S");
        var ui = Host.Make("UI");
        Host.Make("Image", ui.transform, typeof(Image));
        Host.Make("SAN", ui.transform, typeof(Slider));
        var sanb = Host.Make("SANManager", typeof(SANB)).GetComponent<SANB>();
        sanb.gagePrefab = Host.Prefab(() => Host.Make("Gage", typeof(Image)));
        sanb.gageParent = Host.Make("Gages", ui.transform, typeof(RectTransform)).GetComponent<RectTransform>();
        sanb.mainCameraScript = Camera();
        var die = Host.Make("12Dice_SB", typeof(DiceRotate_SB)).GetComponent<DiceRotate_SB>();
        die.SANBScript = sanb;
        die.diceImages = Images("DiceImage", 13);
        sanb.diceRotate_SB = die;
        return (sanb, die);
    }

    [Fact]
    public void SanDieOverBluetoothCostsSanOnceForAFaceHeldOneSecond()
    {
        // The reading must stay on one face for a second: at 0.9 s image 0 still shows and SAN is
        // 50; by 1.1 s image 5 shows and 3 points are gone, matching face 5 above 40 in the
        // mouse-die bands.
        using var sensor = Sensor("140.27,44.74");
        Manager();
        var (sanb, die) = SanbScene();
        Received("140.27,44.74");
        Host.Press(KeyCode.P);
        Host.RunSeconds(0.9f);
        Assert.True(die.diceImages[0].activeSelf);
        Assert.Equal(50, sanb.San);
        Host.RunSeconds(0.2f);
        Assert.True(die.diceImages[5].activeSelf);
        Assert.Equal(47, sanb.San);
        Assert.Equal(new[] { 22 }, Host.CuesStarted);
        // Another second costs nothing more; a click closes the window, which Find no longer
        // returns, and resets the images to index 0.
        Host.RunSeconds(1f);
        Assert.Equal(47, sanb.San);
        Host.Click();
        Assert.False(sanb.dicewindow_S);
        Assert.Null(GameObject.Find("12Dise_S"));
        Assert.True(die.diceImages[0].activeSelf);
        QuitClosesPorts(sensor);
    }

    [Theory]
    [InlineData(50, "-152.44,14.23", 49)] // 4 above 40: XS
    [InlineData(50, "41.73,47.53", 45)]   // 10 above 40: M
    [InlineData(35, "41.73,47.53", 27)]   // 10 at 31-40: L
    [InlineData(35, "89.44,-61.37", 32)]  // 6 at 31-40: S
    [InlineData(20, "-92.91,63.1", 15)]   // 7 at 30 or below: M
    [InlineData(20, "-91,0.39", 10)]      // 12: XL
    public void SanDieLossFollowsTheBandOfSanAndFace(int san, string line, int left)
    {
        using var sensor = Sensor(line);
        Manager();
        var (sanb, _) = SanbScene();
        // SAN is set only after the reading has arrived and a frame has run, so the die opens with
        // the case's value. Worked: SAN 35 with face 10 is the 31-40 band and costs 8, leaving 27.
        Received(line);
        Host.Run();
        sanb.San = san;
        Host.Press(KeyCode.P);
        Host.RunSeconds(1.2f);
        Assert.Equal(left, sanb.San);
        QuitClosesPorts(sensor);
    }

    static (SAN1 san, DevSan dev, GameObject enemy) DevSanScene(BluetoothManager manager)
    {
        // SAN1 starts at 100; the enemy is a trigger tagged down at the origin, where the player's
        // box collider also sits, so contact begins in the first frames.
        Adx();
        var san = Host.Make("SAN", typeof(SAN1)).GetComponent<SAN1>();
        san.sanSlider = Host.Make("SANSlider", typeof(Slider)).GetComponent<Slider>();
        san.cameraWindow_S = Host.Make("12Dise_S");
        san.mainCameraScript = Camera();
        var loss = Host.Make("12Dice_S1", typeof(DiceRotate_S1)).GetComponent<DiceRotate_S1>();
        loss.SANScript = san;
        var player = Host.Make("Player", typeof(Rigidbody), typeof(BoxCollider), typeof(RotateWithArrowKeys), typeof(DevSan));
        var dev = player.GetComponent<DevSan>();
        dev.bluetoothManager = manager;
        dev.diceCanvas = Host.Make("DiceCanvas");
        dev.waitingImage = Host.Make("Waiting", dev.diceCanvas.transform);
        dev.diceFaceImages = Images("Face", 12);
        dev.diceRotateScript = loss;
        dev.playerControlScript = player.GetComponent<RotateWithArrowKeys>();
        var enemy = Host.Make("Enemy", typeof(BoxCollider));
        enemy.tag = "down";
        enemy.GetComponent<BoxCollider>().isTrigger = true;
        return (san, dev, enemy);
    }

    [Fact]
    public void DevSanOpensOnContactAndAFaceSteadyThreeSecondsCostsSan()
    {
        using var sensor = Sensor("-28.6,17.41");
        var (san, dev, enemy) = DevSanScene(Manager());
        Received("-28.6,17.41");
        // Two frames bring contact: the dice canvas and its waiting image show, and arrow-key
        // control is off.
        Host.Run(2);
        Assert.True(dev.diceCanvas.activeSelf);
        Assert.True(dev.waitingImage.activeSelf);
        Assert.False(dev.playerControlScript.enabled);
        // Held steady for three seconds, the reading costs 10, from 100 to 90, and shows image 10;
        // two seconds later the canvas closes, the enemy is deactivated and control returns, with
        // no second loss.
        Host.RunSeconds(3.1f);
        Assert.Equal(90, san.San);
        Assert.True(dev.diceFaceImages[10].activeSelf);
        Assert.Equal(new[] { 24 }, Host.CuesStarted);
        Host.RunSeconds(2f);
        Assert.False(dev.diceCanvas.activeSelf);
        Assert.False(enemy.activeSelf);
        Assert.True(dev.playerControlScript.enabled);
        Assert.Equal(90, san.San);
        QuitClosesPorts(sensor);
    }

    [Theory]
    [InlineData(100, "-152.44,14.23", 92)] // 4: L
    [InlineData(100, "152.63,-15.99", 97)] // 2: S
    [InlineData(5, "-28.6,17.41", 0)]      // 11: XL, not below 0
    [InlineData(100, "0,-80", 100)]        // over 35 from every face: never confirms
    public void DevSanLossByFaceNotBelowZeroAndFarReadingsNeverConfirm(int san, string line, int left)
    {
        // Five seconds covers the three-second hold; cue 24 starts only in the cases where SAN
        // changed, and SAN 5 stops at 0 rather than going negative.
        using var sensor = Sensor(line);
        var (san1, dev, _) = DevSanScene(Manager());
        Received(line);
        Host.Run();
        san1.San = san;
        Host.RunSeconds(5f);
        Assert.Equal(left, san1.San);
        Assert.Equal(left != san, Host.CuesStarted.Contains(24));
        QuitClosesPorts(sensor);
    }

    // ---- J15 ----

    [Fact]
    public void SearchDieOverBluetoothSpendsAStoneAndGivesEveryRoomItsHantei()
    {
        // MeboshiB gets four slots; R opens the canvas with the zero image, and after 1.1 s with
        // the reading held, image 9 shows, one point is spent and both rooms are revealed.
        using var sensor = Sensor("41.73,47.53");
        Manager();
        Adx();
        var rooms = new[] { Room("Room1"), Room("Room2") };
        var stones = Host.Make("MeboshiB", typeof(MeboshiB)).GetComponent<MeboshiB>();
        Slots(stones);
        var die = Host.Make("12Dice_MB", typeof(DiceRotate_MB)).GetComponent<DiceRotate_MB>();
        die.meboshiB = stones;
        die.shikai = MakeShikai();
        die.diceCanvas = Host.Make("DiceCanvas_M");
        die.zeroImageObj = Host.Make("Zero");
        die.faceImageObjects = Images("Face", 12);
        Received("41.73,47.53");
        Host.Press(KeyCode.R);
        Assert.True(die.diceCanvas.activeSelf);
        Assert.True(die.zeroImageObj.activeSelf);
        Host.RunSeconds(1.1f);
        Assert.True(die.faceImageObjects[9].activeSelf);
        Assert.Equal(3, stones.SSpoint);
        Assert.True(rooms.All(Revealed));
        Assert.Equal(new[] { 12, 12 }, Host.CuesStarted);
        // A second later the canvas closes; with no points left, R does not open it.
        Host.RunSeconds(1f);
        Assert.False(die.diceCanvas.activeSelf);
        stones.SSpoint = 0;
        Host.Press(KeyCode.R);
        Assert.False(die.diceCanvas.activeSelf);
        QuitClosesPorts(sensor);
    }

    [Fact]
    public void DiceControllerOpensForAPointAndAFaceSteadyThreeSecondsGivesHantei()
    {
        using var sensor = Sensor("27.27,-15.08");
        var manager = Manager();
        Adx();
        Host.Make("12DiceCamera_M");
        var meboshi = Host.Make("Meboshi", typeof(Meboshi)).GetComponent<Meboshi>();
        meboshi.mainCameraScript = Camera();
        Slots(meboshi);
        var room = Room("Room");
        var dice = Host.Make("DiceController", typeof(DiceController)).GetComponent<DiceController>();
        dice.bluetoothManager = manager;
        dice.meboshiScript = meboshi;
        dice.shikaiScript = MakeShikai();
        dice.roomMeboshi = room;
        dice.diceCanvas = Host.Make("DiceCanvas");
        dice.waitingImage = Host.Make("Waiting");
        dice.diceFaceImages = Images("Face", 12);
        Received("27.27,-15.08");
        // Two R presses open and shut the canvas again; by the third, which shows the waiting
        // image, two of the four points are gone.
        Host.Press(KeyCode.R);
        Host.Press(KeyCode.R);
        Assert.False(dice.diceCanvas.activeSelf);
        Host.Press(KeyCode.R);
        Assert.True(dice.waitingImage.activeSelf);
        Assert.Equal(2, meboshi.SSpoint);
        // Held for three seconds, the reading reveals the room and shows image 8, with cues 12
        // then 24; two seconds later the canvas closes.
        Host.RunSeconds(3.1f);
        Assert.True(Revealed(room));
        Assert.True(dice.diceFaceImages[8].activeSelf);
        Assert.Equal(new[] { 12, 24 }, Host.CuesStarted);
        Host.RunSeconds(2f);
        Assert.False(dice.diceCanvas.activeSelf);
        QuitClosesPorts(sensor);
    }
}
