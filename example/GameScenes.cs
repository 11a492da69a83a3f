// What each scene holds, as the scene files would: the objects the scripts look up, with their fields
// set as the inspector would and blank art. Scenes not named here load empty.
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class GameScenes
{
    public static void Register()
    {
        Host.Scene("Title", Title);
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
}
