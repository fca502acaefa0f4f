using System;

/// <summary>
/// dotnet run --project player -- SCENE [NAME=VALUE ...] &lt; input.txt
/// Builds SCENE (default logo), then runs the input script read from stdin line by line.
/// PlayerPrefs are kept in playerprefs.txt in the current folder, or in the file PLAYERPREFS names.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 && !args[0].Contains('=') ? args[0] : "logo";
        string[] settings = Array.FindAll(args, a => a.Contains('='));
        string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS");
        Game.Start(scene, string.IsNullOrEmpty(prefs) ? "playerprefs.txt" : prefs, settings);
        string line;
        while ((line = Console.ReadLine()) != null) Game.Do(line);
        return 0;
    }
}
