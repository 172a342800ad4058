// The host's part of the Unity stand-in: what the Unity player and editor would do, for the
// example and the tests. It lays nothing out itself: the caller builds the scene in code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityStandIn
{
    public static class Host
    {
        // Empties the scene, the prefabs, the build settings, PlayerPrefs, the log and the screen.
        public static void Reset()
        {
            Engine.ClearScene();
            Engine.prefabs.Clear();
            Engine.levels.Clear();
            Engine.prefs.Clear();
            Engine.log.Clear();
            Engine.gui = new List<GUIRecord>();
            Engine.clips.Clear();
            Engine.keys.Clear();
            Engine.touches = new Touch[0];
            Engine.click = null;
            Engine.frame = Engine.vibrations = 0;
            Engine.clock = Engine.levelClock = 0;
            Engine.loadedLevel = -1;
            Engine.loadedLevelName = "";
            Engine.pendingLevel = null;
            Engine.quit = false;
            Time.timeScale = 1f;
            AudioListener.volume = 1f;
            RenderSettings.skybox = null;
            UnityEngine.Random.seed = 0;
            SetScreen(800, 480);
        }

        public static string ResourcesFolder { set { Resources.folder = value; } }
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        // The prefab leaves the scene: it is found only through Resources.Load(path).
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            foreach (GameObject g in Engine.Tree(prefab).ToList())
            {
                g.inScene = false;
                Engine.objects.Remove(g);
                Engine.toStart.RemoveAll(b => b.gameObject == g);
            }
            Engine.prefabs[path] = prefab;
        }

        // Adds a scene to the build settings; its builder lays the scene out when it is loaded.
        public static void RegisterLevel(string name, Action builder)
        {
            Engine.levels.Add(new KeyValuePair<string, Action>(name, builder));
        }

        // Loads a registered scene now, as the player does at launch.
        public static void LoadLevel(string name)
        {
            Engine.pendingLevel = name;
            Engine.Load();
        }

        public static void PressKey(KeyCode key) { Engine.keys.Add(key); }
        public static void SetTouches(params Touch[] touches) { Engine.touches = touches; }
        public static void Click(float x, float y) { Engine.click = new Vector2(x, y); }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Engine.RunFrame();
        }

        // Contacts as the physics engine would report them, to the scripts of both objects.
        public static void Collide(GameObject a, GameObject b, Vector3 relativeVelocity)
        {
            Engine.Send(a, "OnCollisionEnter", new Collision { gameObject = b, relativeVelocity = relativeVelocity,
                contacts = new[] { new ContactPoint { thisCollider = a.collider, otherCollider = b.collider } } });
            Engine.Send(b, "OnCollisionEnter", new Collision { gameObject = a, relativeVelocity = relativeVelocity,
                contacts = new[] { new ContactPoint { thisCollider = b.collider, otherCollider = a.collider } } });
        }

        public static void TriggerEnter(GameObject zone, GameObject other)
        {
            Engine.Send(zone, "OnTriggerEnter", other.collider);
            Engine.Send(other, "OnTriggerEnter", zone.collider);
        }

        public static void TriggerExit(GameObject zone, GameObject other)
        {
            Engine.Send(zone, "OnTriggerExit", other.collider);
            Engine.Send(other, "OnTriggerExit", zone.collider);
        }

        public static List<GUIRecord> Gui { get { return Engine.gui; } }
        public static List<string> Log { get { return Engine.log; } }
        public static List<AudioClip> ClipsPlayed { get { return Engine.clips; } }
        public static int Vibrations { get { return Engine.vibrations; } }
        public static bool QuitCalled { get { return Engine.quit; } }
    }
}
