using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scenes the way a player does: the example's own commands (wait, tap,
/// key, call), then reads the screen. Each test keeps its own PlayerPrefs, in memory.
/// </summary>
public abstract class Play
{
    protected readonly List<string> log = new List<string>();

    protected void Begin(string scene, params (string key, int value)[] prefs)
    {
        Engine.Reset();
        foreach (var (key, value) in prefs)
            Engine.Prefs[key] = value;
        UnityEngine.Random.InitState(3);
        Scenes.Register(scene == "levelSelection");
        Engine.Output = log.Add;
        Engine.LoadScene(scene);
        Run("wait 0.02");
    }

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Program.Run(command);
    }

    protected static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    protected static bool Shown(string name) => Find(name) != null;
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    protected static int Pref(string key) => PlayerPrefs.GetInt(key, -1);
    protected static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    protected static void Tap(GameObject target) =>
        Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", target.transform.position.x, target.transform.position.y));

    /// <summary>Waits in steps of a tenth of a second until the condition holds; false if it never does.</summary>
    protected static bool WaitFor(Func<bool> condition, float seconds)
    {
        for (float waited = 0; waited <= seconds; waited += 0.1f)
        {
            if (condition())
                return true;
            Run("wait 0.1");
        }
        return condition();
    }

    protected bool Logged(string line) => log.Any(l => l.Contains(line));
}
