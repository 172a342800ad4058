// The host's part for one level, as the Unity player would play it: the scene is laid out in
// code (the editor's work), frames run, the player is driven along the road and the contacts
// the physics engine would report are delivered. What is printed comes from the scripts: their
// log, the places the traffic got, and the last frame's screen.
using System;
using System.IO;
using UnityEngine;
using UnityStandIn;

static class Program
{
    /// <summary>
    /// Main turns each name into a prefab at "Vehicles/" plus the name. Registering takes a prefab
    /// out of the scene, so the level's scripts can reach these only through Resources.Load.
    /// </summary>
    static readonly string[] Vehicles = { "VehicleCopCar", "VehicleCoupe", "VehicleIceCreamTruck", "VehiclePolo2",
        "VehiclePickupTruck", "VehicleSaloon", "VehicleSUV", "VehicleTaxi", "VehicleSchoolBus", "VehicleA6",
        "VehicleCeed", "VehiclePolo", "VehicleTruckMercedes" };

    /// <summary>
    /// Components are added in the order given, and the engine runs their Start in that order in
    /// the next frame.
    /// </summary>
    static GameObject Make(string name, Vector3 position, params Type[] components)
    {
        GameObject g = new GameObject(name);
        g.transform.position = position;
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    static void BuildLevel()
    {
        // The trigger collider lets the finish receive the OnTriggerEnter that Main sends once the
        // driver comes within 3 units.
        GameObject finish = Make("Finish", new Vector3(0, 0, 30), typeof(MeshRenderer), typeof(BoxCollider), typeof(AreaEnter));
        finish.collider.isTrigger = true;

        MissionControl mission = Make("_Main", new Vector3(0, 0, 0), typeof(MissionControl)).GetComponent<MissionControl>();
        mission.MissionDescription = "Pick up both boxes, then drive to the finish.";
        // Two, matching the two boxes laid out at the end of this method.
        mission.MissionRequiredValue = 2;
        mission.RequiresArrivalAtFinishPoint = 1;
        mission.TimeLimit = 100;
        mission.Checkpoints = new[] { finish };
        // The same point as the Player object laid out below.
        mission.PlayerPos = new Vector3(-30, 0, -30);
        mission.texture = new Texture2D();
        mission.Sound = new AudioClip();
        mission.GuiFontSize = new[] { new Font(), new Font(), new Font() };

        // Camera.main finds the camera by this tag.
        Make("_MainCamera", new Vector3(0, 60, -60), typeof(Camera)).tag = "MainCamera";
        Make("_Directional light", new Vector3(0, 100, 0), typeof(Light));

        GameObject world = Make("_World", new Vector3(0, 0, 0), typeof(WorldConstructor), typeof(TileGenerator));
        world.GetComponent<TileGenerator>().VehicleCount = 3;
        GameObject tile = Make("Tile (1;a)", new Vector3(0, 0, 0), typeof(MeshRenderer), typeof(BoxCollider));
        tile.transform.parent = world.transform;
        Make("_Roads", new Vector3(0, 0, 0), typeof(RoadManager));

        GameObject player = Make("Player", new Vector3(-30, 0, -30), typeof(BoxCollider), typeof(ObjectToMissionControl),
            typeof(PlayerDamage), typeof(VehicleTrigger));
        player.tag = "Player";
        player.GetComponent<VehicleTrigger>().IsPlayer = 1;

        foreach (string box in new[] { "Box A", "Box B" })
        {
            // Both boxes sit on the first leg of Main's route (x = -30, from z = -30 to 30): Box A
            // at z = -10 and Box B at z = 10. The driver therefore passes within the 2 units at
            // which Main reports a contact.
            GameObject b = Make(box, new Vector3(-30, 0, box == "Box A" ? -10 : 10), typeof(BoxCollider), typeof(BeverageBox));
            b.GetComponent<BeverageBox>().Sound = new AudioClip();
        }
    }

    static int Main()
    {
        // Clears anything an earlier run left behind and sets the 800 by 480 screen and random
        // seed 0. Prefabs and levels must be registered after this call.
        Host.Reset();
        Host.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        foreach (string name in Vehicles)
        {
            GameObject car = Make(name, new Vector3(0, 0, 0), typeof(BoxCollider), typeof(VehicleTrigger));
            car.tag = "GameController";
            ((BoxCollider)car.collider).size = new Vector3(2, 1.5f, 4.5f);
            Make("Wheel", new Vector3(0, 0, 0), typeof(MeshRenderer)).transform.parent = car.transform;
            // Registering removes the car and its Wheel child from the scene, so
            // FindGameObjectsWithTag below sees only tagged cars that are present in the loaded
            // level's scene.
            Host.RegisterPrefab("Vehicles/" + name, car);
        }
        // Registration order is the build index for Application.LoadLevel(int): this level is 0
        // and the menu is 1.
        Host.RegisterLevel("Game01_Level01", BuildLevel);
        Host.RegisterLevel("Game01_MainMenu", () => Make("Menu", new Vector3(0, 0, 0), typeof(MainMenu)));
        // What the main menu leaves for the level it starts.
        PlayerPrefs.SetInt("LastMission", 1);
        PlayerPrefs.SetInt("LastLevel", 1);
        // Builds the level now, but its scripts start only in the first frame that runs.
        Host.LoadLevel("Game01_Level01");

        Host.RunFrames(1);
        foreach (GameObject car in GameObject.FindGameObjectsWithTag("GameController"))
            Console.WriteLine(car.name + " placed at " + car.transform.position);
        Host.RunFrames(60);

        Vector3[] route = { new Vector3(-30, 0, 30), new Vector3(0, 0, 30) };
        GameObject driver = GameObject.Find("Player");
        MissionControl main = GameObject.Find("_Main").GetComponent<MissionControl>();
        bool arrived = false;
        // The route is 60 units north and then 30 east: 360 steps of 0.25 plus one frame to switch
        // legs. The 2000-frame cap is reached only if the mission never leaves status 0.
        for (int frame = 0, leg = 0; frame < 2000 && main.MissionStatus == 0; frame++)
        {
            Vector3 p = driver.transform.position, toGo = route[leg] - p;
            // Within one step of a waypoint that is not the last, the frame advances the leg
            // without moving. At the last waypoint the driver stays put.
            if (toGo.magnitude < 0.25f && leg < route.Length - 1) leg++;
            else if (toGo.magnitude >= 0.25f) driver.transform.position = p + toGo / toGo.magnitude * 0.25f;
            foreach (string box in new[] { "Box A", "Box B" })
            {
                GameObject b = GameObject.Find(box);
                // Contact is reported on every frame the driver is within 2 units: 15 frames at
                // 0.25 per frame, unless the box leaves the scene. The null check skips a box that
                // Find no longer finds.
                if (b != null && Vector3.Distance(b.transform.position, driver.transform.position) < 2f)
                    Host.Collide(b, driver, new Vector3(0, 0, 12.5f));
            }
            GameObject finish = GameObject.Find("Finish");
            // The flag sends the trigger only once. At under 3 units it fires when the driver
            // reaches x = -2.75 on the second leg.
            if (!arrived && Vector3.Distance(finish.transform.position, driver.transform.position) < 3f)
            {
                arrived = true;
                Host.TriggerEnter(finish, driver);
            }
            Host.RunFrames(1);
        }
        // One more frame, so the screen recorded by OnGUI reflects the final status.
        Host.RunFrames(1);

        Console.WriteLine("--- screen ---");
        foreach (GUIRecord r in Host.Gui) Console.WriteLine(r.Kind + ": " + r.Text);
        Console.WriteLine("\"_Main\" scale (status, menu, points): " + main.transform.localScale);
        // The process exits with 0 only when the mission status is 1.
        return main.MissionStatus == 1 ? 0 : 1;
    }
}
