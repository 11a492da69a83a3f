using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J7 controller inventory, J23 IMU pose and the dice rule text.
public class ControllerAndFilterTests : EngineTest
{
    /// The game scene's inventory as ItemList looks it up: "Slot/slotN/Image", the cursor, the use prompt,
    /// the description panel (icon first), the "can't use here" hint, Item1 and Item2 in the first two
    /// slots, the player with Shikai and a shadow ("kage" trigger) at shadowAt, and the pad handler, made
    /// before ItemList so that it reads each Circle press first, ItemList's own Update after it.
    static ItemList Inventory(Type handler, Vector3 shadowAt)
    {
        // Set only inside the builder, so it stays null until the scene is loaded and the builder
        // runs.
        ItemList list = null;
        Host.Scene("GameScene 1", () =>
        {
            var adx = Host.Make("ADXManager", typeof(S_ADXplayer));
            // The ADX manager gets the "Game" cues; the first test counts started cue 7 through
            // Host.CuesStarted.
            Host.Set(adx.GetComponent<S_ADXplayer>(), "cueReference", Host.Cues("Game"));
            var hint = Host.Make("HintPanel", Host.Make("ItemHatsuGet", typeof(Canvas)).transform, typeof(Image));
            Host.Make("Text", hint.transform, typeof(Text));
            var player = Host.Make("Player", typeof(Rigidbody), typeof(CapsuleCollider), typeof(Move_addC), typeof(Shikai));
            player.GetComponent<Move_addC>().enabled = false; // walking is another job
            var shikai = player.GetComponent<Shikai>();
            shikai.light = Host.Make("KageLight");
            shikai.light2 = Host.Make("DaizaLight");
            // The player's position is never set here, while shadowAt places this trigger:
            // Vector3.zero in the runs at the shadow, (0, 0, 50) in the run away from it.
            var kage = Host.Make("Kage", typeof(BoxCollider));
            kage.tag = "kage";
            kage.GetComponent<BoxCollider>().isTrigger = true;
            kage.transform.position = shadowAt;
            var pad = Host.Make("Controller", handler);
            Host.Set(pad.GetComponent(handler), "playerMove", player.GetComponent<Move_addC>());

            var canvas = Host.Make("Inventory", typeof(Canvas));
            var slots = Host.Make("Slot", typeof(RectTransform));
            list = Host.Make("ItemList", typeof(ItemList)).GetComponent<ItemList>();
            // kazu, columns and the three arrays all hold 3 entries; the first two slots hold
            // Item1 and Item2, the third is empty (null item, sl false).
            list.kazu = 3;
            list.columns = 3;
            list.slot = new GameObject[3];
            list.sloti = new Image[3];
            list.vector2s = new Vector2[3];
            list.prefabs = new List<GameObject> { Host.Prefab(() => new GameObject("Item1")), Host.Prefab(() => new GameObject("Item2")), Host.Prefab(() => new GameObject("Item3")) };
            list.items = new[] { list.prefabs[0], list.prefabs[1], null };
            list.sl = new[] { true, true, false };
            // Slots are named slot1 to slot3 (i + 1), while their sprites are icon0 to icon2.
            for (int i = 0; i < 3; i++)
                Host.Make("Image", Host.Make("slot" + (i + 1), slots.transform, typeof(RectTransform)).transform, typeof(Image)).GetComponent<Image>().sprite = Host.Sprite("icon" + i);
            list.toumei = Host.Sprite("toumei");
            list.inventory = canvas.GetComponent<Canvas>();
            list.now = Host.Make("Now", canvas.transform, typeof(Image));
            list.panelObject = Host.Make("UsePanel", canvas.transform, typeof(Image));
            list.tsukau = Host.Make("Tsukau", list.panelObject.transform, typeof(Text));
            // The two choices sit at y 20 and -20, so At on the marker Sentaku tells which one is
            // picked.
            list.tsukau.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 20f);
            list.tsukawanai = Host.Make("Tsukawanai", list.panelObject.transform, typeof(Text));
            list.tsukawanai.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -20f);
            list.sentaku = Host.Make("Sentaku", list.panelObject.transform, typeof(Image));
            list.panelObject.SetActive(false);
            list.getpanel = Host.Make("GetPanel", canvas.transform, typeof(Image));
            Host.Make("Icon", list.getpanel.transform, typeof(Image));
            list.item1bunsyo = Host.Make("Item1Text", list.getpanel.transform, typeof(Text));
            list.item2bunsyo = Host.Make("Item2Text", list.getpanel.transform, typeof(Text));
            list.item3bunsyo = Host.Make("Item3Text", list.getpanel.transform, typeof(Text));
            list.hintpanel = Host.Make("UseHint", canvas.transform, typeof(Text));
            list.hintbunsyp = Host.Make("Text", list.hintpanel.transform);
            list.hintText = list.hintpanel.GetComponent<Text>();
            // These start hidden, so the assertions that they are active show ItemList opening
            // them.
            foreach (var g in new[] { list.getpanel, list.item1bunsyo, list.item2bunsyo, list.item3bunsyo, list.hintpanel }) g.SetActive(false);
            list.shikai = shikai;
            list.ADXManager = adx;
            list.daiza1 = Host.Make("daiza1");
            list.daizatable = Host.Make("DaizaTable", typeof(CapsuleCollider));
        });
        Host.Load("GameScene 1");
        Host.Run(3);
        return list;
    }

    /// Holds a D-pad axis for three frames, then lets it go.
    static void Push(string axis, float value)
    {
        Host.Axis(axis, value);
        Host.Run(3);
        // After the release one more frame runs, so each Push leaves the axis at rest for a frame
        // before the next one.
        Host.ClearAxis(axis);
        Host.Run();
    }

    static Vector2 At(GameObject ui) => ui.GetComponent<RectTransform>().anchoredPosition;

    /// After a confirming Circle the use prompt is hidden and no longer choicing.
    static void AssertPromptClosed(ItemList list) => Assert.False(list.panelObject.activeSelf || Host.Get<bool>(list, "choicing"));

    /// <summary>
    /// Both handlers run the same steps; only where Share then Option leads differs, given as the
    /// scene name expected afterwards.
    /// </summary>
    [Theory]
    [InlineData(typeof(ControllerInputHandler), "Title")]
    [InlineData(typeof(ControllerInputHandler_nocamera), "GameScene 1")] // it has no return to the title
    public void PadOpensMovesDescribesUsesItem2AtShadowAndLeaves(Type handler, string sceneAfterShareOption)
    {
        var list = Inventory(handler, Vector3.zero);
        Host.PressButton("Triangle button");
        Assert.True(list.open && list.inventory.enabled);

        // Right, right, left is a net single step, expected to end at index 1, with the cursor
        // image moved under that slot and cue 7 started once per push.
        Push("D-Pad Horiziontal", 1f);
        Push("D-Pad Horiziontal", 1f);
        Push("D-Pad Horiziontal", -1f);
        Assert.Equal(1, list.nowIndex);
        Assert.Same(list.slot[1].transform, list.now.transform.parent);
        Assert.Equal(3, Host.CuesStarted.Count(c => c == 7));

        // Circle on Item2 shows its description and, together with it, the use prompt.
        Host.PressButton("Circle button");
        Assert.True(list.read && list.getpanel.activeSelf && list.item2bunsyo.activeSelf);
        Assert.True(list.panelObject.activeSelf);
        // E declines the prompt and leaves the description up; Circle closes it (and opens the
        // prompt), "don't use" and E decline again, and the next Circle shows the description.
        Host.Press(KeyCode.E);
        Host.PressButton("Circle button");
        Assert.False(list.read || list.getpanel.activeSelf);
        Push("D-Pad Vertical", -1f);
        Host.Press(KeyCode.E);
        Host.PressButton("Circle button");
        Assert.True(list.read && list.getpanel.activeSelf && list.panelObject.activeSelf);
        // Down (-1) puts the marker on "don't use" at y -20, up (1) puts it back on "use" at y 20.
        Push("D-Pad Vertical", -1f);
        Assert.Equal(At(list.tsukawanai), At(list.sentaku));
        Push("D-Pad Vertical", 1f);
        Assert.Equal(At(list.tsukau), At(list.sentaku));

        // Using Item2 at the shadow: the prompt and description close, daiza1 shows, the slot is
        // emptied to the toumei sprite and GoKage stays false.
        Host.PressButton("Circle button");
        AssertPromptClosed(list);
        Assert.False(list.read || list.getpanel.activeSelf || list.item2bunsyo.activeSelf);
        Assert.True(list.daiza1.activeSelf);
        Assert.Null(list.items[1]);
        Assert.Same(list.toumei, list.sloti[1].sprite);
        Assert.False(list.shikai.GoKage);

        // Share is held and a frame runs before Option is held; the active scene name then shows
        // whether the handler left for the title.
        Host.HoldButton("Share button");
        Host.Run();
        Host.HoldButton("Option button");
        Host.Run();
        Assert.Equal(sceneAfterShareOption, SceneManager.GetActiveScene().name);
    }

    // Away from a shadow "use" places nothing; "don't use" places nothing anywhere.
    [Theory]
    [InlineData(false, 1f)]
    [InlineData(true, -1f)]
    public void Item2StaysAwayFromShadowOrWhenDeclined(bool atShadow, float pick)
    {
        // The false case puts the shadow at (0, 0, 50), away from the player; the true case puts
        // it on the player's spot.
        var list = Inventory(typeof(ControllerInputHandler_nocamera), atShadow ? Vector3.zero : new Vector3(0f, 0f, 50f));
        Host.PressButton("Triangle button");
        Push("D-Pad Horiziontal", 1f);
        Host.PressButton("Circle button");
        // pick 1 moves the marker up to "use", -1 down to "don't use", as in the first test.
        Push("D-Pad Vertical", pick);
        Host.PressButton("Circle button");
        AssertPromptClosed(list);
        Assert.False(list.daiza1.activeSelf);
        Assert.Same(list.prefabs[1], list.items[1]);
        // GoKage is expected true only in the run at the shadow where Item2 was declined; using it
        // there, as the first test does, leaves it false.
        Assert.Equal(atShadow, list.shikai.GoKage);
    }

    static M5StickCBLEReceiver Sensor()
    {
        var sensor = Host.Make("M5StickC", typeof(M5StickCBLEReceiver)).GetComponent<M5StickCBLEReceiver>();
        Host.Run();
        return sensor;
    }

    [Fact]
    public void StillSensorTiltedThirtyDegreesTurnsObjectToThatTilt()
    {
        var sensor = Sensor();
        float tilt = 30f * Mathf.Deg2Rad;
        // Held still, the accelerometer reads gravity in the tilted sensor's own axes (in g).
        for (int i = 0; i < 300; i++) sensor.OnSensorDataReceived(0f, Mathf.Sin(tilt), Mathf.Cos(tilt), 0f, 0f, 0f);
        // sin 30° = 0.5 and cos 30° ≈ 0.866 put gravity in the y-z plane; after 300 samples the
        // pose is expected within 1° of 30° about x.
        Assert.InRange(Quaternion.Angle(Quaternion.AngleAxis(30f, Vector3.right), sensor.transform.rotation), 0f, 1f);
    }

    [Fact]
    public void SteadyTurnTurnsObjectByRateTimesTime()
    {
        var sensor = Sensor();
        // 45 °/s about the vertical for 100 samples of 0.02 s, level all the while.
        for (int i = 0; i < 100; i++) sensor.OnSensorDataReceived(0f, 0f, 1f, 0f, 0f, 45f);
        // 45 °/s over 100 × 0.02 s = 2 s gives 90°, expected about Vector3.forward within 0.5°, so
        // the third rate turns the object about its z axis.
        Assert.InRange(Quaternion.Angle(Quaternion.AngleAxis(90f, Vector3.forward), sensor.transform.rotation), 0f, 0.5f);
    }

    [Theory]
    [InlineData("firstroom", "10以下で成功")]
    [InlineData("Search", "目が小さいほど\nいいことが起きそうだ")]
    [InlineData("Shikai", "前の文")] // unlisted types leave the text
    public void RuleTextShowsCurrentDiceTypeOnFirstShowing(string type, string text)
    {
        var dice = Host.Make("DiceType", typeof(DiceType)).GetComponent<DiceType>();
        DiceSeikouJoken joken = null;
        Host.Build(() =>
        {
            joken = Host.Make("Joken", typeof(DiceSeikouJoken)).GetComponent<DiceSeikouJoken>();
            joken.bunsho = Host.Make("Bunsho", joken.transform, typeof(Text)).GetComponent<Text>();
            joken.bunsho.text = "前の文";
            // Built inactive, so setting dice.type first and only then calling SetActive(true)
            // makes that enabling the first showing.
            joken.gameObject.SetActive(false);
        });
        Host.Run();
        dice.type = type;
        joken.gameObject.SetActive(true);
        Assert.Equal(text, joken.bunsho.text);
    }
}
