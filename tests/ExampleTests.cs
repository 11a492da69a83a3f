using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J0 the game, started: the example's own command loop played from the title as a new user would.
public class ExampleTests : EngineTest
{
    const string Walkthrough = @"
key Return
wait 200
key W 50
key R
click
wait 40
click
key W 40
click
click
key Tab
key Tab
key W 60
click
wait 90
click
quit
";

    [Fact]
    public void WalkthroughSearchesPicksUpAndMeetsTheGaze()
    {
        var output = new StringWriter();
        Program.Play(new StringReader(Walkthrough), output, echo: false);
        var lines = output.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);

        Assert.StartsWith("[Title]", lines[0]);
        Assert.Equal("GameScene 1", SceneManager.GetActiveScene().name);
        Assert.Equal(3, Object.FindObjectOfType<Meboshi>().SSpoint);
        var room = GameObject.Find("Room1").GetComponent<RoomMeboshi>();
        Assert.All(room.gameObjects, o => Assert.True(o.transform.GetChild(1).gameObject.activeSelf));
        var list = GameObject.Find("List").GetComponent<ItemList>();
        Assert.True(list.sl[0]);
        Assert.Equal("Stone", list.sloti[0].sprite.name);
        Assert.Null(GameObject.Find("Hazard"));
        var san = Object.FindObjectOfType<SAN>();
        Assert.Equal(49, san.San);
        Assert.True(san.dicewindow_S);
        // The last click closed the SAN die; the enemy's gaze opened it again.
        Assert.EndsWith("San 49 points 3 open: SAN die", lines.Last().TrimEnd());
        // Title music and start, search die, a find, the first pickup, the inventory, the hazard, the SAN roll.
        Assert.Equal(new[] { 14, 15, 9, 12, 24, 26, 5, 6, 20, 22 }, Host.CuesStarted);
    }
}
