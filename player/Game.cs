/*
 * Puts the process back to a first-run state, applies the menu settings and loads the first scene,
 * then turns script lines into frames, input, messages and method calls. Start must come before
 * any Do: it clears the engine, zeroes the game's writable statics, opens the prefs file and
 * registers the scene builders. Do checks each verb's word count and moves time only through
 * Engine.Step and Engine.Run, so nothing runs between lines.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the Unity player does for this game: a fresh start (statics at their defaults, as a new
/// run of the program), the menu's choices set on the loading statics, the first scene, and the
/// input script's lines.
/// </summary>
public static class Game
{
    public static void Start(string scene, string prefsPath, params string[] settings)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        // Static initializers run once per process, so each writable static of the assembly
        // declaring loading is reset to its type's default instead: a field initialized to 5
        // becomes 0, a reference null; const and readonly fields are kept.
        foreach (Type t in typeof(loading).Assembly.GetTypes())
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        Adunion4Unity.score = 0;
        // The setter reads the file at once, so saved values exist before the first scene's
        // scripts run.
        PlayerPrefs.path = prefsPath;
        Scenes.Register();
        foreach (string setting in settings)
        {
            // Each setting needs an '='; only the first one splits, so "a=b=c" sets a to "b=c".
            string[] pair = setting.Split('=', 2);
            FieldInfo field = typeof(loading).GetField(pair[0], BindingFlags.Static | BindingFlags.Public);
            if (field == null) { Console.WriteLine($"loading has no {pair[0]}"); continue; }
            field.SetValue(null, Convert.ChangeType(pair[1], field.FieldType, CultureInfo.InvariantCulture));
        }
        Engine.LoadScene(scene);
    }

    /// <summary>
    /// Rounds seconds to whole 1/30 s frames with at least one: "0.1" gives 3, "0" gives 1.
    /// </summary>
    static int Frames(string seconds) => Math.Max(1, (int)Math.Round(float.Parse(seconds, CultureInfo.InvariantCulture) / Engine.step));

    static object Arg(string text, Type type)
    {
        if (type != typeof(Vector3)) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        float[] xyz = text.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        return new Vector3(xyz[0], xyz[1], xyz[2]);
    }

    /// <summary>One line of the input script: wait, hold, touch, drag, send, call or video.</summary>
    public static void Do(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            // Engine.Run rounds without a minimum, so "wait 0.01" (0.3 frames) runs none.
            case "wait" when w.Length == 2:
                Engine.Run(F(1));
                break;
            case "hold" when w.Length == 3:
                foreach (string key in w[1].Split('+')) Input.SetKey(key, true);
                Engine.Run(F(2));
                foreach (string key in w[1].Split('+')) Input.SetKey(key, false);
                break;
            case "touch" when w.Length == 4:
                // At least two frames so Began and Ended fall on separate frames: "touch 640 360
                // 0.1" gives Began, Stationary, Ended.
                int n = Math.Max(2, Frames(w[3]));
                for (int i = 0; i < n; i++)
                {
                    TouchPhase phase = i == 0 ? TouchPhase.Began : i == n - 1 ? TouchPhase.Ended : TouchPhase.Stationary;
                    Input.SetTouches(new Touch { position = new Vector2(F(1), F(2)), phase = phase });
                    Engine.Step();
                }
                Input.SetTouches();
                break;
            case "drag" when w.Length == 6:
                int m = Math.Max(2, Frames(w[5]));
                Vector3 from = new Vector3(F(1), F(2), 0), to = new Vector3(F(3), F(4), 0);
                for (int i = 0; i < m; i++)
                {
                    // t goes from 0 to 1: with 3 frames the point is at the start, the midpoint,
                    // then the end.
                    Vector3 at = Vector3.Lerp(from, to, i / (m - 1f));
                    Input.SetMouse(at, true);
                    Input.SetTouches(new Touch { position = at, phase = i == 0 ? TouchPhase.Began : i == m - 1 ? TouchPhase.Ended : TouchPhase.Moved });
                    Engine.Step();
                }
                Input.SetTouches();
                Input.SetMouse(to, false);
                Engine.Step();
                break;
            case "send" when w.Length == 3 || w.Length == 4:
                GameObject target = GameObject.Find(w[1]);
                if (target == null) { Console.WriteLine($"no active object {w[1]}"); break; }
                // The value becomes an int if it parses as one, else a float, else stays text:
                // "3", "2.5" and "fire" give 3, 2.5f and "fire".
                object arg = w.Length < 4 ? null : int.TryParse(w[3], out int k) ? k
                    : float.TryParse(w[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) ? x : (object)w[3];
                if (arg == null) target.SendMessage(w[2]);
                else target.SendMessage(w[2], arg);
                break;
            case "call" when w.Length >= 3:
                GameObject holder = GameObject.Find(w[1]);
                foreach (MonoBehaviour script in holder == null ? new MonoBehaviour[0] : holder.GetComponentsInChildren<MonoBehaviour>())
                {
                    MethodInfo method = script.GetType().GetMethods().FirstOrDefault(mi => mi.Name == w[2] && mi.GetParameters().Length == w.Length - 3);
                    // Scripts on children are skipped, so only those on the named object itself
                    // are tried; the first with a public method of that name and argument count
                    // wins.
                    if (script.gameObject != holder || method == null) continue;
                    object[] args = method.GetParameters().Select((p, i) => Arg(w[i + 3], p.ParameterType)).ToArray();
                    if (method.Invoke(script, args) is IEnumerator routine) script.StartCoroutine(routine);
                    return;
                }
                Console.WriteLine($"no active object {w[1]} with a public {w[2]} of {w.Length - 3} arguments");
                break;
            case "video" when w.Length == 2:
                AdVedioCallBack.Instance.Request(Enum.Parse<AdVedioCallBack.Video>(w[1]));
                break;
            default:
                Console.WriteLine("unknown input line: " + line);
                break;
        }
    }
}
