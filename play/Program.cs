/*
 * Drives the game from standard input: it picks the preferences file, registers and loads the
 * launch scene, then reads one command per line and turns it into a Host call. Pointer commands
 * take optional X and Y. The show command prints the active scene and every active object's
 * position, text and sprite.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: registers the scenes, loads scene 0 and plays typed commands until the input ends
/// or `quit`. The first argument may name the preferences file.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Without an argument the preferences go to playerprefs.txt in the working directory.
        PlayerPrefs.FilePath = args.Length > 0 ? args[0] : "playerprefs.txt";
        Scenes.Register();
        Host.LoadScene(Scenes.Launch);
        string line;
        // The loop ends on end of input or on a line that trims to exactly quit, so " quit " stops
        // but "quit now" prints the help.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Runs of spaces collapse, and a blank line gives no words and is skipped.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0)
                Run(words);
        }
    }

    /// <summary>
    /// A missing word yields the fallback; a word that is present but not a number makes
    /// float.Parse throw. InvariantCulture keeps the dot as decimal separator on every locale.
    /// </summary>
    static float Number(string[] words, int index, float otherwise) => words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : otherwise;

    static void Run(string[] words)
    {
        bool pointer = words[0] == "tap" || words[0] == "press" || words[0] == "move";
        // A bare "tap" aims at the screen centre, and "tap 10" aims at (10, Screen.height / 2).
        // Other commands leave x and y at 0.
        float x = pointer ? Number(words, 1, Screen.width / 2f) : 0, y = pointer ? Number(words, 2, Screen.height / 2f) : 0;
        switch (words[0])
        {
            case "tap":
                Host.Tap(x, y);
                break;
            case "press":
                Host.Press(x, y);
                // Press, move and release are each followed by Host.Step; tap and wait are not.
                Host.Step();
                break;
            case "move":
                Host.Move(x, y);
                Host.Step();
                break;
            case "release":
                Host.Release();
                Host.Step();
                break;
            case "wait":
                Host.Wait(Number(words, 1, 0));
                break;
            case "click":
                // The name is rejoined with single spaces, so "click Play  Button" looks for "Play
                // Button".
                string name = string.Join(" ", words.Skip(1));
                if (!Host.Click(name))
                    Console.WriteLine("no button " + name);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("commands: tap X Y, press X Y, move X Y, release, wait SECONDS, click NAME, show, quit");
                break;
        }
    }

    static void Show()
    {
        Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        foreach (GameObject go in Host.ActiveObjects())
        {
            Vector3 p = go.transform.position;
            Text text = go.GetComponent<Text>();
            Sprite sprite = go.GetComponent<SpriteRenderer>()?.sprite ?? go.GetComponent<Image>()?.sprite;
            // The 0.# format keeps at most one decimal: 12.34 prints as 12.3 and 5 as 5.
            Console.WriteLine($"{go.name} ({p.x:0.#}, {p.y:0.#})" + (text != null ? " \"" + text.text + "\"" : "") + (sprite != null ? " [" + sprite.name + "]" : ""));
        }
    }
}
