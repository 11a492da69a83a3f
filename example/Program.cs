// The example: the host's part of the engine for this game. It loads "Title", makes each scene's
// objects when the scene loads (GameScenes), then reads typed commands from standard input and runs
// the frames they ask for, printing one status line after each.
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main() => Play(Console.In, Console.Out, echo: true);

    /// Plays the game from the title on the commands read from input until its end or "quit".
    public static void Play(TextReader input, TextWriter output, bool echo)
    {
        Host.Reset(echo);
        GameScenes.Register();
        Host.Load("Title");
        Host.Run();
        output.WriteLine(Status());
        string line;
        while ((line = input.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            try { Command(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                output.WriteLine("? " + e.Message + " (commands: key K [frames], button NAME [frames], axis NAME VALUE [frames], click [frames], mouse X Y, wait N, quit)");
                continue;
            }
            output.WriteLine(Status());
        }
        Host.Quit();
    }

    static int Frames(string[] words, int at) => words.Length > at ? int.Parse(words[at]) : 1;

    // A name of several words runs up to the numbers at the end of the command.
    static (string name, string[] numbers) Split(string[] words, int numbers)
    {
        int count = words.Skip(1).Reverse().TakeWhile(w => float.TryParse(w, out _)).Count();
        count = Math.Min(count, numbers);
        return (string.Join(" ", words.Skip(1).Take(words.Length - 1 - count)), words.Skip(words.Length - count).ToArray());
    }

    static void Command(string[] words)
    {
        switch (words[0].ToLowerInvariant())
        {
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                Host.Hold(key);
                Host.Run(Frames(words, 2));
                Host.Release(key);
                Host.Run();
                break;
            case "button":
                var (button, bn) = Split(words, 1);
                Host.HoldButton(button);
                Host.Run(bn.Length > 0 ? int.Parse(bn[0]) : 1);
                Host.ReleaseButton(button);
                Host.Run();
                break;
            case "axis":
                var (axis, an) = Split(words, 2);
                Host.Axis(axis, float.Parse(an[0]));
                Host.Run(an.Length > 1 ? int.Parse(an[1]) : 1);
                Host.ClearAxis(axis);
                Host.Run();
                break;
            case "click":
                Host.Mouse(0);
                Host.Run(Frames(words, 1));
                Host.Mouse(0, false);
                Host.Run();
                break;
            case "mouse":
                Host.MousePosition(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0f));
                Host.Run();
                break;
            case "wait":
                Host.Run(Frames(words, 1));
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    /// One line: the scene, the player's position, San, the search points and the open windows.
    public static string Status()
    {
        string text = "[" + SceneManager.GetActiveScene().name + "]";
        var player = GameObject.FindWithTag("Player");
        if (player != null) text += " player " + player.transform.position;
        var san = UnityEngine.Object.FindObjectOfType<SAN>();
        if (san != null) text += " San " + san.San;
        var meboshi = UnityEngine.Object.FindObjectOfType<Meboshi>();
        if (meboshi != null) text += " points " + meboshi.SSpoint;
        var open = new[]
        {
            san != null && san.dicewindow_S ? "SAN die" : null,
            meboshi != null && meboshi.dicewindow_M ? "search die" : null,
            UnityEngine.Object.FindObjectOfType<ItemList>()?.open == true ? "inventory" : null,
            UnityEngine.Object.FindObjectOfType<Player_camera>()?.isMenuOpen == true ? "menu" : null,
        }.Where(w => w != null).ToArray();
        return text + " open: " + (open.Length > 0 ? string.Join(", ", open) : "none");
    }
}
