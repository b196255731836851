using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine player's part. It loads the first scene, then reads commands from
/// standard input, one a line, until the input ends or the game quits.
/// </summary>
public static class Program
{
    public const float FrameLength = 0.02f;

    // Lines logged during one command: the first of each is printed, repeats are counted.
    static readonly Dictionary<string, int> repeats = new Dictionary<string, int>();

    public static void Main(string[] args)
    {
        var first = args.Length > 0 ? args[0] : "menu";
        var prefs = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt");
        Engine.Output = line =>
        {
            if (repeats.TryGetValue(line, out var count))
                repeats[line] = count + 1;
            else
            {
                repeats[line] = 1;
                Console.WriteLine(line);
            }
        };
        Start(first, prefs);
        string command;
        while (!Engine.Quitting && (command = Console.ReadLine()) != null)
        {
            Run(command);
            foreach (var repeated in repeats.Where(r => r.Value > 1))
                Console.WriteLine("(x" + repeated.Value + ") " + repeated.Key);
            repeats.Clear();
        }
    }

    /// <summary>Empties the world, registers the game that starts at that scene, loads it and runs its first frame.</summary>
    static void Start(string scene, string prefsFile)
    {
        Engine.Reset(prefsFile);
        Scenes.Register(scene == "levelSelection" || scene == "modeSelection");
        Engine.LoadScene(scene);
        Engine.Frame(FrameLength);
    }

    public static void Run(string command)
    {
        var words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        switch (words[0])
        {
            case "wait":
                for (int i = (int)Math.Round(Number(words[1]) / FrameLength); i > 0 && !Engine.Quitting; i--)
                    Engine.Frame(FrameLength);
                break;
            case "tap":
                Engine.Tap(Number(words[1]), Number(words[2]));
                Engine.Frame(FrameLength);
                break;
            case "key":
                Engine.Key(Enum.Parse<KeyCode>(words[1]));
                Engine.Frame(FrameLength);
                break;
            case "call":
                Engine.Frame(FrameLength, () => Call(words[1], words[2], words.Length > 3 ? words[3] : null));
                break;
            case "show":
                Show();
                break;
            case "prefs":
                foreach (var pref in Engine.Prefs)
                    Console.WriteLine(pref.Key + " = " + pref.Value);
                break;
            default:
                Console.WriteLine("commands: wait S | tap X Y | key NAME | call OBJECT COMPONENT.METHOD [ARG] | show | prefs");
                break;
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    // What a button's click does: calls a public method on a component of the named object,
    // shown or hidden, with an int or bool argument where given.
    static void Call(string objectName, string target, string argument)
    {
        var parts = target.Split('.');
        var owner = Engine.Objects.FirstOrDefault(g => g.name == objectName);
        object component = parts[0] == "GameObject" ? owner : owner?.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == parts[0]);
        var method = component?.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == (argument == null ? 0 : 1));
        if (method == null)
        {
            Engine.Log("no " + target + " on " + objectName);
            return;
        }
        var args = argument == null ? null : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        try
        {
            method.Invoke(component, args);
        }
        catch (System.Reflection.TargetInvocationException e)
        {
            Engine.LogException(e.InnerException);
        }
    }

    /// <summary>The screen as text: each active object, its tag and place where it has a collider or sprite, what it shows.</summary>
    public static void Show()
    {
        Console.WriteLine("-- " + Engine.SceneName + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s, time scale " + Time.timeScale + " --");
        foreach (var g in Engine.Objects.Where(g => g.transform.parent == null))
            Show(g, 0);
    }

    static void Show(GameObject g, int depth)
    {
        if (!g.activeSelf)
            return;
        var line = new string(' ', depth * 2) + g.name;
        if (g.tag != "Untagged")
            line += " [" + g.tag + "]";
        if (g.GetComponent<Collider2D>() || g.GetComponent<SpriteRenderer>())
            line += " at " + g.transform.position;
        if (g.GetComponent<Text>() is Text text)
            line += ": \"" + text.text + "\"";
        if (g.GetComponent<Image>() is Image image)
            line += " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        if (g.GetComponent<Slider>() is Slider slider)
            line += " value " + slider.value.ToString("0.00", CultureInfo.InvariantCulture);
        if (g.GetComponent<Animator>() is Animator animator)
            line += " blend " + animator.GetFloat("Blend") + (animator.enabled ? "" : " (animation off)");
        if (g.GetComponent<SpriteRenderer>() is SpriteRenderer sprite && !sprite.enabled)
            line += " (sprite hidden)";
        if (g.GetComponent<AudioListener>() is AudioListener listener && !listener.enabled)
            line += " (listener off)";
        var sounds = g.GetComponents<AudioSource>();
        var playing = Enumerable.Range(0, sounds.Length).Where(i => sounds[i].isPlaying).ToList();
        if (playing.Count > 0)
            line += " playing " + string.Join(",", playing);
        Console.WriteLine(line);
        for (int i = 0; i < g.transform.childCount; i++)
            Show(g.transform.GetChild(i).gameObject, depth + 1);
    }
}
