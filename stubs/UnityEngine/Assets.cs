// Stand-in for the Unity engine (UnityEngine): resources, meshes, materials, renderers, cameras,
// lights, GUI, audio and the device. Nothing is drawn or sounded: GUI calls, clips played and
// vibrations are recorded for the host. Not Unity's code; only what the scripts call.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object { public string text; }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Font : Object { }
    public class GUISkin : Object { }
    public class GUIStyle { public Font font; }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class Material : Object
    {
        public Color color = Color.white;
        internal Material(string name) { this.name = name; }
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException("source");
            name = source.name;
            color = source.color;
        }
    }

    public static class Resources
    {
        internal static string folder;

        // A prefab the host registered, else "<path>.txt" as a TextAsset or "<path>.mat" as a
        // Material from the host's resources folder, else null.
        public static Object Load(string path)
        {
            GameObject prefab;
            if (Engine.prefabs.TryGetValue(path, out prefab)) return prefab;
            if (folder == null) return null;
            string file = Path.Combine(folder, path);
            if (File.Exists(file + ".txt")) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
            if (File.Exists(file + ".mat")) return new Material(Path.GetFileName(path));
            return null;
        }

        public static Object Load(string path, Type type)
        {
            Object found = Load(path);
            return type.IsInstanceOfType(found) ? found : null;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
        /// <summary>
        /// These do nothing in this stub. In Unity, RecalculateNormals and RecalculateBounds
        /// compute normals and bounds from the vertices, and Optimize reorders the mesh data.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
        public void Optimize() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Reading mesh returns the shared mesh itself here. In Unity the first read gives the
        /// filter its own copy, so edits do not reach other users of the mesh.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        /// <summary>
        /// Likewise, this stub returns the shared material, so colour changes reach every renderer
        /// that shares it. Unity copies the shared material on the first read.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public class MeshRenderer : Renderer { }

    public static class RenderSettings
    {
        public static Color fogColor, ambientLight;
        public static float fogDensity;
        public static Material skybox;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                GameObject g = Engine.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.camera != null);
                return g == null ? null : g.camera;
            }
        }

        // A perspective ray through a screen point (pixels, origin bottom left).
        public Ray ScreenPointToRay(Vector2 point)
        {
            float h = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float aspect = Screen.width / (float)Screen.height;
            Vector3 d = new Vector3((2 * point.x / Screen.width - 1) * h * aspect, (2 * point.y / Screen.height - 1) * h, 1);
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public class Terrain : Component { public TerrainData terrainData; }

    public class TerrainData : Object
    {
        public int heightmapWidth, heightmapHeight;
        public Vector3 heightmapScale;
    }

    public class GUIRecord
    {
        public string Kind, Text;
        public Rect Rect;
    }

    public static class GUI
    {
        static void Record(string kind, Rect rect, string text)
        {
            Engine.gui.Add(new GUIRecord { Kind = kind, Rect = rect, Text = text });
        }

        public static void Label(Rect rect, string text, GUIStyle style) { Record("Label", rect, text); }
        public static bool Button(Rect rect, string text, GUIStyle style) { return Button(rect, text); }

        // True when the host's click of this frame lies in the button.
        public static bool Button(Rect rect, string text)
        {
            Record("Button", rect, text);
            return Engine.click.HasValue && rect.Contains(Engine.click.Value);
        }

        public static void DrawTexture(Rect rect, Texture image, ScaleMode mode, bool alphaBlend)
        {
            Record("Texture", rect, image == null ? null : image.name);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Engine.clips.Add(clip); }
    }

    public static class AudioListener { public static float volume = 1f; }

    public static class Handheld { public static void Vibrate() { Engine.vibrations++; } }
}
