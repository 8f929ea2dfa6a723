// The start: loads Title and plays it from headset input typed one command a line
// (look NAME, tap, wait SECONDS, show NAME, pause, resume, quit).
using System;
using System.Globalization;
using System.Linq;
using Garrarex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game from standard input without a headset. It registers the scene builders and loads
/// Title, then reads one command per line: it turns the main camera, taps what the gaze raycaster
/// holds, runs frames, prints an object's state or sends the pause callback. After every line,
/// known or not, at least one more frame runs, so the scene catches up before the next command is
/// read. End of input and quit both finish with Host.Quit, which saves player preferences.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Builders must be registered first, since loading looks a scene up by name among them.
        Scenes.Register();
        Host.Start("Title");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splitting into at most two parts keeps a name with spaces whole: "look Main Camera"
            // gives the command look and the argument Main Camera.
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "look": Look(arg); break;
                case "tap": Tap(); break;
                // A missing or non-numeric seconds argument makes float.Parse throw out of Main.
                case "wait": Host.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "show": Show(arg); break;
                case "pause": Host.Pause(true); break;
                case "resume": Host.Pause(false); break;
                case "quit": Host.Quit(); return;
                case "": break;
                default: Console.WriteLine("commands: look NAME, tap, wait SECONDS, show NAME, pause, resume, quit"); break;
            }
            Host.Run(0);
        }
        Host.Quit();
    }

    /// <summary>Turns the head toward an active object; the gaze hits it from the next frame.</summary>
    public static void Look(string name)
    {
        var target = GameObject.Find(name);
        if (target == null) Console.WriteLine("no active object " + name);
        else Camera.main.transform.LookAt(target.transform);
    }

    /// <summary>The touchpad tap on what the gaze rests on.</summary>
    public static void Tap()
    {
        var item = Camera.main.GetComponent<VREyeRaycaster>().CurrentInteractible;
        if (item != null) item.Click();
    }

    public static void Show(string name)
    {
        var go = GameObject.Find(name);
        if (go == null) { Console.WriteLine("no active object " + name); return; }
        Console.WriteLine(name + " at " + go.transform.position);
        // A TextMesh's text is shown when there is one; a UI Text is read only otherwise.
        var text = go.GetComponent<TextMesh>()?.text ?? go.GetComponent<Text>()?.text;
        if (text != null) Console.WriteLine("  text: " + text);
        var sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null) Console.WriteLine("  sprite: " + (sprite.sprite == null ? "none" : sprite.sprite.name) + (sprite.enabled ? "" : " (hidden)"));
        var animator = go.GetComponent<Animator>();
        if (animator != null) Console.WriteLine("  animator: " + string.Join(", ", animator.bools.Select(b => b.Key + "=" + b.Value)));
        // Lists direct children only, each with its own active flag, whatever its parent's state.
        foreach (Transform child in go.transform)
            Console.WriteLine("  " + child.gameObject.name + ": " + (child.gameObject.activeSelf ? "on" : "off"));
    }
}
