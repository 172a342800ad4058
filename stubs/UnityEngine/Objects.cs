// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, transforms and
// MonoBehaviour, in one scene that the frame loop (Engine.cs) runs. Not Unity's code; only what
// the scripts call, with the engine's plain behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be copied in this stub, and any component throws
            // ArgumentException; Unity instead clones the component's whole game object and
            // returns the copied component.
            GameObject source = original as GameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject copy = Engine.Copy(source, null);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object target) { Engine.destroyQueue.Add(target); }
        public static void DestroyImmediate(Object target) { Engine.DestroyNow(target); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true, destroyed;
        public string tag = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            AddComponent(typeof(Transform));
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Light light { get { return GetComponent<Light>(); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.type) == null) AddComponent(required.type);
            Component c = (Component)Activator.CreateInstance(type);
            c.owner = this;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType == typeof(GUIStyle)) f.SetValue(c, new GUIStyle());
            }
            components.Add(c);
            if (inScene && c is MonoBehaviour) Engine.toStart.Add((MonoBehaviour)c);
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return Engine.Tree(this).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public void SendMessage(string methodName)
        {
            if (!Engine.Send(this, methodName, null)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(g => g.inScene && !g.destroyed && g.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(g => g.inScene && !g.destroyed && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public Renderer renderer { get { return owner.renderer; } }
        public Collider collider { get { return owner.collider; } }
        public Rigidbody rigidbody { get { return owner.rigidbody; } }
        public Camera camera { get { return owner.camera; } }
        public Light light { get { return owner.light; } }
        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs the routine at once up to its first yield; the frame loop resumes it when due.
        public void StartCoroutine(IEnumerator routine)
        {
            // Returns nothing in this stub, unlike Unity, which returns a Coroutine that can later
            // be passed to StopCoroutine.
            Engine.Resume(new Engine.Routine { owner = this, body = routine });
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
        public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }

        public void Translate(float x, float y, float z) { position = position + rotation * new Vector3(x, y, z); }
        public void Rotate(Vector3 axis, float degrees) { localRotation = localRotation * Quaternion.AngleAxis(degrees, axis); }
        public void RotateAroundLocal(Vector3 axis, float radians) { Rotate(axis, radians * 180f / Mathf.PI); }

        // Scale is kept for the scripts to read; it does not enter world positions here.
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * p; }
        public Vector3 InverseTransformPoint(Vector3 p) { return Quaternion.Inverse(rotation) * (p - position); }
    }
}
