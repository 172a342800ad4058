using System;
using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Lays out scenes in code for the tests, as the editor would.
static class Stage
{
    public static void Reset()
    {
        Host.Reset();
        Host.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
    }

    public static GameObject Make(string name, Vector3 position, params Type[] components)
    {
        GameObject g = new GameObject(name);
        g.transform.position = position;
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 position, params Type[] components)
    {
        GameObject g = Make(name, position, components);
        g.transform.parent = parent.transform;
        return g;
    }
}
