using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene through the player, as the program does, with its own PlayerPrefs file.</summary>
static class Play
{
    public static StringWriter Start(string scene, params string[] settings)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Game.Start(scene, prefs, settings);
        return output;
    }

    public static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
}
