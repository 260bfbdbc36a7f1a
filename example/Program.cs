// The start: does the host's part for the game. Builds the bootstrap scene, then reads one command a
// line (mouse X Y, click left|right, press NAME, wait SECONDS) and runs frames of 0.02 s.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Registers the scene builders before Bootstrap so that a later LoadScene can find them, then runs
// until input ends or Application.Quit sets the flag. Only wait moves time: mouse and click only
// set input that the next frame reads, while press calls the method at once, outside any frame.
Scenes.Register();
Scenes.Bootstrap();
string line;
while (!Engine.QuitCalled && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var command = words.Length > 0 ? words[0] : "";
    // Number gives null for anything that is not a finite float, so "mouse 1e40 5" or "mouse 3,5
    // 2" falls through to the unknown-command line.
    if (command == "mouse" && words.Length == 3 && Number(words[1]) is { } x && Number(words[2]) is { } y)
    {
        Input.mousePosition = new Vector3(x, y);
    }
    else if (command == "click" && words.Length == 2 && (words[1] == "left" || words[1] == "right"))
    {
        Engine.PressMouseButton(words[1] == "left" ? 0 : 1);
    }
    else if (command == "press" && words.Length == 2 && Engine.All<MonoBehaviour>().FirstOrDefault(b => Button(b, words[1]) != null) is { } owner)
    {
        // The first active behaviour in scene order whose own type declares a public parameterless
        // method of that name is called; inherited methods are not found.
        Button(owner, words[1]).Invoke(owner, null);
    }
    else if (command == "wait" && words.Length == 2 && Number(words[1]) is { } seconds && seconds >= 0)
    {
        // "wait 1" runs 50 frames, and "wait 0.005" rounds to none and only prints the status.
        for (int i = 0; i < Math.Round(seconds / 0.02f) && !Engine.QuitCalled; i++)
        {
            Engine.Step(0.02f);
        }
        var player = Engine.All<Player>().FirstOrDefault();
        var manager = Engine.All<LifeNScoreManager>().FirstOrDefault();
        var enemies = Engine.All<Enemy>();
        // Each field prints "-" when its object is absent, as in the menu. The count includes
        // tutorial enemies, but only Enemy objects are listed.
        Console.WriteLine($"[status] scene {Engine.Scene}, time scale {Time.timeScale}, score {manager?.Score.ToString() ?? "-"}, "
            + $"life {manager?.Life.ToString() ?? "-"}, mask {player?.CurrentMask.ToString() ?? "-"}, "
            + $"enemies {enemies.Count + Engine.All<EnemyTutorial>().Count} "
            + $"[{string.Join(" ", enemies.Select(e => $"{e.MaskType}{e.transform.position}"))}], allies {Engine.All<Ally>().Count}");
    }
    else
    {
        Console.WriteLine($"[?] not done: '{line}' (mouse X Y, click left|right, press NAME of a shown button, wait SECONDS)");
    }
}

static float? Number(string word) =>
    float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) && float.IsFinite(value) ? value : null;

static MethodInfo Button(MonoBehaviour behaviour, string name) =>
    behaviour.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
