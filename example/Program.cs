// The start: runs the scenes on the engine stand-in, takes keys from standard input and prints what
// the screen and the speaker show after each line.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Index 0 is Menu, registered first. One frame runs before the first print so that the Start
    /// methods have run. After that, each line taken is echoed with its screen until input ends or
    /// Quitted is set.
    /// </summary>
    public static void Main()
    {
        Scenes.Register();
        SceneManager.Start(0);
        Host.Frame();
        Console.WriteLine(Screen());
        string line;
        while (!Host.Quitted && (line = Console.ReadLine()) != null)
        {
            // Blank lines and lines starting with # are neither echoed nor followed by a screen.
            if (!Do(line)) continue;
            Console.WriteLine("> " + line);
            Console.WriteLine(Screen());
        }
    }

    /// <summary>A line: keys held for a number of frames ("D W 20"), "wait 60", or "click Resume".</summary>
    public static bool Do(string line)
    {
        var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return false;
        if (words[0] == "click")
        {
            string name = string.Join(" ", words.Skip(1));
            if (!Scenes.Click(name)) Console.WriteLine("(no button \"" + name + "\" to click)");
            // A click releases all keys and runs one frame. A scene load that the handler asks for
            // happens at the end of that frame, so the new scene shows on the next screen.
            Input.Hold();
            Host.Run(1);
            return true;
        }
        // A trailing number counts frames: "D W 20" holds D and W for 20 frames, "wait 60" holds
        // nothing for 60 frames, and "D" alone runs one frame.
        bool counted = int.TryParse(words[^1], out int frames);
        var keys = words.Take(words.Length - (counted ? 1 : 0)).Where(w => w != "wait");
        // Key names ignore case, and a word that is not a KeyCode makes Enum.Parse throw.
        Input.Hold(keys.Select(k => Enum.Parse<KeyCode>(k, true)).ToArray());
        Host.Run(counted ? frames : 1);
        return true;
    }

    public static string Screen()
    {
        var s = $"time {Time.time:0.00}, timeScale {Time.timeScale}, cursor {Cursor.lockState}, scene {SceneManager.GetActiveScene().name}\n";
        // Any scene other than Menu is read through the handles that Scenes kept while building
        // Bar.
        if (SceneManager.GetActiveScene().name == "Menu")
            s += $"  menu animator {Scenes.Menu.GetComponent<Animator>().stateName}\n";
        else
        {
            for (int i = 0; i < 2; i++)
            {
                var p = i == 0 ? Scenes.Player1 : Scenes.Player2;
                var beer = p.GetComponent<PlayerBeerManager>().CurrentBeer;
                s += $"  {p.name} at {p.transform.position} facing {(p.GetComponent<SpriteRenderer>().flipX ? "left" : "right")}, {Scenes.Orders[i].text.Replace("\n", "")},"
                   + $" carries {(beer ? beer.BeerSO.BeerName : "nothing")}, {(p.GetComponent<PlayerDead>().IsDead ? "dead" : "alive")}, animator {p.GetComponent<Animator>().stateName},"
                   + " checks " + string.Join(" ", Scenes.Checks[i].Select(c => c.gameObject.activeSelf ? c.sprite.name : "-")) + "\n";
            }
            // A panel's parts come from Scenes.Shown: texts appear in quotes, and images appear by
            // sprite name, or as - when they have none.
            foreach (var panel in new[] { Scenes.RoundPanel, Scenes.WinnerPanel, Scenes.PausePanel })
                s += $"  {panel.name} alpha {panel.GetComponent<CanvasGroup>().alpha}: "
                   + string.Join(", ", Scenes.Shown.GetValueOrDefault(panel, new List<Component>()).Select(c => c is TextMeshProUGUI t ? "\"" + t.text + "\"" : ((Image)c).sprite?.name ?? "-")) + "\n";
            // For each tap, the names of its active markers (correct, wrong) are listed, or - when
            // both are off.
            s += "  " + string.Join(", ", Scenes.Taps.Select(t => t.name + " " + string.Join("", Scenes.Shown[t].Where(c => c.gameObject.activeSelf).Select(c => c.gameObject.name).DefaultIfEmpty("-")))) +
                 $"; goal {Scenes.GoalZone.GetComponent<SpriteRenderer>().color}\n";
            s += $"  platforms at {Scenes.VerticalPlatform.transform.position} and {Scenes.HorizontalPlatform.transform.position}, spike at {Scenes.Spike.position}, olive at {Scenes.PatrolOlive.transform.position}\n";
        }
        s += "  heard: " + string.Join(", ", Host.Heard);
        // Clearing Heard makes each screen list only the clips played since the previous screen.
        Host.Heard.Clear();
        return s;
    }
}
