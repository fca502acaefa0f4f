// Stand-in for the Unity player loop and its static services (Time, Application, Screen, Input,
// PlayerPrefs, Debug, coroutines, invokes). Engine is the host's side: player/ registers its scene
// builders in Engine.scenes and drives the frames with Step and Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal int resumeFrame;
        internal WWW www;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Engine
    {
        public const float step = 1f / 30f;
        /// <summary>Scene builders by name, registered by the host.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string currentScene;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> rigidbodies = new List<Rigidbody>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invoke> invokes = new List<Invoke>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        internal static double time;
        internal static int frame;
        internal static string pendingLevel;
        static bool building;

        class Invoke { public MonoBehaviour owner; public string method; public double next; public float rate; }

        /// <summary>Clears the scene, time, random seed, input and the ad and store stand-ins.</summary>
        public static void Reset()
        {
            ClearScene();
            time = 0; frame = 0; pendingLevel = null; currentScene = null;
            Time.timeScale = 1f; Time.deltaTime = 0f;
            AudioListener.volume = 1f;
            Random.InitState(1);
            Input.Clear();
            global::Adunion4Unity.Instance = new global::Adunion4Unity();
            global::AdVedioCallBack.Instance = new global::AdVedioCallBack();
            global::AdPayCallback.Instance = new global::AdPayCallback();
            Prime31.AdMobAndroid.interstitialLoaded = false;
        }

        static void ClearScene()
        {
            foreach (GameObject o in objects.ToList()) DestroyNow(o);
            objects.Clear(); scripts.Clear(); colliders.Clear(); rigidbodies.Clear();
            coroutines.Clear(); invokes.Clear(); destroys.Clear();
            Physics.touching.Clear();
        }

        /// <summary>Destroys every scene object and builds the named scene at once.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Console.WriteLine($"scene '{name}' is missing: it is not built by this player");
                return;
            }
            ClearScene();
            currentScene = name;
            Console.WriteLine($"--- scene {name}");
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject o in objects.ToList())
                if (o.transform.parent == null) Awaken(o);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour m) scripts.Add(m);
            if (c is Collider col) colliders.Add(col);
            if (c is Rigidbody rb) rigidbodies.Add(rb);
        }

        /// <summary>Main, UnityScript's load-time entry, runs once when an object is first active.</summary>
        internal static void Awaken(GameObject root)
        {
            if (building) return;
            foreach (GameObject g in root.Tree(false).ToList())
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
                    if (!m.mainDone && !m.destroyed) { m.mainDone = true; Call(m, "Main"); }
        }

        internal static void Deactivated(GameObject root)
        {
            var gone = new HashSet<GameObject>(root.Tree(true));
            coroutines.RemoveAll(c => gone.Contains(c.owner.gameObject));
        }

        /// <summary>Runs one frame of 1/30 s of game time.</summary>
        public static void Step()
        {
            frame++;
            // deltaTime is always the fixed 1/30 s step times timeScale, unlike Unity, where it is
            // the measured length of the previous frame.
            Time.deltaTime = step * Time.timeScale;
            time += Time.deltaTime;
            foreach (MonoBehaviour m in scripts.ToList())
                if (Runs(m, false) && !m.mainDone) { m.mainDone = true; Call(m, "Main"); }
            foreach (MonoBehaviour m in scripts.ToList())
                if (Runs(m, true) && !m.started) { m.started = true; Call(m, "Start"); }
            Physics.Simulate(Time.deltaTime);
            foreach (MonoBehaviour m in scripts.ToList())
                if (Runs(m, true) && m.started) Call(m, "Update");
            RunCoroutines();
            RunInvokes();
            foreach (MonoBehaviour m in scripts.ToList())
                if (Runs(m, true) && m.started) Call(m, "LateUpdate");
            foreach (var d in destroys.ToList())
                if (d.at <= time + 1e-6) { destroys.Remove(d); DestroyNow(d.obj); }
            Input.EndFrame();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
        }

        /// <summary>Runs the frames of the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / step);
            for (int i = 0; i < frames; i++) Step();
        }

        static bool Runs(MonoBehaviour m, bool needEnabled) =>
            !m.destroyed && m.gameObject.activeInHierarchy && (!needEnabled || m.enabled);

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(mi => mi.Name == name && mi.GetParameters().Length <= 1)
                    .OrderBy(mi => mi.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a message by reflection, public or private; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Call(MonoBehaviour m, string name, object arg = null)
        {
            MethodInfo mi = Find(m.GetType(), name);
            if (mi == null) return false;
            try
            {
                object[] args = mi.GetParameters().Length == 0 ? null : new[] { Convert(arg, mi.GetParameters()[0].ParameterType) };
                if (mi.Invoke(m, args) is IEnumerator routine) m.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException) { Report(e); }
            return true;
        }

        static object Convert(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg;
            if (arg is string s && type != typeof(string)) return System.Convert.ChangeType(double.Parse(s, System.Globalization.CultureInfo.InvariantCulture), type);
            return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>An exception is printed and the game goes on, as in Unity.</summary>
        internal static void Report(Exception e)
        {
            string where = e.TargetSite == null ? "" : $" (at {e.TargetSite.DeclaringType?.Name}.{e.TargetSite.Name})";
            Console.WriteLine($"{e.GetType().Name}: {e.Message}{where}");
        }

        internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
                received |= Call(m, name, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Console.WriteLine($"SendMessage {name} has no receiver!");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            if (Advance(c)) coroutines.Add(c);
            return c;
        }

        // Runs the coroutine to its next yield; false once it has ended.
        static bool Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) return false;
            }
            catch (Exception e) { Report(e); return false; }
            object y = c.routine.Current;
            c.resumeFrame = frame + 1;
            c.resumeAt = 0; c.www = null;
            if (y is WaitForSeconds w) c.resumeAt = time + w.seconds - 1e-6;
            else if (y is WWW www) c.www = www;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!Runs(c.owner, false)) { coroutines.Remove(c); continue; }
                if (frame < c.resumeFrame || time < c.resumeAt) continue;
                if (c.www != null) c.www.Wait();
                if (!Advance(c)) coroutines.Remove(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate) =>
            invokes.Add(new Invoke { owner = owner, method = method, next = time + delay - 1e-6, rate = rate });

        static void RunInvokes()
        {
            foreach (Invoke i in invokes.ToList())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (time < i.next) continue;
                i.next += Math.Max(i.rate, 1e-4);
                Call(i.owner, i.method);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, time + t));

        static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                go.transform.parentTransform?.children.Remove(go.transform);
                foreach (Component c in go.components) Unregister(c);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                Unregister(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Unregister(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour m) { scripts.Remove(m); coroutines.RemoveAll(r => r.owner == m); invokes.RemoveAll(i => i.owner == m); }
            if (c is Collider col) colliders.Remove(col);
            if (c is Rigidbody rb) rigidbodies.Remove(rb);
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// Always Android, unlike Unity, which reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>The scene is built at the end of the frame.</summary>
        public static void LoadLevel(string name) => Engine.pendingLevel = name;
        /// <summary>
        /// Only prints the URL, unlike Unity, which opens it in the system's default browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, unlike Unity, which gives the current screen or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes straight to standard output, unlike Unity, which sends the message to the player
        /// log and the editor Console.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Saved values, kept in a plain text file (one "key<TAB>i|s<TAB>value" line each).</summary>
    public static class PlayerPrefs
    {
        static string file;
        static readonly Dictionary<string, (bool isInt, string value)> values = new Dictionary<string, (bool, string)>();

        /// <summary>The file the host keeps the values in; it is read at once.</summary>
        public static string path
        {
            get => file;
            set
            {
                file = value;
                values.Clear();
                if (file == null || !File.Exists(file)) return;
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] p = line.Split('\t', 3);
                    if (p.Length == 3) values[p[0]] = (p[1] == "i", p[2]);
                }
            }
        }

        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v.isInt ? int.Parse(v.value) : 0;
        public static string GetString(string key) => values.TryGetValue(key, out var v) && !v.isInt ? v.value : "";
        /// <summary>
        /// Every set rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until PlayerPrefs.Save or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = (true, value.ToString()); Save(); }
        public static void SetString(string key, string value) { values[key] = (false, value); Save(); }

        static void Save()
        {
            if (file != null) File.WriteAllLines(file, values.Select(p => $"{p.Key}\t{(p.Value.isInt ? "i" : "s")}\t{p.Value.value}"));
        }
    }
}
