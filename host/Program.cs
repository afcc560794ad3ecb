// The host: boots the game as the Unity player would, then reads commands from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Wait rounds to whole frames: wait 1 runs 30 frames, and wait 0.01 runs none.
    /// </summary>
    public const float FrameSeconds = 1 / 30f;

    public static void Main()
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null) Run(line, Console.Out);
        // Prefs are saved only once standard input ends.
        PlayerPrefs.Save();
    }

    /// <summary>Registers the prefabs, calls the [RuntimeInitializeOnLoadMethod] methods and loads scene 1.</summary>
    public static void Boot()
    {
        Engine.Reset();
        Prefabs.SetLayers();
        // Heroes must be set before scene 1 loads, because Scenes.Menu reads them.
        Scenes.Heroes = Assets.Heroes();
        Engine.Build(Prefabs.Register);
        Engine.Scenes[1] = Scenes.Menu;
        Engine.Scenes[2] = Scenes.Loading;
        Engine.Scenes[3] = Scenes.Battle;
        // Every static method marked RuntimeInitializeOnLoadMethod in the game's assembly is
        // invoked with no arguments, after the prefabs exist and before the first scene. A method
        // with parameters would throw.
        foreach (var method in typeof(GameManager).Assembly.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))))
            method.Invoke(null, null);
        SceneManager.LoadScene(1);
        Engine.Frame(FrameSeconds);
    }

    public static void Run(string line, TextWriter output)
    {
        // The line splits into at most two parts, the command and the rest, so a name may contain
        // spaces.
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            // A tap sends a press, a release and then a click, all within one frame.
            case "tap": Touch(argument, output, "OnPress", true, "OnPress", false, "OnClick", null); break;
            case "hold": Touch(argument, output, "OnPress", true); break;
            case "release": Touch(argument, output, "OnPress", false); break;
            case "wait":
                // Seconds are parsed with the invariant culture: wait 1.5 works, while wait 1,5
                // prints the usage.
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) goto default;
                // Zero or negative seconds run no frame.
                for (int i = Mathf.RoundToInt(seconds / FrameSeconds); i > 0; i--) Engine.Frame(FrameSeconds);
                break;
            case "show": Show(output); break;
            case "sounds":
                foreach (var group in MasterAudio.Played.GroupBy(s => s)) output.WriteLine(group.Key + " x" + group.Count());
                // The list is cleared after each report, so sounds shows only what played since
                // the last call.
                MasterAudio.Played.Clear();
                break;
            default: output.WriteLine("commands: tap NAME, hold NAME, release NAME, wait SECONDS, show, sounds"); break;
        }
    }

    /// <summary>Sends NGUI's touch messages (name, argument pairs) to the active object, then runs a frame.</summary>
    static void Touch(string name, TextWriter output, params object[] messages)
    {
        // GameObject.Find sees active objects only, so buttons on a hidden screen cannot be
        // tapped.
        var target = GameObject.Find(name);
        if (target == null)
        {
            output.WriteLine("no active object named " + name);
            return;
        }
        // messages alternates name and argument. A null argument is passed on as it is.
        for (int i = 0; i < messages.Length; i += 2) UICamera.Notify(target, (string)messages[i], messages[i + 1]);
        Engine.Frame(FrameSeconds);
    }

    static void Show(TextWriter output)
    {
        var world = Engine.World().ToList();
        foreach (var label in world.SelectMany(g => g.GetComponents<UILabel>()).Where(l => l.enabled))
            output.WriteLine("label " + label.name + ": " + label.text);
        foreach (var sprite in world.Where(g => g.GetComponent<SpriteRenderer>() != null || g.GetComponent<UISprite>() != null))
        {
            // Only scripts from GameManager's assembly are listed.
            var scripts = sprite.GetComponents<MonoBehaviour>().Where(b => b.GetType().Assembly == typeof(GameManager).Assembly);
            var animator = sprite.GetComponent<Animator>();
            output.WriteLine("sprite " + sprite.name + " [" + string.Join(", ", scripts.Select(s => s.GetType().Name)) + "] "
                + sprite.transform.position + (animator != null && animator.current != null ? " " + animator.current.name : ""));
        }
        foreach (var camera in world.SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled))
            output.WriteLine("camera " + camera.name + " " + camera.transform.position + " " + camera.rect + " size " + camera.orthographicSize);
    }
}
