/*
 * Covers the shadow puzzle, the ball maze, the goal and result flow, and the scripts that switch
 * scenes. Adx puts an S_ADXplayer with the "Game" cues on "ADXManager", and tests read the started
 * cue numbers through Host.CuesStarted. Body makes a tagged object at a position with the given
 * components and returns one of them. Host.Scene pairs a scene name with a builder, and scene
 * changes are checked by the active scene's name. Several tests share the static
 * ScenesManage.clear flag and GameStateManager.Instance.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J24 shadow puzzle, J25 ball maze and J27 goal and result.
public class PuzzleMazeGoalTests : EngineTest
{
    static void Adx()
    {
        var player = Host.Make("ADXManager", typeof(S_ADXplayer)).GetComponent<S_ADXplayer>();
        // The cue reference is set by field name, not through a public member.
        Host.Set(player, "cueReference", Host.Cues("Game"));
    }

    static T Body<T>(string name, string tag, Vector3 position, params System.Type[] more) where T : Component
    {
        var go = Host.Make(name, more);
        go.tag = tag;
        go.transform.position = position;
        return go.GetComponent<T>();
    }

    static ShadowPuzzleController Puzzle()
    {
        Adx();
        var puzzle = Host.Make("Puzzle", typeof(ShadowPuzzleController)).GetComponent<ShadowPuzzleController>();
        // The statue starts at identity; the answer is a yaw of 90.
        puzzle.rotateTarget = Host.Make("Statue").transform;
        puzzle.correctEulerAngles = new Vector3(0f, 90f, 0f);
        puzzle.sceneLight = Host.Make("Light", typeof(Light)).GetComponent<Light>();
        puzzle.targetAnimator = Host.Make("Door", typeof(Animator)).GetComponent<Animator>();
        puzzle.targetAnimator1 = Host.Make("Door1", typeof(Animator)).GetComponent<Animator>();
        puzzle.mainCamera = Host.Make("Camera", typeof(Camera)).GetComponent<Camera>();
        puzzle.kage = Host.Make("kage");
        puzzle.kage1 = Host.Make("kage1");
        puzzle.kage2 = Host.Make("kage2");
        puzzle.nextSceneName = "GameScene 2";
        return puzzle;
    }

    [Fact]
    public void TurningTheStatueToTheAnswerSolvesThePuzzle()
    {
        var puzzle = Puzzle();
        Host.Run();
        // The first frame starts cue 19 and shows kage2 with kage hidden.
        Assert.Equal(new[] { 19 }, Host.CuesStarted);
        Assert.True(puzzle.kage2.activeSelf);
        Assert.False(puzzle.kage.activeSelf);

        Host.Hold(KeyCode.D);
        // At about 100 degrees per second, 0.85 s of D gives roughly 85 degrees, which the test
        // expects to end at exactly 90. The 0.8 s in the next test stops near 80 and stays
        // unsolved, so the threshold lies between the two.
        Host.RunSeconds(0.85f);
        Host.Release(KeyCode.D);
        Host.RunSeconds(0.45f);
        Assert.True(Quaternion.Angle(puzzle.rotateTarget.rotation, Quaternion.Euler(0f, 90f, 0f)) < 0.01f);
        float peak = 0f;
        // The light's peak is tracked over 90 frames: it must reach 130 to 140 and be back at 0 at
        // the end.
        for (int i = 0; i < 90; i++)
        {
            Host.Run();
            peak = Mathf.Max(peak, puzzle.sceneLight.intensity);
        }
        Assert.InRange(peak, 130f, 140f);
        Assert.Equal(0f, puzzle.sceneLight.intensity);
        Assert.False(puzzle.kage2.activeSelf);
        Assert.True(puzzle.kage.activeSelf && puzzle.kage1.activeSelf);
        Assert.Equal(new[] { "Open" }, Host.Triggers(puzzle.targetAnimator));
        Assert.Equal(new[] { "Open" }, Host.Triggers(puzzle.targetAnimator1));
        // The camera is shaken off its origin when the puzzle is solved, and is back at zero 2.2 s
        // later.
        Assert.NotEqual(Vector3.zero, puzzle.mainCamera.transform.localPosition);

        Host.RunSeconds(2.2f);
        Assert.Equal(Vector3.zero, puzzle.mainCamera.transform.localPosition);
        // Cues 18 and 33 follow the first, and 2 s later "GameScene 2" is loaded.
        Assert.Equal(new[] { 19, 18, 33 }, Host.CuesStarted);
        Host.RunSeconds(2f);
        Assert.Equal("GameScene 2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void StatueShortOfTheThresholdStaysUnsolved()
    {
        var puzzle = Puzzle();
        Host.Run();
        Host.Hold(KeyCode.D);
        Host.RunSeconds(0.8f);
        Host.Release(KeyCode.D);
        Host.RunSeconds(1f);
        Assert.InRange(puzzle.rotateTarget.eulerAngles.y, 79f, 81f);
        Assert.True(puzzle.kage2.activeSelf);
        Assert.Equal(new[] { 19 }, Host.CuesStarted);
    }

    [Fact]
    public void RotatgameDestroysItselfWaitTimeAfterAMatch()
    {
        var matched = Host.Make("Piece", typeof(Rotatgame)).GetComponent<Rotatgame>();
        // A target of (0, 0, 360) equals the identity rotation the piece starts in, so it matches
        // on the first frame.
        matched.targetEulerAngles = new Vector3(0f, 0f, 360f);
        matched.waitTime = 1f;
        var turned = Host.Make("Other", typeof(Rotatgame)).GetComponent<Rotatgame>();
        turned.transform.rotation = Quaternion.Euler(0f, 2f, 0f);
        Host.Run();
        matched.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
        Host.RunSeconds(0.9f);
        // After the match the piece is turned to 45, yet it is still destroyed about 1 s later, so
        // the match is not undone by moving away. The second piece, 2 degrees off and with its
        // default target, survives.
        Assert.True(matched != null);
        Host.RunSeconds(0.2f);
        Assert.True(matched == null);
        Host.RunSeconds(2f);
        Assert.True(turned != null);
    }

    [Fact]
    public void ShadowSceneMoveKeepsOneInstanceAndItsPose()
    {
        var first = Host.Make("Keeper", typeof(ShadowSceneMove)).GetComponent<ShadowSceneMove>();
        first.SavePlayerPosition(new Vector3(1f, 2f, 3f), Quaternion.Euler(0f, 30f, 0f));
        // Loading "Shadow" builds a second Keeper; the test expects it to be destroyed and the
        // first kept with its saved pose.
        Host.Scene("Shadow", () => Host.Make("Keeper", typeof(ShadowSceneMove)));
        Host.Load("Shadow");
        Host.Run();
        Assert.Same(first, ShadowSceneMove.Instance);
        Assert.Single(Object.FindObjectsOfType<ShadowSceneMove>());
        Assert.True(first.HasSavedPosition());
        Assert.Equal(new Vector3(1f, 2f, 3f), first.GetSavedPlayerPosition());
    }

    [Fact]
    public void StandPromptAndClickGoToTheMazeAndThePoseComesBack()
    {
        var state = Host.Make("GameState", typeof(GameStateManager)).GetComponent<GameStateManager>();
        state.playerPosition = new Vector3(0f, 1f, 0f);
        state.playerRotation = Quaternion.identity;
        MiniGameStart Player()
        {
            // The local builder is reused below as the builder for "GameScene 1", so returning to
            // it makes a fresh MiniGameStart.
            var player = Body<MiniGameStart>("Player", "Player", Vector3.zero, typeof(Rigidbody), typeof(BoxCollider), typeof(MiniGameStart));
            player.Text = Host.Make("Prompt", typeof(Text)).GetComponent<Text>();
            return player;
        }
        var start = Player();
        // The stand trigger is 3 ahead: at the origin the prompt is off and shows a single space;
        // at z 2.5 it turns on.
        Body<BoxCollider>("Stand", "stand", new Vector3(0f, 1f, 3f), typeof(BoxCollider)).isTrigger = true;
        Host.Scene("GameScene 1", () => Player());
        Host.Run(3);
        Assert.False(start.on);
        Assert.Equal(" ", start.Text.text);

        start.transform.position = new Vector3(0f, 1f, 2.5f);
        start.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
        Host.Run(3);
        Assert.True(start.on);
        Assert.Equal("マウスクリックで始める", start.Text.text);
        Host.Click();
        // The click loads the maze scene while the player is at (0, 1, 2.5) with yaw 45.
        Assert.Equal("Meiro_Sample", SceneManager.GetActiveScene().name);

        SceneManager.LoadScene("GameScene 1");
        Host.Run(2);
        var back = Object.FindObjectOfType<MiniGameStart>();
        // The rebuilt player comes back at the pose it had when it clicked, not at the position
        // set on GameStateManager at the start.
        Assert.Equal(new Vector3(0f, 1f, 2.5f), back.transform.position);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 45f, 0f), back.transform.rotation) < 0.01f);
    }

    [Fact]
    public void TrayTiltsToFifteenDegreesWithItsIndicators()
    {
        var tray = Host.Make("Tray", typeof(angl)).GetComponent<angl>();
        var marks = new[] { "R1", "R2", "L1", "L2", "U1", "U2", "D1", "D2" }.Select(n => Host.Make(n)).ToArray();
        (tray.R1, tray.R2, tray.L1, tray.L2, tray.U1, tray.U2, tray.D1, tray.D2) = (marks[0], marks[1], marks[2], marks[3], marks[4], marks[5], marks[6], marks[7]);
        Host.Run();
        Host.Hold(KeyCode.RightArrow);
        Host.Hold(KeyCode.UpArrow);
        // Two hundred frames of right and up tilt the tray to x 15 and z 345, that is -15. Of the
        // eight marks only R2, L1, U2 and D1 are shown.
        Host.Run(200);
        Assert.InRange(tray.transform.eulerAngles.z, 344.7f, 345.3f);
        Assert.InRange(tray.transform.eulerAngles.x, 14.7f, 15.3f);
        Assert.Equal(new[] { false, true, true, false, false, true, true, false }, marks.Select(m => m.activeSelf));
    }

    [Fact]
    public void BallOnTheFloorReturnsToTheStart()
    {
        var ball = Body<ResetPosition>("Ball", "Ball", new Vector3(0f, 2f, 0f), typeof(Rigidbody), typeof(SphereCollider), typeof(ResetPosition));
        ball.restartPoint = Host.Make("Restart").transform;
        ball.restartPoint.position = new Vector3(5f, 3f, 0f);
        Body<BoxCollider>("Floor", "Floor", new Vector3(0f, -1f, 0f), typeof(BoxCollider)).transform.localScale = new Vector3(20f, 1f, 20f);
        // Runs until the ball jumps to x 4 or beyond, or for 120 frames; the reset must put it
        // exactly at the restart point with no velocity.
        for (int i = 0; i < 120 && ball.transform.position.x < 4f; i++) Host.Run();
        Assert.Equal(new Vector3(5f, 3f, 0f), ball.transform.position);
        Assert.Equal(Vector3.zero, ball.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void WallHitKnocksAtHalfTheRollingVolume()
    {
        var ball = Body<Syototsu>("Ball", "Ball", Vector3.zero, typeof(Rigidbody), typeof(SphereCollider), typeof(Syototsu));
        var sound = Host.Make("BallSound", typeof(S_BidamaSc)).GetComponent<S_BidamaSc>();
        sound.Player = ball.gameObject;
        sound.bairitu = 10f;
        sound.Bidamaloop = sound.gameObject.AddComponent<AudioSource>();
        sound.BidamaStop = sound.gameObject.AddComponent<AudioSource>();
        sound.BidamaStop.clip = Host.Clip("knock", 0.3f);
        ball.S_bidama = sound.gameObject;
        Body<BoxCollider>("Wall", "kabe", new Vector3(3f, 0f, 0f), typeof(BoxCollider));
        float rolling = 0f;
        // The loop reads the rolling volume before each frame, so after the knock it holds the
        // volume from the frame before; the knock must play once at half that.
        for (int i = 0; i < 120 && Host.Played(sound.BidamaStop).Count == 0; i++)
        {
            rolling = sound.Bidamaloop.volume;
            Host.Run();
        }
        Assert.Single(Host.Played(sound.BidamaStop));
        Assert.True(rolling > 0.5f);
        Assert.Equal(rolling / 2f, sound.BidamaStop.volume);
    }

    [Fact]
    public void BallInTheGoalPlaysTheClearSoundThenLoadsGameScene()
    {
        var goal = Body<ScenesManage>("Goal", "Untagged", new Vector3(0f, 0f, 2f), typeof(BoxCollider), typeof(AudioSource), typeof(ScenesManage));
        goal.GetComponent<BoxCollider>().isTrigger = true;
        goal.GetComponent<AudioSource>().clip = Host.Clip("clear", 1f);
        var ball = Body<Rigidbody>("Ball", "Ball", Vector3.zero, typeof(Rigidbody), typeof(SphereCollider));
        Host.Run();
        // The ball starts at z 0 with radius 0.5 and moves at 3 per second; after 0.5 s it touches
        // the goal box, whose near face is at z 1.5.
        ball.velocity = new Vector3(0f, 0f, 3f);
        Host.RunSeconds(0.5f);
        Assert.True(ScenesManage.clear);
        Assert.True(goal.GetComponent<AudioSource>().isPlaying);
        // The clear clip lasts 1 s; one more second and "GameScene 1" is loaded.
        Host.RunSeconds(1f);
        Assert.Equal("GameScene 1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BGoesBackOnlyBeforeTheClear()
    {
        Host.Make("Back", typeof(Modoru));
        // While clear is true, B leaves the active scene on "SampleScene"; only before the clear
        // does it load "GameScene".
        ScenesManage.clear = true;
        Host.Press(KeyCode.B);
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        ScenesManage.clear = false;
        Host.Press(KeyCode.B);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SceneIdouLoadsAndUnloadsTheMazeAdditively()
    {
        Host.Load("TestScene 1");
        var idou = Host.Make("Idou", typeof(SceneIdou)).GetComponent<SceneIdou>();
        // A second SceneIdou is made; after one frame only one is left, and the kept reference
        // must still work.
        Host.Make("Idou", typeof(SceneIdou));
        Host.Scene("Meiro_Sample", () => Host.Make("Maze"));
        Host.Run();
        Assert.Single(Object.FindObjectsOfType<SceneIdou>());
        idou.StartGame();
        Host.Run();
        Assert.Equal("Meiro_Sample", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Maze"));
        idou.CloseGame();
        Host.Run();
        Assert.Equal("TestScene 1", SceneManager.GetActiveScene().name);
        // Closing unloads the maze and returns to "TestScene 1" while "Idou" stays.
        Assert.Null(GameObject.Find("Maze"));
        Assert.NotNull(GameObject.Find("Idou"));
    }

    [Fact]
    public void MapMakeLaysShuffledBlocksAndSpaceRebuilds()
    {
        // A fixed seed makes the shuffle and the 90-degree yaws repeat between runs.
        Random.InitState(7);
        var blocks = Enumerable.Range(0, 6).Select(i => Host.Prefab(() => Host.Make("Block" + i))).ToArray();
        var map = Host.Make("Map", typeof(MapMake)).GetComponent<MapMake>();
        (map.blocks, map.gridX, map.gridY, map.gridZ, map.spacing) = (blocks.ToArray(), 2, 1, 2, 10f);
        Host.Run();
        var laid = Object.FindObjectsOfType<GameObject>().Where(g => g.name.StartsWith("Block")).ToArray();
        // A grid of 2 by 1 by 2 lays four of the six blocks, at x 0 and 10 with spacing 10.
        Assert.Equal(4, laid.Length);
        Assert.Equal(new[] { 0f, 10f }, laid.Select(g => g.transform.position.x).Distinct().OrderBy(x => x));
        Assert.All(laid, g => Assert.Equal(0, Mathf.RoundToInt(g.transform.eulerAngles.y) % 90));
        // map.blocks was given a copy, so comparing it with the original order shows it was
        // shuffled in place.
        Assert.NotEqual(blocks.Select(b => b.name), map.blocks.Select(b => b.name));

        Host.Press(KeyCode.Space);
        Assert.Equal(4, Object.FindObjectsOfType<GameObject>().Count(g => g.name.StartsWith("Block")));
        // Space destroys the four old blocks and lays four new ones.
        Assert.All(laid, g => Assert.True(g == null));
    }

    [Fact]
    public void PlayerAtTheGoalClearsThenShowsTheResult()
    {
        Adx();
        var flow = Body<GameFlow>("Goal", "Untagged", new Vector3(0f, 0f, 2f), typeof(BoxCollider), typeof(AudioSource), typeof(GameFlow));
        flow.GetComponent<BoxCollider>().isTrigger = true;
        flow.GetComponent<AudioSource>().clip = Host.Clip("clear", 1f);
        (flow.cone1, flow.cone2, flow.light) = (Host.Make("Cone1"), Host.Make("Cone2"), Host.Make("Light"));
        var player = Body<Rigidbody>("Player", "Player", Vector3.zero, typeof(Rigidbody), typeof(BoxCollider));
        Host.Run();
        // The player is moved straight to z 1.5, into the trigger, rather than walked there.
        player.position = new Vector3(0f, 0f, 1.5f);
        Host.Run(2);
        Assert.True(flow.GetComponent<AudioSource>().isPlaying);
        Assert.False(flow.cone1.activeSelf || flow.cone2.activeSelf || flow.light.activeSelf);
        // The clear sound plays and the cones and light are hidden at once, but no cue starts
        // until about 1 s later, when cue 31 starts and "Result" loads.
        Assert.Empty(Host.CuesStarted);
        Host.RunSeconds(1f);
        Assert.Equal(new[] { 31 }, Host.CuesStarted);
        Assert.Equal("Result", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ClearedMazeShowsTheItemAndSubCameraForFourSeconds()
    {
        Adx();
        // With clear already set, the first frame shows the item, with its "get" bool on, and the
        // sub camera.
        ScenesManage.clear = true;
        var flow = Host.Make("Goal", typeof(AudioSource), typeof(GameFlow)).GetComponent<GameFlow>();
        flow.item = Host.Make("Key", typeof(Animator));
        flow.item.SetActive(false);
        flow.subcamera = Host.Make("SubCamera");
        flow.subcamera.SetActive(false);
        Host.Run();
        Assert.True(flow.item.activeSelf && flow.subcamera.activeSelf);
        Assert.True(flow.item.GetComponent<Animator>().GetBool("get"));
        Host.RunSeconds(3.9f);
        Assert.True(flow.subcamera.activeSelf);
        // The sub camera is on at 3.9 s and off by 4.1 s.
        Host.RunSeconds(0.2f);
        Assert.False(flow.subcamera.activeSelf);
    }

    [Fact]
    public void ResultButtonAppearsAfterTwoSecondsAndReturnsToTitle()
    {
        var state = Host.Make("GameState", typeof(GameStateManager)).GetComponent<GameStateManager>();
        state.playerPosition = new Vector3(3f, 3f, 3f);
        var result = Host.Make("Result", typeof(ResultGamen)).GetComponent<ResultGamen>();
        result.button = Host.Make("Button", typeof(Button));
        result.button.GetComponent<Button>().onClick.AddListener(result.OnButtonPressed);
        // The cursor is hidden first, so the test can see the first frame show it.
        Cursor.visible = false;
        Host.Run();
        Assert.True(Cursor.visible);
        Assert.False(result.button.activeSelf);
        Host.RunSeconds(1.9f);
        Assert.False(result.button.activeSelf);
        // The button is still hidden at 1.9 s and shown by 2.1 s.
        Host.RunSeconds(0.2f);
        Assert.True(result.button.activeSelf);
        result.button.GetComponent<Button>().onClick.Invoke();
        Host.Run();
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        // Pressing loads "Title" and moves the stored position to (-100, 2, 8).
        Assert.Equal(new Vector3(-100f, 2f, 8f), state.playerPosition);
    }

    [Theory]
    [InlineData(typeof(Reset))]
    [InlineData(typeof(SceneChanger))]
    public void SpaceAndTReturnToTitle(System.Type script)
    {
        Host.Make("GameState", typeof(GameStateManager));
        ScenesManage.clear = true;
        Host.Make("Keys", script);
        // T alone leaves the active scene on "SampleScene"; Space must already be held.
        Host.Press(KeyCode.T);
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        Host.Hold(KeyCode.Space);
        Host.Run();
        Host.Press(KeyCode.T);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        // Only Reset moves the stored position to (-100, 2, 8) and clears the clear flag;
        // SceneChanger leaves the position at zero and the flag set.
        Assert.Equal(script == typeof(Reset) ? new Vector3(-100f, 2f, 8f) : Vector3.zero, GameStateManager.Instance.playerPosition);
        Assert.Equal(script != typeof(Reset), ScenesManage.clear);
    }
}
