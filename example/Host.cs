/*
 * Drives the engine's frame loop from typed command lines, turning them into button taps, stick
 * positions and key presses, then prints what changed on screen since the last command. Start
 * registers the three scene builders, centres the "Movement" stick and asks for "menu". Each
 * command goes through Run and Execute, which steps frames through Step and ends with a printing
 * Show. Show compares every object, label, image and button against the snapshot kept in shown and
 * prints only the differences. Step compares its loads field with Engine.loads to notice a scene
 * swap and prints the new scene's name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: runs the frames and turns typed commands into taps, the stick and keys, then
/// prints what changed on screen.
/// </summary>
public static class Host
{
    /// <summary>
    /// Last printed state per key: "+" or "-" for a GameObject's own active flag, the visible text
    /// or null for a Text, the sprite name for an Image, "locked" or "unlocked" for a Button; each
    /// Show replaces it whole.
    /// </summary>
    static Dictionary<object, string> shown = new Dictionary<object, string>();
    /// <summary>
    /// visible is the last printed count of shown level pieces; loads is the Engine.loads value
    /// already reported, so a rise in it means a new scene.
    /// </summary>
    static int visible, loads;

    /// <summary>Registers the scenes and loads "menu"; returns what it printed.</summary>
    public static string Start()
    {
        Engine.Register("menu", Scenes.Menu);
        Engine.Register("levels", Scenes.Levels);
        Engine.Register("scene", Scenes.Game);
        Engine.quit = false;
        UltimateJoystick.Hold("Movement", 0, 0);
        SceneManager.LoadScene("menu");
        // "wait 0" still runs one step, because the loop in Execute always takes i == 0, so the
        // pending "menu" load happens before Start returns.
        return Run("wait 0");
    }

    /// <summary>Runs one command line and returns what it printed.</summary>
    public static string Run(string line)
    {
        var console = Console.Out;
        var output = new StringWriter();
        // Output is captured so it can be both returned and echoed, and the finally puts the real
        // writer back even if Execute throws.
        Console.SetOut(output);
        try { Execute(line); }
        finally { Console.SetOut(console); }
        console.Write(output);
        return output.ToString();
    }

    static void Execute(string line)
    {
        // Anything after '#' is dropped: "tap Play # start" gives ["tap", "Play"].
        var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        float seconds = 0;
        // A lone word goes to the help text, which also keeps words[1] in range for every case
        // below.
        switch (words.Length == 1 ? "" : words[0])
        {
            case "tap": Tap(words[1]); break;
            case "stick" when words.Length == 3:
                UltimateJoystick.Hold("Movement", Number(words[1]), Number(words[2]));
                break;
            case "key" when Enum.TryParse<KeyCode>(words[1], true, out var key): Engine.Press(key); break;
            case "wait": seconds = Number(words[1]); break;
            // Returns before stepping, so a bad command never advances time.
            default: Console.WriteLine("commands: tap NAME, stick H V, key E|R, wait S"); return;
        }
        // Runs round(seconds / 0.02) steps, at least one: "wait 1" gives 50 steps, "wait 0" or an
        // unreadable number gives 1.
        for (int i = 0; i == 0 || i < Math.Round(seconds / Time.deltaTime); i++)
        {
            Step();
            if (Engine.quit) break;
        }
        Show(false);
        if (Engine.quit) Console.WriteLine("quit");
    }

    /// <summary>
    /// An unreadable number becomes 0, and the invariant culture makes "0.5" read the same on every
    /// machine.
    /// </summary>
    static float Number(string word) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : 0;

    // A step that loads a scene takes in the new scene as it was built, then runs its first frame.
    static void Step()
    {
        Engine.Step();
        if (loads == Engine.loads) return;
        loads = Engine.loads;
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        // The silent snapshot keeps the freshly built scene from being printed as a list of
        // changes.
        Show(true);
        Engine.Step();
    }

    static void Tap(string name)
    {
        // Only active objects count, so buttons under a hidden parent cannot be tapped; of several
        // with the same name, the first that has a Button wins.
        var button = Engine.objects.Where(o => o.name == name && o.activeInHierarchy)
            .Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null) Console.WriteLine($"no button {name} on screen");
        else if (!button.interactable) Console.WriteLine($"{name} is locked");
        else Engine.Guard(button.onClick.Invoke);
    }

    static void Show(bool silent)
    {
        var now = new Dictionary<object, string>();
        foreach (var o in Engine.objects)
        {
            now[o] = o.activeSelf ? "+" : "-";
            // A disabled label or one on an inactive object records null, and null or empty text
            // is never printed.
            if (o.GetComponent<Text>() is Text text) now[text] = text.enabled && o.activeInHierarchy ? text.text : null;
            if (o.GetComponent<Image>() is Image image && image.sprite != null) now[image] = image.sprite.name;
            if (o.GetComponent<Button>() is Button button) now[button] = button.interactable ? "unlocked" : "locked";
        }
        // Counts active, tagged objects whose MeshRenderer is on; a scan that shows three hidden
        // Floor pieces raises it by 3.
        int count = Engine.objects.Count(o => o.activeInHierarchy && o.tag != "Untagged" && o.GetComponent<MeshRenderer>()?.enabled == true);
        if (!silent)
        {
            foreach (var (key, value) in now)
            {
                bool had = shown.TryGetValue(key, out var before);
                if (had && before == value) continue;
                // A GameObject seen for the first time is printed only if it is active; after that
                // every flip prints as "+name" or "-name".
                if (key is GameObject o && (had || value == "+")) Console.WriteLine(value + o.name);
                if (key is Text t && !string.IsNullOrEmpty(value)) Console.WriteLine($"{t.gameObject.name}: {value}");
                if (key is Image i) Console.WriteLine($"{i.transform.parent?.gameObject.name} {i.gameObject.name}: {value}");
                // A button's lock state is printed only when it changes, never on first sight.
                if (key is Button b && had) Console.WriteLine($"{b.gameObject.name}: {value}");
            }
            foreach (var (key, value) in shown)
                if (key is GameObject o && value == "+" && !now.ContainsKey(o)) Console.WriteLine("-" + o.name);
            if (count != visible) Console.WriteLine("visible: " + count);
        }
        visible = count;
        shown = now;
    }
}
