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
        WorldConstructor.LastCellType = "";
    }

    public static GameObject Make(string name, Vector3 position, params Type[] components)
    {
        GameObject g = new GameObject(name);
        g.transform.position = position;
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    // "_Main" with its MissionControl, and the main camera.
    public static MissionControl Main()
    {
        Make("_MainCamera", new Vector3(0, 10, 0), typeof(Camera)).tag = "MainCamera";
        return Make("_Main", new Vector3(0, 0, 0), typeof(MissionControl)).GetComponent<MissionControl>();
    }

    // A level as the editor lays it out: "_Main", the camera, "_World" with its tiles, "_Roads"
    // and the player car at the given place.
    public static MissionControl Level(Vector3 player, int vehicles, params string[] tiles)
    {
        MissionControl mc = Main();
        mc.PlayerPos = player;
        GameObject world = Make("_World", new Vector3(0, 0, 0), typeof(WorldConstructor), typeof(TileGenerator));
        world.GetComponent<TileGenerator>().VehicleCount = vehicles;
        for (int i = 0; i < tiles.Length; i++)
            Child(world, tiles[i], new Vector3(100 * i, 0, 0), typeof(MeshRenderer), typeof(BoxCollider));
        Make("_Roads", new Vector3(0, 0, 0), typeof(RoadManager));
        GameObject car = Make("Player", player, typeof(BoxCollider), typeof(VehicleTrigger), typeof(ObjectToMissionControl));
        car.tag = "Player";
        car.GetComponent<VehicleTrigger>().IsPlayer = 1;
        return mc;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 position, params Type[] components)
    {
        GameObject g = Make(name, position, components);
        g.transform.parent = parent.transform;
        return g;
    }
}
