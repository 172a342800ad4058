// Stand-in for the Unity engine (UnityEngine): the frame loop, engine messages, coroutines,
// destroys and level loads, with Time, Application, Screen, Input, Debug and PlayerPrefs.
// Not Unity's code; it runs the scripts as the player would, with no physics, rendering or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double wakeAt;
            public int wakeFrame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<string> log = new List<string>();
        internal static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Touch[] touches = new Touch[0];
        internal static Vector2? click;
        internal static List<GUIRecord> gui = new List<GUIRecord>();
        internal static readonly List<AudioClip> clips = new List<AudioClip>();
        internal static int frame, vibrations, loadedLevel = -1;
        internal static double clock, levelClock;
        internal static string loadedLevelName = "", pendingLevel;
        internal static bool quit;

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        static bool Alive(MonoBehaviour b)
        {
            return b.owner.inScene && !b.owner.destroyed && b.owner.components.Contains(b);
        }

        static List<MonoBehaviour> Running()
        {
            return objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.started).ToList();
        }

        // Engine messages are found by name, public or private, with no argument or one.
        internal static bool Call(Component target, string message, object argument)
        {
            for (Type t = target.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
                if (m == null) continue;
                try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { argument }); }
                catch (TargetInvocationException e) { Debug.LogError("Exception: " + e.InnerException); }
                return true;
            }
            return false;
        }

        internal static bool Send(GameObject target, string message, object argument)
        {
            bool found = false;
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
                found |= Call(b, message, argument);
            return found;
        }

        internal static void Resume(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.LogError("Exception: " + e); more = false; }
            routines.Remove(r);
            if (!more) return;
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            r.wakeAt = clock + (wait == null ? 0 : wait.seconds);
            r.wakeFrame = frame + 1;
            routines.Add(r);
        }

        internal static GameObject Copy(GameObject source, Transform parent)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, isStatic = source.isStatic };
            Transform t = copy.transform;
            if (parent != null) t.parent = parent;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                Component n = copy.GetComponent(c.GetType());
                if (n == null || n.GetType() != c.GetType()) n = copy.AddComponent(c.GetType());
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object v = f.GetValue(c);
                    if (v is Array) v = ((Array)v).Clone();
                    else if (v is IList && v.GetType().IsGenericType) v = Activator.CreateInstance(v.GetType(), v);
                    f.SetValue(n, v);
                }
            }
            foreach (Transform child in source.transform.children) Copy(child.gameObject, t);
            return copy;
        }

        internal static void DestroyNow(Object target)
        {
            GameObject g = target as GameObject;
            Component c = target as Component;
            if (g != null)
            {
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                foreach (GameObject x in Tree(g).ToList())
                {
                    x.destroyed = true;
                    x.inScene = false;
                    objects.Remove(x);
                }
            }
            else if (c != null && !(c is Transform)) c.owner.components.Remove(c);
        }

        internal static void ClearScene()
        {
            foreach (GameObject g in objects) { g.destroyed = true; g.inScene = false; }
            objects.Clear();
            toStart.Clear();
            routines.Clear();
            destroyQueue.Clear();
        }

        // Start for new components (in the order added), Update, due coroutines, OnGUI, then
        // deferred destroys and a pending level load.
        internal static void RunFrame()
        {
            frame++;
            clock += Time.deltaTime;
            levelClock += Time.deltaTime;
            // Components added during Start also start in this frame, before any Update.
            while (toStart.Count > 0)
            {
                List<MonoBehaviour> starting = toStart.ToList();
                toStart.Clear();
                foreach (MonoBehaviour b in starting)
                    if (Alive(b)) { b.started = true; Call(b, "Start", null); }
            }
            foreach (MonoBehaviour b in Running()) if (Alive(b)) Call(b, "Update", null);
            foreach (Routine r in routines.ToList())
            {
                if (!Alive(r.owner)) routines.Remove(r);
                else if (frame >= r.wakeFrame && clock >= r.wakeAt - 1e-6) Resume(r);
            }
            // The screen list is replaced and OnGUI runs once per frame, so Host.Gui holds only
            // the last frame. Unity calls OnGUI several times a frame, once per GUI event such as
            // layout and repaint.
            gui = new List<GUIRecord>();
            foreach (MonoBehaviour b in Running()) if (Alive(b)) Call(b, "OnGUI", null);
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            keys.Clear();
            // Host touches last only one frame here. In Unity a finger held down stays in
            // Input.touches from frame to frame.
            touches = new Touch[0];
            click = null;
            if (pendingLevel != null) Load();
        }

        internal static void Load()
        {
            string name = pendingLevel;
            pendingLevel = null;
            ClearScene();
            levelClock = 0;
            loadedLevel = levels.FindIndex(l => l.Key == name);
            loadedLevelName = name;
            levels[loadedLevel].Value();
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        /// <summary>
        /// Each frame is one fixed 0.02 s step, so 50 frames make one second. Unity's deltaTime is
        /// the measured length of the last frame.
        /// </summary>
        internal const float step = 0.02f;
        public static float timeScale = 1f;
        public static float deltaTime { get { return step * timeScale; } }
        /// <summary>
        /// Equal to deltaTime here, whereas Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedTime { get { return (float)Engine.clock; } }
        public static float timeSinceLevelLoad { get { return (float)Engine.levelClock; } }
    }

    public static class Application
    {
        public static int loadedLevel { get { return Engine.loadedLevel; } }
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }
        /// <summary>
        /// Only sets a flag that the host reads, while a built Unity player closes on Quit.
        /// </summary>
        public static void Quit() { Engine.quit = true; }

        public static void LoadLevel(int index)
        {
            if (index >= 0 && index < Engine.levels.Count) Engine.pendingLevel = Engine.levels[index].Key;
            else Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
        }

        public static void LoadLevel(string name)
        {
            if (Engine.levels.Any(l => l.Key == name)) Engine.pendingLevel = name;
            else Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    public enum KeyCode { None, Escape, H }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
        public static Touch[] touches { get { return (Touch[])Engine.touches.Clone(); } }
        public static int touchCount { get { return Engine.touches.Length; } }
        public static Touch GetTouch(int index) { return Engine.touches[index]; }
    }

    public static class Debug
    {
        static void Write(string text)
        {
            Engine.log.Add(text);
            Console.WriteLine(text);
        }
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
    }

    public static class PlayerPrefs
    {
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            int v;
            return Engine.prefs.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { Engine.prefs[key] = value; }
        public static bool HasKey(string key) { return Engine.prefs.ContainsKey(key); }
    }
}
