/*
 * Drives the title screen and fade scripts through Host's simulated input and time. The tests
 * assert on alpha values, selected UI objects, started cues and the active scene. Timings are
 * checked with ranges at midpoints and exact values at the ends, so the tests pin both fade
 * duration and final state.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J1 title screen and J2 fades.
public class TitleTests : EngineTest
{
    [Fact]
    public void StartButtonFadesPlaysAndLeavesTitle()
    {
        GameScenes.Register();
        Host.Load("Title");
        // Kept is marked DontDestroyOnLoad, yet it is expected to be gone after the move to
        // GameScene 1. The Unity-overloaded == null check at the end detects this.
        var kept = new GameObject("Kept");
        Object.DontDestroyOnLoad(kept);
        Host.Run();
        var button = GameObject.Find("Canvas/StartButton");
        var start = GameObject.Find("Sound").GetComponent<S_start>();
        var fade = button.GetComponent<SC>().targetImage.gameObject;
        Assert.Equal(new[] { 14 }, Host.CuesStarted);
        Assert.Same(button, EventSystem.current.currentSelectedGameObject);
        Assert.False(fade.activeSelf);

        // Right after Return, the title music has stopped and the start sound is playing. The fade
        // image has only just begun rising from transparent.
        Host.Press(KeyCode.Return);
        Assert.False(start.music.isPlaying);
        Assert.True(start.StartSFX.isPlaying);
        float alpha = fade.GetComponent<Image>().color.a;
        Assert.InRange(alpha, 0.01f, 0.1f);
        Host.RunSeconds(1f);
        Assert.Equal(1f, fade.GetComponent<Image>().color.a);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);

        // Full opacity is reached within the first second. The scene switch and cue 15 come only
        // after another 1.6 s, by which point the Sound object is gone.
        Host.RunSeconds(1.6f);
        Assert.Equal(new[] { 14, 15 }, Host.CuesStarted);
        Assert.Equal("GameScene 1", SceneManager.GetActiveScene().name);
        Assert.True(kept == null);
        Assert.Null(GameObject.Find("Sound"));
    }

    [Fact]
    public void ArrowKeyRestoresLostSelection()
    {
        GameScenes.Register();
        Host.Load("Title");
        Host.Run();
        EventSystem.current.SetSelectedGameObject(null);
        // LeftArrow does not restore a lost selection, while DownArrow reselects StartButton.
        Host.Press(KeyCode.LeftArrow);
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        Host.Press(KeyCode.DownArrow);
        Assert.Equal("StartButton", EventSystem.current.currentSelectedGameObject.name);
    }

    [Fact]
    public void SceneTransitionFadesInThenOutAndLoadsOnce()
    {
        int loads = 0;
        // Counting sceneLoaded events shows that the second ChangeScene call, made mid-fade,
        // neither restarts the fade (alpha stays near 0.5) nor triggers a second load.
        SceneManager.sceneLoaded += (scene, mode) => loads++;
        var transition = Host.Make("Fade", typeof(CanvasGroup), typeof(SceneTransition)).GetComponent<SceneTransition>();
        transition.fadeCanvasGroup = transition.GetComponent<CanvasGroup>();
        transition.nextSceneName = "Next";
        Host.Run();
        Assert.InRange(transition.fadeCanvasGroup.alpha, 0.98f, 1f);
        Host.RunSeconds(0.5f);
        Assert.InRange(transition.fadeCanvasGroup.alpha, 0.45f, 0.55f);
        Host.RunSeconds(0.6f);
        Assert.Equal(0f, transition.fadeCanvasGroup.alpha);

        transition.ChangeScene();
        Host.RunSeconds(0.5f);
        transition.ChangeScene();
        Assert.InRange(transition.fadeCanvasGroup.alpha, 0.45f, 0.55f);
        Host.RunSeconds(0.6f);
        Assert.Equal("Next", SceneManager.GetActiveScene().name);
        Host.RunSeconds(1f);
        Assert.Equal(1, loads);
    }

    [Fact]
    public void FadeinAddsGroupFadesAndHidesItself()
    {
        var panel = Host.Make("Panel", typeof(Fadein));
        Host.Run();
        var group = panel.GetComponent<CanvasGroup>();
        Assert.NotNull(group);
        // Alpha near 0.5 after one second implies a fade of roughly two seconds. The panel stays
        // active when alpha reaches 0 and is deactivated within the following half second.
        Host.RunSeconds(1f);
        Assert.InRange(group.alpha, 0.45f, 0.55f);
        Host.RunSeconds(1.1f);
        Assert.Equal(0f, group.alpha);
        Assert.True(panel.activeSelf);
        Host.RunSeconds(0.5f);
        Assert.False(panel.activeSelf);
    }
}
