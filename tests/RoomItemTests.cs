/*
 * Builds an exploration scene in code through the Host helper, then drives it with player moves,
 * clicks, key presses, controller axes and die faces to test room search, item pickup and the
 * inventory. Build creates every object inside one Host.Build callback and then runs the host
 * once. The shared fields point at the pieces the assertions read, so they only hold values after
 * Build. Go, Roll, Pick and Choose bundle the input sequences the tests repeat. Tests check object
 * activity, shown text, slot contents and the list of cues started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// J16 room search, J17 items and J18 inventory, on the pieces of the exploration scene they use.
public class RoomItemTests : EngineTest
{
    /// <summary>
    /// Build assigns all of these; the two placement tests that skip Build must not read them.
    /// </summary>
    GameObject player, window, hintPanel, itemPanel;
    Text hint, itemText;
    Shikai shikai;
    ItemList list;
    DiceType dicet;
    Meboshi meboshi;
    Player_camera cam;
    /// <summary>
    /// all starts with tokatsu true, and the dice-type test expects it to be false inside any room
    /// trigger and true again at x 0; search is the RoomMeboshi on the search room trigger.
    /// </summary>
    RoomMeboshi all, search;
    Item stone, stone2, kari;
    Kogen kogen;

    // The player starts at x 0, outside everything. Items at x 10, 20, 30 (kogen), 40 (KariObject); the
    // shadow and pedestal triggers at 50 and 60; the search room at 100, the first room at 200 and the
    // shadow room at 300. The look script is there for its flags only (J5's tests run it).
    void Build()
    {
        // Every object is created inside this callback, and Host.Run at the end steps the scene
        // once before any test input.
        Host.Build(() =>
        {
            // The cue reference is assigned by field name through Host.Set rather than by direct
            // assignment.
            var adx = Host.Make("ADXManager", typeof(S_ADXplayer));
            Host.Set(adx.GetComponent<S_ADXplayer>(), "cueReference", Host.Cues("Game"));
            dicet = Host.Make("DiceType", typeof(DiceType)).GetComponent<DiceType>();
            all = Host.Make("GameObject", typeof(RoomMeboshi)).GetComponent<RoomMeboshi>();
            all.tokatsu = true;
            cam = Host.Make("Main Camera", typeof(Player_camera)).GetComponent<Player_camera>();
            // The camera script stays disabled; tests still read and set its isMenuOpen and
            // AnyOpen members directly.
            cam.enabled = false;
            // The dice-rule test parents its rule Text under this window object.
            window = Host.Make("12DiceCamera_M");
            meboshi = Host.Make("Meboshi", typeof(Meboshi)).GetComponent<Meboshi>();
            meboshi.mainCameraScript = cam;
            // The hint text is a child of HintPanel, and tests read hint.text and
            // hintPanel.activeSelf.
            hintPanel = Host.Make("HintPanel", Host.Make("ItemHatsuGet").transform, typeof(Image));
            hint = Host.Make("Text", hintPanel.transform, typeof(Text)).GetComponent<Text>();
            // The Rigidbody and BoxCollider let the room and item triggers notice the player, and
            // the "Player" tag is set just after.
            player = Host.Make("Player", typeof(Rigidbody), typeof(BoxCollider), typeof(Shikai));
            player.tag = "Player";
            shikai = player.GetComponent<Shikai>();
            (shikai.bunsyo, shikai.playercam) = (hint.gameObject, cam);
            (shikai.light, shikai.light2) = (Host.Make("KageLight"), Host.Make("DaizaLight"));
            // Go(50) is expected to switch on shikai.light, and Go(60) to switch it off and switch
            // on shikai.light2.
            Trigger("Kage", 50).tag = "kage";
            Trigger("Daiza", 60).tag = "daiza";
            // Each of the six rocks gets child 0 "Shown" and an inactive child 1 "Hidden";
            // Revealed counts rocks whose child 1 is active, so the count starts at 0.
            search = Trigger("Room", 100, typeof(RoomMeboshi), typeof(RoomHantei)).GetComponent<RoomMeboshi>();
            for (int i = 0; i < 6; i++)
            {
                var rock = Host.Make("Rock" + i, search.transform);
                Host.Make("Shown", rock.transform);
                Host.Make("Hidden", rock.transform).SetActive(false);
                search.gameObjects.Add(rock);
            }
            // The first room gets all as its rm.
            Trigger("FirstRoom", 200, typeof(FirstRoom)).GetComponent<FirstRoom>().rm = all;
            // The shadow room's KageHint uses the RoomMeboshi on its own object.
            var kage = Trigger("KageRoom", 300, typeof(RoomMeboshi), typeof(KageHint));
            kage.GetComponent<KageHint>().rm = kage.GetComponent<RoomMeboshi>();

            // One item panel and text are shared by every item and by kogen, so only one
            // description can show at a time.
            itemPanel = Host.Make("ItemPanel", typeof(Image));
            itemText = Host.Make("Text", itemPanel.transform, typeof(Text)).GetComponent<Text>();
            stone = MakeItem("Item1 (1)", 10);
            stone2 = MakeItem("Item1 (2)", 20);
            // kogen is an ordinary item at x 30 with a MeshRenderer and a Kogen component added.
            kogen = MakeItem("kogen", 30, typeof(MeshRenderer), typeof(Kogen)).GetComponent<Kogen>();
            (kogen.panel, kogen.bunsyo, kogen.buntext) = (itemPanel, itemText.gameObject, itemText);
            (kogen.gate, kogen.shikai) = (Host.Make("Gate"), shikai);
            kari = MakeItem("KariObject", 40);

            // Six slots in three columns form a two-row grid: S moves from 0 to 3, and D stops at
            // 5 even after seven presses.
            list = Host.Make("List", typeof(ItemList)).GetComponent<ItemList>();
            (list.kazu, list.columns) = (6, 3);
            (list.slot, list.sloti, list.items, list.sl) = (new GameObject[6], new Image[6], new GameObject[6], new bool[6]);
            // Each slot's use-panel position is (100 * i, -80); the use-prompt test expects the
            // panel at vector2s[0] when slot 0 is selected.
            list.vector2s = Enumerable.Range(0, 6).Select(i => new Vector2(100 * i, -80)).ToArray();
            var slots = Host.Make("Slot");
            for (int i = 0; i < 6; i++)
            {
                // Slot images sit at x 100 * i under parents named slot1 to slot6; the hover test
                // expects slot 4's cursor at (400, 0).
                var image = Ui("Image", 100 * i, 0, true, Host.Make("slot" + (i + 1), slots.transform).transform);
                image.AddComponent<SlotHoverDetector>().slotIndex = i;
            }
            // The cursor starts at the origin, and the cursor tests expect it to be parented under
            // the current slot.
            list.now = Ui("Now", 0, 0, true);
            list.toumei = Host.Sprite("toumei");
            list.inventory = Host.Make("Inventory", typeof(Canvas)).GetComponent<Canvas>();
            // The use panel starts hidden, with Use at y 20 and DontUse and Choice at y -20.
            list.panelObject = Ui("UsePanel", 0, 0, false);
            (list.tsukau, list.tsukawanai, list.sentaku) = (Ui("Use", 0, 20, true), Ui("DontUse", 0, -20, true), Ui("Choice", 0, -20, true));
            // Child 0 of getpanel is the Icon whose sprite the pickup tests compare with the
            // item's image.
            list.getpanel = Ui("GetPanel", 0, 0, false);
            Ui("Icon", 0, 0, true, list.getpanel.transform);
            (list.item1bunsyo, list.item2bunsyo, list.item3bunsyo) = (Ui("Item1Text", 0, 0, false), Ui("Item2Text", 0, 0, false), Ui("Item3Text", 0, 0, false));
            // Prefab order decides what a slot holds: stone fills a slot with prefabs[0], kogen
            // with prefabs[1] and KariObject with prefabs[2].
            list.prefabs = new[] { "Item1", "Item2", "Item3" }.Select(n => Host.Prefab(() => Host.Make(n))).ToList();
            (list.kogen, list.shikai, list.CameraScript, list.ADXManager) = (kogen, shikai, cam, adx);
            (list.daiza1, list.daiza2) = (Host.Make("daiza1"), Ui("daiza2", 0, 0, false));
            list.hintpanel = Ui("UseHint", 0, 0, false);
            list.hintbunsyp = Host.Make("Text", list.hintpanel.transform);
            list.hintText = list.hintpanel.AddComponent<Text>();
            // The table sits at x -100, apart from every trigger, and the placement test expects
            // its collider to be disabled after the first placement.
            list.daizatable = Host.Make("DaizaTable", typeof(CapsuleCollider));
            list.daizatable.transform.position = new Vector3(-100f, 0f, 0f);
        });
        Host.Run();
    }

    /// <summary>
    /// The BoxCollider always comes first so the GetComponent calls below find it; the 5-unit cube
    /// reaches 2.5 either side of x, so the triggers at 50, 60, 100, 200 and 300 never overlap.
    /// </summary>
    static GameObject Trigger(string name, float x, params Type[] components)
    {
        var go = Host.Make(name, components.Prepend(typeof(BoxCollider)).ToArray());
        go.transform.position = new Vector3(x, 0f, 0f);
        go.GetComponent<BoxCollider>().isTrigger = true;
        go.GetComponent<BoxCollider>().size = new Vector3(5f, 5f, 5f);
        return go;
    }

    /// <summary>
    /// The component list becomes SphereCollider, Item and then any extras, so every item has a
    /// trigger sphere and an Item script.
    /// </summary>
    Item MakeItem(string name, float x, params Type[] more)
    {
        var item = Host.Make(name, more.Prepend(typeof(Item)).Prepend(typeof(SphereCollider)).ToArray()).GetComponent<Item>();
        item.tag = "item";
        item.transform.position = new Vector3(x, 0f, 0f);
        item.GetComponent<SphereCollider>().isTrigger = true;
        // Child 0 is the prompt that the trigger test expects to show when the player stands at
        // the item; child 1 is a light; both start hidden.
        Host.Make("Prompt", item.transform).SetActive(false);
        Host.Make("Light", item.transform).SetActive(false);
        (item.iname, item.Image, item.Shikai) = (name, Host.Sprite(name), shikai);
        (item.panel, item.bunsyo, item.buntext) = (itemPanel, itemText.gameObject, itemText);
        return item;
    }

    /// <summary>
    /// GetComponent&lt;RectTransform&gt; relies on the added Image bringing a RectTransform with
    /// it.
    /// </summary>
    static GameObject Ui(string name, float x, float y, bool active, Transform parent = null)
    {
        var go = Host.Make(name, parent, typeof(Image));
        go.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The player is placed at (x, 0, 0) and the host steps four times, so trigger enter and exit
    /// callbacks run before the caller asserts.
    /// </summary>
    void Go(float x)
    {
        player.transform.position = new Vector3(x, 0f, 0f);
        Host.Run(4);
    }

    // The search die hands its face to every room, as DiceRotate_M does.
    static void Roll(int face)
    {
        // Every RoomMeboshi gets the face, including all and the shadow room, so each room's own
        // state decides whether the roll does anything.
        foreach (var room in Object.FindObjectsOfType<RoomMeboshi>()) room.Hantei(face);
    }

    /// <summary>
    /// Child index 1 is the "Hidden" object added in Build.
    /// </summary>
    int Revealed() => search.gameObjects.Count(g => g.transform.GetChild(1).gameObject.activeSelf);

    // What Shikai does on a click at an item, then the click that closes a first pickup's panel.
    static void Pick(Item item)
    {
        // The click after running closes the get panel of a first pickup; for a later pickup no
        // panel opens.
        item.GetItem();
        Host.Run();
        Host.Click();
    }

    /// <summary>
    /// E opens the use panel, the answer key picks an option (the tests use W for Use), and the
    /// second E confirms it.
    /// </summary>
    static void Choose(KeyCode answer)
    {
        Host.Press(KeyCode.E);
        Host.Press(answer);
        Host.Press(KeyCode.E);
    }

    // ---- J16 room search ----

    [Fact]
    public void RollInSearchRoomRevealsHiddenObjectsUntilHidden()
    {
        // Walking into the search room sets the dice type, a roll reveals rocks and plays cue 12,
        // and Hihyouji hides them again.
        Build();
        Go(100);
        Assert.Equal("Search", dicet.type);
        Roll(9);
        Assert.Equal(2, Revealed());
        Assert.Equal(new[] { 12 }, Host.CuesStarted);
        // Face 1 reveals all six rocks.
        Roll(1);
        Assert.Equal(6, Revealed());
        search.Hihyouji();
        Assert.Equal(0, Revealed());
        // After leaving the room dekiru is false, and a roll changes nothing.
        Go(0);
        Assert.False(search.dekiru);
        Roll(1);
        Assert.Equal(0, Revealed());
    }

    /// <summary>
    /// Lower faces reveal more rocks: 11 reveals one, 2 reveals all six, and 4 and 3 both reveal
    /// five.
    /// </summary>
    [Theory]
    [InlineData(11, 1)]
    [InlineData(10, 2)]
    [InlineData(8, 3)]
    [InlineData(6, 4)]
    [InlineData(4, 5)]
    [InlineData(3, 5)]
    [InlineData(2, 6)]
    public void HigherRollRevealsFewer(int face, int count)
    {
        Build();
        Go(100);
        Roll(face);
        Assert.Equal(count, Revealed());
    }

    [Theory]
    [InlineData("gone", 100, 5, "もう何もないようだ", "他の部屋を見たほうが良さそうだ")]
    [InlineData("found", 100, 5, "新しいものは何も見当たらなかった…", null)]
    [InlineData("", 200, 5, "別の部屋につながっていそうな通路がある", null)]
    [InlineData("", 0, 5, "ここで使っても何もなさそうだ", null)]
    [InlineData("", 300, 10, "2つの台座のようなものが見える", null)]
    [InlineData("", 300, 9, "2つの台座のようなものと\n壁の奥に影のようなものが見える", null)]
    [InlineData("", 300, 5, "2つの台座のようなものと\n壁の奥に影のようなものが見える", null)]
    [InlineData("", 300, 4, "2つの台座のようなものと\n壁の奥に影のようなものが見える", "影を作るには光と\nそれを遮るものが必要だろう")]
    public void RollShowsRoomHintAfterClick(string rocks, float x, int face, string text, string then)
    {
        Build();
        // "gone" disables every rock, and "found" turns on every hidden child so no rock is left
        // to reveal; an empty string leaves them as built.
        foreach (var rock in search.gameObjects)
            if (rocks == "gone") rock.SetActive(false);
            else if (rocks == "found") rock.transform.GetChild(1).gameObject.SetActive(true);
        Go(x);
        Roll(face);
        Host.Run();
        // The hint panel stays closed after the roll until the first click.
        Assert.False(hintPanel.activeSelf);
        Host.Click();
        Assert.Equal(text, hint.text);
        // After each text the test waits a second before clicking; a second text shows only in the
        // two cases that give one, and no cue is expected in any case.
        Host.RunSeconds(1f);
        Host.Click();
        if (then != null)
        {
            Assert.Equal(then, hint.text);
            Host.RunSeconds(1f);
            Host.Click();
        }
        Assert.False(hintPanel.activeSelf);
        Assert.Empty(Host.CuesStarted);
    }

    /// <summary>
    /// Face 10 in the shadow room gives the one-line hint, faces 9 and 5 give the longer one, and
    /// face 4 adds a second text after it.
    /// </summary>
    [Theory]
    [InlineData(100, "Search", "目が小さいほど\nいいことが起きそうだ")]
    [InlineData(200, "firstroom", "10以下で成功")]
    [InlineData(300, "kageroom", "9以下で成功\n4以下でさらに成功")]
    [InlineData(0, "None", "ここで使っても\n何もなさそうだ")]
    public void RoomTriggerSetsDiceTypeAndTheRuleShown(float x, string type, string rule)
    {
        Build();
        var text = Host.Make("Rule", window.transform, typeof(Text), typeof(DiceSeikouJoken)).GetComponent<Text>();
        text.GetComponent<DiceSeikouJoken>().bunsho = text;
        // Its first showing runs OnEnable before Start (issue 5 mends it); later showings are checked here.
        meboshi.dicewindow_M = true;
        // Opening and closing the window once means the rule check below covers a later showing.
        Host.Run();
        Host.Log.Clear();
        meboshi.dicewindow_M = false;
        Host.Run();

        Go(x);
        Assert.Equal(type, dicet.type);
        // x == 0 is true only in the "None" case, so tokatsu must be false inside each room
        // trigger.
        Assert.Equal(x == 0, all.tokatsu);
        meboshi.dicewindow_M = true;
        Host.Run();
        Assert.Equal(rule, text.text);
        Go(0);
        Assert.Equal("None", dicet.type);
        Assert.True(all.tokatsu);
    }

    /// <summary>
    /// junban 1 takes the set ending in kogen and junban 2 the set ending in KariObject; objects
    /// made beforehand are found by name.
    /// </summary>
    [Theory]
    [InlineData(1, "Item1 (1)|Item1 (2)|Item1 (3)|Item1 (4)|kogen")]
    [InlineData(2, "Item1 (5)|Item1 (6)|Item1 (7)|Item1 (8)|KariObject")]
    public void ItemYobuRegistersItsSetAndMovesIt(int junban, string names)
    {
        var objects = names.Split('|').Select(n => Host.Make(n)).ToArray();
        var room = Host.Make("Room", typeof(RoomMeboshi)).GetComponent<RoomMeboshi>();
        var yobu = Host.Make("Yobu", typeof(ItemYobu)).GetComponent<ItemYobu>();
        (yobu.junban, yobu.rm) = (junban, room);
        yobu.transforms = new List<Transform> { Host.Make("P0").transform, Host.Make("P1").transform };
        yobu.transforms[0].position = new Vector3(1, 2, 3);
        yobu.transforms[1].position = new Vector3(4, 5, 6);
        // Nothing calls Build here, so one run starts only these objects.
        Host.Run();
        // The room's list must hold exactly the five objects in name order, and only the first two
        // are moved to the two transforms.
        Assert.Equal(objects, room.gameObjects);
        Assert.Equal(new Vector3(1, 2, 3), objects[0].transform.position);
        Assert.Equal(new Vector3(4, 5, 6), objects[1].transform.position);
    }

    [Fact]
    public void ObjYobuAndRaandomPositionPlaceObjects()
    {
        var lost = Host.Make("Otoshimono");
        var spot = Host.Make("Spot", typeof(ObjYobu));
        spot.GetComponent<ObjYobu>().objname = "Otoshimono";
        spot.transform.position = new Vector3(5, 0, 1);
        var targets = Enumerable.Range(0, 4).Select(i => Host.Make("T" + i)).ToList();
        for (int i = 0; i < 4; i++) targets[i].transform.position = new Vector3(i, 0, 0);
        // targets is set by name through Host.Set.
        Host.Set(Host.Make("Shuffle", typeof(RaandomPosition)).GetComponent<RaandomPosition>(), "targets", targets);
        // A fixed seed makes the shuffle repeatable, so the check that the order changed does not
        // fail at random.
        UnityEngine.Random.InitState(3);
        Host.Run();
        // The object named by objname is moved to the spot's position.
        Assert.Equal(new Vector3(5, 0, 1), lost.transform.position);
        // The x values must still be exactly 0 to 3, shuffled among the four targets and not in
        // their first order.
        Assert.Equal(new float[] { 0, 1, 2, 3 }, targets.Select(t => t.transform.position.x).OrderBy(v => v));
        Assert.NotEqual(new float[] { 0, 1, 2, 3 }, targets.Select(t => t.transform.position.x));
    }

    // ---- J17 items ----

    [Fact]
    public void ItemTriggerPromptsAndClickPicksItUp()
    {
        // The first pickup plays cue 26, puts prefabs[0] and the stone's sprite in slot 0, and
        // shows the get panel with the item text, and a click closes it.
        Build();
        Go(10);
        Assert.True(stone.transform.GetChild(0).gameObject.activeSelf);
        Host.Click();
        Assert.False(stone.gameObject.activeSelf);
        Assert.Same(list.prefabs[0], list.items[0]);
        Assert.Same(stone.Image, list.sloti[0].sprite);
        Assert.Equal(new[] { 26 }, Host.CuesStarted);
        Assert.True(list.item1bunsyo.activeSelf);
        Assert.Same(stone.Image, list.getpanel.transform.GetChild(0).GetComponent<Image>().sprite);
        Host.Click();
        Assert.False(list.getpanel.activeSelf);
        Assert.False(shikai.setsumei);
    }

    [Theory]
    [InlineData("", true)]
    [InlineData("window", false)]
    [InlineData("inventory", false)]
    [InlineData("menu", false)]
    public void CirclePicksUpUnlessSomethingIsOpen(string open, bool picked)
    {
        // Picking is expected only when the dice window, the inventory and the menu are all
        // closed.
        Build();
        Go(10);
        meboshi.dicewindow_M = open == "window";
        cam.isMenuOpen = open == "menu";
        if (open == "inventory") Host.Press(KeyCode.Tab);
        Host.Run();
        Host.PressButton("Circle button");
        Assert.Equal(picked, !stone.gameObject.activeSelf);
    }

    /// <summary>
    /// Stone cases: face 9 shows the full text and 10 the vague one, or 1 and 12 when kagi is set.
    /// At kogen, face 3 shows the full text and 2 the vague one.
    /// </summary>
    [Theory]
    [InlineData(10, false, 9, "詳しく見たところ、\nただの石であることが分かった")]
    [InlineData(10, false, 10, "ただの石のようだが、\n詳しいことはわからない…")]
    [InlineData(10, true, 1, "取っ手のようなものが見える\n回して見ると良いかもしれない")]
    [InlineData(10, true, 12, "不思議な形のオブジェだ")]
    [InlineData(30, false, 3, "詳しく見たところ、\n光源になりそうな石であることがわかった")]
    [InlineData(30, false, 2, "少し光って見えるが、\n一見ただの石のようだ")]
    public void ResultTextShowsAfterDiceWindowClosesUntilClick(float x, bool kagi, int face, string text)
    {
        Build();
        stone.kagi = kagi;
        Go(x);
        meboshi.dicewindow_M = true;
        Host.Run();
        // At x 30 the kogen trigger sets kogenhit, so the kogen roll method is used instead of
        // Kekka.
        if (shikai.kogenhit) shikai.Kogenmeboshi(face);
        else shikai.Kekka(face);
        Host.Run();
        // The result stays hidden while the dice window is open and appears two steps after it
        // closes.
        Assert.False(itemPanel.activeSelf);
        meboshi.dicewindow_M = false;
        Host.Run(2);
        Assert.True(itemPanel.activeSelf);
        Assert.Equal(text, itemText.text);
        // At kogen the description flag is setsumei; for the stone the list's open flag is
        // expected.
        Assert.True(shikai.kogenhit ? shikai.setsumei : list.open);
        Host.Click();
        Assert.False(itemPanel.activeSelf);
        Assert.False(list.open);
    }

    [Fact]
    public void KogenGetOpensGateAndShowsTwoTexts()
    {
        Build();
        // The coroutine is started directly, and setsumei is expected to be set before any step
        // runs.
        kogen.StartCoroutine(kogen.KogenGet());
        Assert.True(shikai.setsumei);
        // After about a second the gate is hidden and the first text shows; a click shows the
        // second, and a click after another second closes everything and hides kogen.
        Host.RunSeconds(1.1f);
        Assert.False(kogen.gate.activeSelf);
        Assert.Equal("どこかで使えるかもしれない", itemText.text);
        Host.Click();
        Assert.Equal("探索を続けよう", itemText.text);
        Host.RunSeconds(1f);
        Host.Click();
        Assert.False(itemPanel.activeSelf);
        Assert.False(shikai.setsumei);
        Assert.False(kogen.gameObject.activeSelf);
    }

    [Fact]
    public void ShadowAndPedestalLightUpAndEShowsPedestalHint()
    {
        // At the shadow trigger E shows two texts in turn, each closed by a click a second later.
        Build();
        Go(50);
        Assert.True(shikai.light.activeSelf);
        Host.Press(KeyCode.E);
        Assert.Equal("もう片方の台座と\n壁にある影のようなものが気になる", hint.text);
        Host.RunSeconds(1f);
        Host.Click();
        Assert.Equal("この台座の上に\n何か置けるかもしれない", hint.text);
        Host.RunSeconds(1f);
        Host.Click();
        Assert.False(hintPanel.activeSelf);

        // Moving to the pedestal switches light off and light2 on.
        Go(60);
        Assert.False(shikai.light.activeSelf);
        Assert.True(shikai.light2.activeSelf);
        // The text is cleared so the assertion below proves that E wrote it again.
        hint.text = "";
        Host.Press(KeyCode.E);
        Assert.Equal("この台座の上に\n何か置けるかもしれない", hint.text);
    }

    // ---- J18 inventory ----

    [Fact]
    public void TabAndSquareOpenAndCloseWithCuesUnlessAHintShows()
    {
        // Tab opens the inventory, Square closes it, and Tab does nothing while a description
        // shows.
        Build();
        Host.Press(KeyCode.Tab);
        // Open means the list flag, the inventory canvas, the camera's AnyOpen and the get panel
        // all at once.
        Assert.True(list.open && list.inventory.enabled && cam.AnyOpen && list.getpanel.activeSelf);
        Host.PressButton("Square button");
        Assert.False(list.open || list.inventory.enabled || cam.AnyOpen || list.getpanel.activeSelf);
        shikai.setsumei = true;
        Host.Press(KeyCode.Tab);
        Assert.False(list.open);
        // Only cue 5 for opening and cue 6 for closing are expected; the ignored Tab plays
        // nothing.
        Assert.Equal(new[] { 5, 6 }, Host.CuesStarted);
    }

    [Theory]
    [InlineData(KeyCode.D, 1, 1)]
    [InlineData(KeyCode.D, 7, 5)]
    [InlineData(KeyCode.A, 1, 0)]
    [InlineData(KeyCode.S, 1, 3)]
    [InlineData(KeyCode.S, 3, 5)]
    [InlineData(KeyCode.W, 1, 0)]
    public void KeysMoveCursorWithinSlots(KeyCode key, int presses, int index)
    {
        Build();
        Host.Press(KeyCode.Tab);
        // Each press plays cue 7, even when the cursor is already at an edge: seven D presses give
        // seven cues but stop at slot 5.
        for (int i = 0; i < presses; i++) Host.Press(key);
        Assert.Equal(index, list.nowIndex);
        Assert.Same(list.slot[index].transform, list.now.transform.parent);
        Assert.Equal(presses, Host.CuesStarted.Count(c => c == 7));
    }

    [Fact]
    public void DpadMovesOneSlotPerPushWithDescription()
    {
        Build();
        Pick(stone);
        Host.Press(KeyCode.Tab);
        // Holding the axis for three steps moves only one slot, so a second move needs the axis to
        // return to 0 first.
        Host.Axis("Axis 6", -1f);
        Host.Run(3);
        Assert.Equal(1, list.nowIndex);
        Assert.False(list.item1bunsyo.activeSelf);
        Host.Axis("Axis 6", 0f);
        Host.Run();
        // Moving back to slot 0 shows the stone's description and icon again, while the empty slot
        // 1 hides it.
        Host.Axis("Axis 6", 1f);
        Host.Run();
        Assert.Equal(0, list.nowIndex);
        Assert.True(list.item1bunsyo.activeSelf);
        Assert.Same(stone.Image, list.getpanel.transform.GetChild(0).GetComponent<Image>().sprite);
        Host.Axis("Axis 6", 0f);
        // Axis 7 at +1 moves down a row (0 to 3) and at -1 moves back up; with the two horizontal
        // moves this gives four cue 7s.
        Host.Axis("Axis 7", 1f);
        Host.Run();
        Assert.Equal(3, list.nowIndex);
        Host.Axis("Axis 7", -1f);
        Host.Run();
        Assert.Equal(0, list.nowIndex);
        Assert.Equal(4, Host.CuesStarted.Count(c => c == 7));
    }

    [Fact]
    public void UsePromptAtSlotAndRefusalHintUntilClick()
    {
        // Picking kogen puts prefabs[1] in slot 0.
        Build();
        Pick(kogen.GetComponent<Item>());
        Assert.False(kogen.gameObject.activeSelf);
        Host.Press(KeyCode.Tab);
        Host.Press(KeyCode.E);
        Assert.True(list.panelObject.activeSelf);
        Assert.Equal(list.vector2s[0], list.panelObject.GetComponent<RectTransform>().anchoredPosition);
        // Pressing S and then E with the panel open closes it, with cue 23 last.
        Host.Press(KeyCode.S);
        Host.Press(KeyCode.E);
        Assert.False(list.panelObject.activeSelf);
        Assert.Equal(23, Host.CuesStarted.Last());

        // Use at x 0, away from the pedestals, plays cue 28 and shows the refusal hint.
        Choose(KeyCode.W);
        Assert.Equal(28, Host.CuesStarted.Last());
        Assert.True(list.hintpanel.activeSelf);
        Assert.Equal("ここでは使えないようだ", list.hintText.text);
        // E does not reopen the panel while the hint shows, and the item stays in slot 0.
        Host.Press(KeyCode.E);
        Assert.False(list.panelObject.activeSelf);
        Host.RunSeconds(1f);
        Host.Click();
        Assert.False(list.hintpanel.activeSelf);
        Assert.Same(list.prefabs[1], list.items[0]);

        // "Use" on an empty slot is refused the same way.
        Host.Press(KeyCode.D);
        // Slot 1 is empty, and using it plays cue 28 too.
        Choose(KeyCode.W);
        Assert.Equal(28, Host.CuesStarted.Last());
    }

    [Fact]
    public void PlacingBothItemsLoadsNextSceneAfterOneSecond()
    {
        // kogen fills slot 0 and KariObject fills slot 1.
        Build();
        Pick(kogen.GetComponent<Item>());
        Pick(kari);
        Go(50);
        Host.Press(KeyCode.Tab);
        // Use at the shadow trigger places slot 0: daiza1 shows, the slot goes back to the blank
        // sprite and the table's collider turns off, with cue 27.
        Choose(KeyCode.W);
        Assert.True(list.daiza1.activeSelf);
        Assert.Same(list.toumei, list.sloti[0].sprite);
        Assert.False(list.sl[0]);
        Assert.False(list.daizatable.GetComponent<CapsuleCollider>().enabled);
        Assert.Equal(27, Host.CuesStarted.Last());

        // The second item is placed at the pedestal trigger, count reaches 2 and the inventory
        // closes.
        Go(60);
        Host.Press(KeyCode.D);
        Choose(KeyCode.W);
        Assert.True(list.daiza2.activeSelf);
        Assert.Equal(2, list.count);
        Assert.False(list.open || list.inventory.enabled);
        // The scene must not have changed at 0.9 seconds and must be "kagegame" by 1.1.
        Host.RunSeconds(0.9f);
        Assert.NotEqual("kagegame", SceneManager.GetActiveScene().name);
        Host.RunSeconds(0.2f);
        Assert.Equal("kagegame", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LaterPickupsPlayCue4AndFillNextSlotAndObjectHaitchiDropsOne()
    {
        // The first pickup plays cue 26 and opens the get panel; the second plays cue 4, opens no
        // panel and fills the next slot.
        Build();
        Pick(stone);
        stone2.GetItem();
        Host.Run();
        Assert.False(list.getpanel.activeSelf);
        Pick(kari);
        Assert.Equal(new[] { 26, 4, 26 }, Host.CuesStarted);
        Assert.Equal(new[] { list.prefabs[0], list.prefabs[0], list.prefabs[2] }, list.items.Take(3));
        Assert.Equal(new[] { stone.Image, stone2.Image, kari.Image }, list.sloti.Take(3).Select(i => i.sprite));

        // ObjectHaitchi drops slot 0's prefab as a clone and clears that slot.
        list.ObjectHaitchi();
        var drop = GameObject.Find("Item1(Clone)").transform.position;
        // The clone must land at y 1 with a whole-number x between -3 and 2.
        Assert.True(drop.y == 1f && drop.x >= -3f && drop.x <= 2f && drop.x == Mathf.Round(drop.x));
        Assert.Same(list.toumei, list.sloti[0].sprite);
        Assert.False(list.sl[0] || list.items[0] != null);
    }

    [Fact]
    public void HoverMovesCursorOnlyWhileOpen()
    {
        Build();
        var image = list.slot[4];
        // Hovering before Tab leaves the cursor at the origin; after Tab it moves to slot 4 at
        // (400, 0).
        Host.PointerEnter(image);
        Assert.Equal(Vector2.zero, list.now.GetComponent<RectTransform>().anchoredPosition);
        Host.Press(KeyCode.Tab);
        Host.PointerEnter(image);
        Assert.Equal(new Vector2(400, 0), list.now.GetComponent<RectTransform>().anchoredPosition);
    }

    [Fact]
    public void FuruiSceneManagerLogsSlots()
    {
        Build();
        // Only slot 0 is filled by hand, so the other five are expected to log a warning that
        // mentions null.
        list.items[0] = list.prefabs[0];
        Host.Make("Manager", typeof(FuruiSceneManager));
        Host.Run();
        var logged = Host.Log.Select(l => l.message).ToList();
        Assert.Contains("ItemList found = List (ItemList)", logged);
        Assert.Contains("items[0] = Item1 (UnityEngine.GameObject)", logged);
        Assert.Contains("items[1] = ", logged);
        Assert.Equal(5, Host.Log.Count(l => l.type == LogType.Warning && l.message.Contains("null")));
    }
}
