/*
 * Exercises the game's sound scripts through Host. Cue-playing ADX components are checked against
 * the list of cue numbers Host records as started. AudioSource-based scripts are checked against
 * the clips Host reports as played on each source. Each test builds objects, runs frames or
 * seconds, and asserts on that record, so the assertions read the cumulative history rather than
 * the latest event.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// J31 sound cues and J32 audio sources.
public class SoundTests : EngineTest
{
    static GameObject Adx(params System.Type[] scripts)
    {
        // Builds an ADXManager object and points every MonoBehaviour on it at the "Game" cue set.
        // This happens before any Host.Run, so the scripts already hold the reference when they
        // first update.
        var go = Host.Make("ADXManager", scripts);
        foreach (var script in go.GetComponents<MonoBehaviour>()) Host.Set(script, "cueReference", Host.Cues("Game"));
        return go;
    }

    [Fact]
    public void EachPlayerMethodStartsItsCue()
    {
        var player = Adx(typeof(S_ADXplayer)).GetComponent<S_ADXplayer>();
        Host.Run();
        // Order matters here. The methods are invoked in this order, and the expected cue list is
        // compared element by element with Host.CuesStarted, so swapping two entries changes the
        // expected sequence. ADX_ and ADX_OptionClose are both expected to start cue 0.
        var cues = new (string method, int cue)[]
        {
            ("ADX_", 0), ("ADX_PlayTitleMusic", 14), ("ADX_GameStart", 15), ("ADX_OptionOpen", 29), ("ADX_OptionClose", 0),
            ("ADX_GoDice", 9), ("ADX_GoDice_San", 20), ("ADX_Dice_Good", 12), ("ADX_Dice_Bad", 21), ("ADX_Dice_Safe", 22),
            ("ADX_Find", 24), ("ADX_GetItem", 4), ("ADX_GetItem_first", 26), ("ADX_InventoryOpen", 5), ("ADX_InventoryUI_Move", 7),
            ("ADX_InventoryUI_Decide", 23), ("ADX_InventoryUI_Back", 6), ("ADX_UseSuccess", 27), ("ADX_UseMiss", 28),
            ("ADX_MiniPazzleStart", 19), ("ADX_MiniPazzleClear", 18), ("ADX_SmallDoor", 32), ("ADX_BigDoor", 33), ("ADX_GameClear", 31),
        };
        // Reflection calls each public method by name. A misspelled name makes GetMethod return
        // null, and the Invoke call then throws.
        foreach (var (method, _) in cues) typeof(S_ADXplayer).GetMethod(method).Invoke(player, null);
        Assert.Equal(cues.Select(c => c.cue), Host.CuesStarted);
    }

    [Fact]
    public void AmbientStartsCueEightOnce()
    {
        Adx(typeof(S_ADXAmbient));
        // Sixty more runs must still leave a single start, so the ambient cue is not restarted
        // each frame.
        Host.Run(60);
        Assert.Equal(new[] { 8 }, Host.CuesStarted);
    }

    [Fact]
    public void FootstepsStartStepAndStopWithTheWalk()
    {
        var player = Host.Make("Player");
        var steps = Adx(typeof(S_ADXFootSteps)).GetComponent<S_ADXFootSteps>();
        steps.PlayerObject = player;
        steps.span = 0.6f;
        Host.Run();
        // With the player standing still, neither the first run nor ten more start anything.
        Host.Run(10);
        Assert.Empty(Host.CuesStarted);

        // Each iteration moves the player 0.05 units and runs once. The step cue 2 starts on the
        // first move, and a single cue 0 follows by i = 13. Nothing new is started through i = 46,
        // and one more cue 0 arrives before the loop ends.
        for (int i = 0; i < 60; i++)
        {
            player.transform.position += Vector3.forward * 0.05f;
            Host.Run();
            if (i == 0) Assert.Equal(new[] { 2 }, Host.CuesStarted);
            if (i == 10) Assert.Equal(new[] { 2 }, Host.CuesStarted);
            if (i == 13) Assert.Equal(new[] { 2, 0 }, Host.CuesStarted);
            if (i == 46) Assert.Equal(new[] { 2, 0 }, Host.CuesStarted);
        }
        Assert.Equal(new[] { 2, 0, 0 }, Host.CuesStarted);
        // Once movement stops, four runs are enough for cue 3 to start. Two further seconds add
        // nothing, so the stop cue fires once rather than repeatedly.
        Host.Run(4);
        Assert.Equal(new[] { 2, 0, 0, 3 }, Host.CuesStarted);
        Host.RunSeconds(2f);
        Assert.Equal(4, Host.CuesStarted.Count);
    }

    [Fact]
    public void HoldingPSwitchesTheFootstepSelector()
    {
        var steps = Adx(typeof(S_ADXFootSteps)).GetComponent<S_ADXFootSteps>();
        steps.PlayerObject = Host.Make("Player");
        Host.Run();
        // The selector label follows the P key live. It switches while P is held and returns as
        // soon as P is released.
        Assert.Equal("SelectorLabel_0", Host.SelectorLabel("Selector_0"));
        Host.Hold(KeyCode.P);
        Host.Run();
        Assert.Equal("SelectorLabel_1", Host.SelectorLabel("Selector_0"));
        Host.Release(KeyCode.P);
        Host.Run();
        Assert.Equal("SelectorLabel_0", Host.SelectorLabel("Selector_0"));
    }

    [Fact]
    public void FirstStepSlipsThenRightAndLeftAlternateWithCloth()
    {
        // Seeding Random fixes which clips are drawn, so the first-step and alternation checks are
        // repeatable.
        Random.InitState(3);
        var player = Host.Make("Player");
        var go = Host.Make("Footsteps", typeof(S_FootstepSC));
        var sc = go.GetComponent<S_FootstepSC>();
        sc.Player = player;
        sc.stepSource = go.AddComponent<AudioSource>();
        sc.slipSource = go.AddComponent<AudioSource>();
        sc.clothSource = go.AddComponent<AudioSource>();
        sc.footstepsL = Enumerable.Range(0, 10).Select(i => Host.Clip("L" + i, 0.3f)).ToArray();
        sc.footstepsR = Enumerable.Range(0, 10).Select(i => Host.Clip("R" + i, 0.3f)).ToArray();
        sc.slip = new[] { Host.Clip("slip", 0.2f), Host.Clip("slide", 1f) };
        sc.firstCloth = Host.Clip("firstCloth", 0.2f);
        sc.cloth = Enumerable.Range(0, 7).Select(i => Host.Clip("cloth" + i, 0.1f)).ToArray();
        Host.Run();

        Host.Hold(KeyCode.W);
        for (int i = 0; i < 80; i++)
        {
            player.transform.position += Vector3.forward * 0.05f;
            Host.Run();
        }
        Assert.Equal("slip", Host.Played(sc.slipSource)[0].name);
        Assert.Equal("firstCloth", Host.Played(sc.clothSource)[0].name);
        var sides = Host.Played(sc.stepSource).Select(c => c.name[0]).ToArray();
        Assert.Equal(new[] { 'R', 'L', 'R', 'L' }, sides.Take(4));
        // The cloth source plays firstCloth plus one clip per step, so its count is one more than
        // the number of steps.
        Assert.Equal(sides.Length + 1, Host.Played(sc.clothSource).Count);
    }

    [Fact]
    public void DripsEverySpan()
    {
        var drops = Host.Make("Drops", typeof(S_Drops)).GetComponent<S_Drops>();
        drops.drops = drops.gameObject.AddComponent<AudioSource>();
        drops.drops.clip = Host.Clip("drip", 0.5f);
        // No drip is heard by 2.9 s, but one is by 3.1 s, and a second follows within the next 3.1
        // s.
        Host.RunSeconds(2.9f);
        Assert.Empty(Host.Played(drops.drops));
        Host.RunSeconds(0.2f);
        Assert.Single(Host.Played(drops.drops));
        Host.RunSeconds(3.1f);
        Assert.Equal(2, Host.Played(drops.drops).Count);
    }
}
