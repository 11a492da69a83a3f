// What each scene holds, as the scene files would: the objects the scripts look up, with their fields
// set as the inspector would and blank art. Only "Title" and "GameScene 1" are made here: every other
// scene (the shadow puzzle, the ball maze, "Result", ...) loads empty.
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class GameScenes
{
    public static void Register()
    {
        Host.Scene("Title", Title);
        Host.Scene("GameScene 1", GameScene1);
    }

    /// The title: the ADX manager playing the title music, the start button and the fade image.
    public static void Title()
    {
        var adx = Host.Make("ADXManager", typeof(S_ADXplayer), typeof(S_ADXTitle));
        Host.Set(adx.GetComponent<S_ADXplayer>(), "cueReference", Host.Cues("Game"));
        Host.Set(adx.GetComponent<S_ADXTitle>(), "cueReference", Host.Cues("Game"));

        var sound = Host.Make("Sound", typeof(S_start));
        var start = sound.GetComponent<S_start>();
        start.music = sound.AddComponent<AudioSource>();
        start.music.clip = Host.Clip("TitleMusic", 60f);
        start.music.loop = true;
        start.music.Play();
        start.StartSFX = sound.AddComponent<AudioSource>();
        start.StartSFX.clip = Host.Clip("StartSFX", 1.5f);

        var canvas = Host.Make("Canvas", typeof(Canvas));
        var fade = Host.Make("Fade", canvas.transform, typeof(Image));
        fade.GetComponent<Image>().color = Color.black;
        var button = Host.Make("StartButton", canvas.transform, typeof(Image), typeof(Button), typeof(SC));
        var sc = button.GetComponent<SC>();
        sc.targetImage = fade.GetComponent<Image>();
        sc.Sound = sound;
        sc.nextSceneName = "GameScene 1";
        button.GetComponent<Button>().onClick.AddListener(start.gamestart);
        button.GetComponent<Button>().onClick.AddListener(sc.OnButtonPressed);

        var events = Host.Make("EventSystem", typeof(EventSystem), typeof(StageSelectController));
        events.GetComponent<StageSelectController>().firstButton = button.GetComponent<Button>();
    }

    /// The exploration scene, cut down to what its scripts need to start without error: the player and
    /// its camera, the SAN die and the search die with their windows, one searchable room holding an
    /// item, the inventory, a hazard and an enemy. They lie along +z from the player's start: the room
    /// from z 3 to 11 with the item at 8, the "down" hazard at 13 and the enemy at 22, looking back
    /// at where the player stands after the hazard.
    public static void GameScene1()
    {
        var adx = Host.Make("ADXManager", typeof(S_ADXplayer));
        Host.Set(adx.GetComponent<S_ADXplayer>(), "cueReference", Host.Cues("Game"));

        // The HUD: the SAN slider and gauge, the map image, the search point icons, the options menu.
        var ui = Host.Make("UI", typeof(Canvas));
        var sanSlider = Host.Make("SAN", ui.transform, typeof(Slider)).GetComponent<Slider>();
        sanSlider.maxValue = 50f;
        Host.Make("Image", ui.transform, typeof(Image));
        var gauge = Host.Make("Gauge", ui.transform, typeof(Image));
        var gagePrefab = Host.Prefab(() => Host.Make("Gage", typeof(Image)));
        var target = Host.Make("Target", ui.transform, typeof(Image));
        var stars = new List<Image>();
        for (int i = 0; i < 4; i++) stars.Add(Host.Make("Point" + (i + 1), ui.transform, typeof(Image)).GetComponent<Image>());
        var menu = Host.Make("Menu", ui.transform, typeof(Image));
        var kando = Host.Make("Kando", menu.transform, typeof(Slider));

        // The dice windows' cameras: the scripts find them by name and hide them.
        Host.Make("12DiceCamera_S", typeof(Camera));
        Host.Make("6DiceCamera_S", typeof(Camera));
        Host.Make("6DiceCamera_M", typeof(Camera));
        Host.Make("12DiceCamera_M", typeof(Camera));

        // The player: body, the holder that the stick pitches, its eye camera and the scripts on each.
        var player = Host.Make("Player", typeof(Rigidbody), typeof(BoxCollider), typeof(Player_move), typeof(SAN), typeof(Shikai));
        player.tag = "Player";
        player.transform.position = new Vector3(0f, 1f, 0f);
        var holder = Host.Make("Holder", player.transform);
        holder.transform.localPosition = new Vector3(0f, 0.6f, 0f);
        var eye = Host.Make("Main Camera", holder.transform, typeof(Camera), typeof(Player_camera), typeof(PlayerLook));
        eye.tag = "MainCamera";
        var move = player.GetComponent<Player_move>();
        var san = player.GetComponent<SAN>();
        var shikai = player.GetComponent<Shikai>();
        var cam = eye.GetComponent<Player_camera>();
        var look = eye.GetComponent<PlayerLook>();

        var meboshi = Host.Make("Meboshi", typeof(Meboshi)).GetComponent<Meboshi>();
        meboshi.mainCameraScript = cam;
        Host.Set(meboshi, "CanuseSprite", Host.Sprite("Star"));
        Host.Set(meboshi, "CannotSprite", Host.Sprite("Circle"));
        Host.Set(meboshi, "imageSlots", stars);

        // The dice, far off where only their window cameras see them. The search die's drag is high
        // enough that a spun die comes to rest.
        var sanDie = Host.Make("D12_S", typeof(Rigidbody), typeof(DiceRotate_S), typeof(Dicehantei));
        sanDie.transform.position = new Vector3(100f, 0f, 0f);
        var rotateS = sanDie.GetComponent<DiceRotate_S>();
        rotateS.SANScript = san;
        rotateS.diceHantei = sanDie.GetComponent<Dicehantei>();
        rotateS.diceTransform = sanDie.transform;
        rotateS.stopThresholdTime = 0.5f;
        rotateS.torquePower = 0.05f;
        sanDie.GetComponent<Rigidbody>().angularDrag = 5f;
        var searchDie = Host.Make("D12_M", typeof(Rigidbody), typeof(DiceRotate_M), typeof(Dicehantei));
        searchDie.transform.position = new Vector3(110f, 0f, 0f);
        searchDie.GetComponent<Rigidbody>().angularDrag = 5f;
        var rotateM = searchDie.GetComponent<DiceRotate_M>();
        rotateM.MeboshiScript = meboshi;
        rotateM.CameraScript = cam;
        rotateM.diceHantei = searchDie.GetComponent<Dicehantei>();
        rotateM.diceTransform = searchDie.transform;
        rotateM.stopThresholdTime = 0.5f;
        rotateM.torquePower = 0.05f;
        rotateM.shikai = shikai;
        Host.Make("DiceType", typeof(DiceType));

        // The hint panel Shikai finds, with its text as the first child.
        var hatsuGet = Host.Make("ItemHatsuGet", typeof(Canvas));
        var hint = Host.Make("HintPanel", hatsuGet.transform, typeof(Image));
        var hintText = Host.Make("Text", hint.transform, typeof(Text)).GetComponent<Text>();
        var hintBunsyo = Host.Make("Bunsyo", hint.transform, typeof(Image));

        // The inventory: three slots under "Slot", the cursor, the pickup panel and the use prompt.
        var canvas = Host.Make("Inventory", typeof(Canvas));
        var slots = Host.Make("Slot");
        for (int i = 0; i < 3; i++)
        {
            var slot = Host.Make("slot" + (i + 1), slots.transform, typeof(Image));
            slot.GetComponent<RectTransform>().anchoredPosition = new Vector2(-100f + 100f * i, 0f);
            Host.Make("Image", slot.transform, typeof(Image));
        }
        var getpanel = Host.Make("GetPanel", canvas.transform, typeof(Image));
        Host.Make("Icon", getpanel.transform, typeof(Image));
        var prompt = Host.Make("UsePanel", canvas.transform, typeof(Image));
        getpanel.SetActive(false);
        prompt.SetActive(false);
        var list = Host.Make("List", typeof(ItemList)).GetComponent<ItemList>();
        list.kazu = 3;
        list.columns = 3;
        list.slot = new GameObject[3];
        list.sloti = new Image[3];
        list.items = new GameObject[3];
        list.sl = new bool[3];
        list.vector2s = new Vector2[3];
        list.now = Host.Make("Now", canvas.transform, typeof(Image));
        list.toumei = Host.Sprite("Toumei");
        list.inventory = canvas.GetComponent<Canvas>();
        list.getpanel = getpanel;
        list.item1bunsyo = Host.Make("Item1Text", getpanel.transform, typeof(Text));
        list.item2bunsyo = Host.Make("Item2Text", getpanel.transform, typeof(Text));
        list.item3bunsyo = Host.Make("Item3Text", getpanel.transform, typeof(Text));
        list.item1bunsyo.SetActive(false);
        list.item2bunsyo.SetActive(false);
        list.item3bunsyo.SetActive(false);
        list.panelObject = prompt;
        list.tsukau = Host.Make("Tsukau", prompt.transform, typeof(Text));
        list.tsukawanai = Host.Make("Tsukawanai", prompt.transform, typeof(Text));
        list.sentaku = Host.Make("Sentaku", prompt.transform, typeof(Image));
        list.hintpanel = hint;
        list.hintbunsyp = hintBunsyo;
        list.hintText = hintText;
        list.prefabs = new List<GameObject>
        {
            Host.Prefab(() => Host.Make("Item1")),
            Host.Prefab(() => Host.Make("Item2")),
            Host.Prefab(() => Host.Make("Item3")),
        };
        list.shikai = shikai;
        list.CameraScript = cam;
        list.ADXManager = adx;
        list.daiza1 = Host.Make("daiza1");
        list.daiza2 = Host.Make("daiza2");
        list.daizatable = Host.Make("daizatable", typeof(CapsuleCollider));
        list.daizatable.transform.position = new Vector3(-20f, 1f, 0f);

        // The player's scripts, wired as the inspector would.
        move.SANScript = san;
        move.MeboshiScript = meboshi;
        move.list = list;
        move.shikai = shikai;
        move.playercam = cam;
        move.rayOriginTransform = eye.transform;
        san.diceRotate_S = rotateS;
        san.diceHantei = rotateS.diceHantei;
        san.CameraScript = cam;
        san.gagePrefab = gagePrefab;
        san.gageParent = gauge.GetComponent<RectTransform>();
        san.targetImage = target.GetComponent<Image>();
        shikai.bunsyo = hintBunsyo;
        shikai.light = Host.Make("KageLight", typeof(Light));
        shikai.light2 = Host.Make("DaizaLight", typeof(Light));
        shikai.playercam = cam;
        cam.playerBody = player.transform;
        cam.Panel = menu;
        cam.slider = kando;
        cam.lookSkript = look;
        cam.sanScript = san;
        cam.meboshiScript = meboshi;
        cam.itemScript = list;
        cam.shikai = shikai;
        look.playerBody = player.transform;
        look.cameraHolder = holder.transform;
        look.cameraScript = cam;
        look.meboshiScript = meboshi;
        look.sanScript = san;

        // The searchable room: its trigger, and two objects whose second child is what a search finds.
        var room = Host.Make("Room1", typeof(BoxCollider), typeof(RoomMeboshi), typeof(RoomHantei));
        room.transform.position = new Vector3(0f, 1f, 7f);
        room.transform.localScale = new Vector3(6f, 3f, 8f);
        room.GetComponent<BoxCollider>().isTrigger = true;
        var roomMeboshi = room.GetComponent<RoomMeboshi>();
        foreach (var (name, x) in new[] { ("Shelf", -2f), ("Desk", 2f) })
        {
            var thing = Host.Make(name);
            thing.transform.position = new Vector3(x, 1f, 9f);
            Host.Make(name + "Model", thing.transform);
            Host.Make(name + "Clue", thing.transform).SetActive(false);
            roomMeboshi.gameObjects.Add(thing);
        }
        Host.Make("GameObject", typeof(RoomMeboshi));

        // The item: its prompt is the first child, its light the second.
        var item = Host.Make("Item1 (1)", typeof(BoxCollider), typeof(Item));
        item.tag = "item";
        item.transform.position = new Vector3(0f, 1f, 8f);
        item.GetComponent<BoxCollider>().isTrigger = true;
        Host.Make("Prompt", item.transform, typeof(Text)).SetActive(false);
        Host.Make("Light", item.transform, typeof(Light)).SetActive(false);
        var itemScript = item.GetComponent<Item>();
        itemScript.iname = "Stone";
        itemScript.Image = Host.Sprite("Stone");
        itemScript.panel = hint;
        itemScript.bunsyo = hintBunsyo;
        itemScript.buntext = hintText;
        itemScript.Shikai = shikai;

        // The hazard, then the enemy looking back at where the player stops on it.
        var down = Host.Make("Hazard", typeof(BoxCollider));
        down.tag = "down";
        down.transform.position = new Vector3(0f, 1f, 13f);
        down.GetComponent<BoxCollider>().isTrigger = true;
        var enemy = Host.Make("Enemy", typeof(BoxCollider), typeof(Enemy));
        enemy.tag = "Enemy";
        enemy.transform.position = new Vector3(0f, 1f, 22f);
        enemy.transform.rotation = Quaternion.LookRotation(Vector3.back);
        enemy.GetComponent<Enemy>().player = player.transform;
        enemy.GetComponent<Enemy>().SANScript = san;
    }
}
