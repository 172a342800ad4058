/*
 * Checks traffic. TileGenerator spawns registered vehicle prefabs on RoadManager road points near
 * the player. VehicleTrigger cars drive from node to node, brake for what is ahead, stop at signs
 * and lights, gain or lose physics bodies with distance from the player, and crash on contact;
 * MoveVehicle is tested separately. Traffic registers prefabs built by Car, lays the level out
 * with Stage.Level and runs two frames. Cell points Host.ResourcesFolder at a temporary copy of
 * the shipped resources with one cell file rewritten.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class TrafficTests
{
    /// <summary>
    /// The 2×2×4 collider gives VehicleLength 4 and HalfLength 2. The wheel renderer starts hidden,
    /// and VehicleTrigger shows it once running.
    /// </summary>
    static GameObject Car(string name, Vector3 position)
    {
        GameObject car = Stage.Make(name, position, typeof(BoxCollider), typeof(VehicleTrigger));
        car.tag = "GameController";
        car.GetComponent<BoxCollider>().size = new Vector3(2, 2, 4);
        Stage.Child(car, "FrontWheel", position, typeof(MeshRenderer)).renderer.enabled = false;
        return car;
    }

    // A level with the player at (0, 0, playerZ) and the traffic prefabs, after two frames.
    static TileGenerator Traffic(string tile, int cars, float maxSpeed = 10, float playerZ = -190)
    {
        // Only two prefab names exist, so cars must be 0 to 2.
        string[] names = { "VehicleCopCar", "VehicleCoupe" };
        for (int i = 0; i < cars; i++)
        {
            GameObject prefab = Car(names[i], new Vector3(0, 0, 0));
            prefab.GetComponent<VehicleTrigger>().MaxSpeed = maxSpeed;
            Host.RegisterPrefab("Vehicles/" + names[i], prefab);
        }
        // The player car is created after the prefabs are registered. TileGenerator lists it first
        // in Cars, ahead of the spawned traffic.
        Stage.Level(new Vector3(0, 0, playerZ), cars, tile);
        Host.RunFrames(2);
        return GameObject.Find("_World").GetComponent<TileGenerator>();
    }

    // The shipped loop with every road point of the given type, plus extra lines.
    static string Cell(int number, int type, string extra)
    {
        // Named per process; the shipped files are copied again on each call, overwriting earlier
        // copies.
        string dir = Path.Combine(Path.GetTempPath(), "traffic-cells-" + Environment.ProcessId);
        string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
        foreach (string f in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(f.Replace(shipped, dir)));
            File.Copy(f, f.Replace(shipped, dir), true);
        }
        string text = File.ReadAllText(Path.Combine(shipped, "Cells", "Cell0001.txt"));
        // Every road point of Cell0001 gets the given type, and the extra lines are appended. For
        // example, number 2 writes Cell0002.txt, and the returned tile name is "Tile (2;a)".
        File.WriteAllText(Path.Combine(dir, "Cells", "Cell" + number.ToString("0000") + ".txt"), text.Replace("roadpoint;0;", "roadpoint;" + type + ";") + extra);
        Host.ResourcesFolder = dir;
        return "Tile (" + number + ";a)";
    }

    // A second piece from the loop's first node: that node has two successors.
    const string Branch = "roadpoint;0;0.20;0;0.20;0.30;0;0.20\n";

    [Fact]
    public void TrafficSpawnsCarsAndDrivesThemAlongTheRoad()
    {
        Stage.Reset();
        TileGenerator gen = Traffic(Cell(2, 0, Branch), 2, 10, 1);
        RoadManager roads = GameObject.Find("_Roads").GetComponent<RoadManager>();

        Assert.Equal(new[] { "Player", "VehicleCopCar(Clone)", "VehicleCoupe(Clone)" }, gen.Cars.Select(c => c.name));
        GameObject[] cars = gen.Cars.Skip(1).ToArray();
        for (int c = 1; c <= cars.Length; c++)
        {
            // Each car stands on a node 30 to 180 from the player and heads for its successor;
            // within 45 of the player it has one body and a solid collider.
            Vector3 p = cars[c - 1].transform.position;
            // NextPointIndex keeps four slots per node, and slot 0 of the car's node must be the
            // node it is heading for.
            Assert.Contains(Enumerable.Range(0, roads.PointsFrom.Count), n =>
                roads.NextPointIndex[n * 4] == gen.PosIndex[c] && Vector3.Distance(p, roads.PointsFrom[n]) < 1);
            Assert.Equal(roads.PointsFrom[gen.PosIndex[c]], gen.target[c]);
            Assert.Single(cars[c - 1].GetComponentsInChildren<Rigidbody>());
            Assert.True(cars[c - 1].collider.enabled && !cars[c - 1].collider.isTrigger);
        }
        // Runs 20 seconds of 50 frames each. Every car stays on the loop, 24 to 31 from the centre
        // along x or z, and moves 1 to 4 units per second.
        for (int second = 0; second < 20; second++)
        {
            Vector3[] before = cars.Select(c => c.transform.position).ToArray();
            Host.RunFrames(50);
            for (int i = 0; i < cars.Length; i++)
            {
                Vector3 p = cars[i].transform.position;
                Assert.InRange(Math.Max(Math.Abs(p.x), Math.Abs(p.z)), 24f, 31f);
                Assert.InRange(Vector3.Distance(p, before[i]), 1f, 4f);
            }
        }
        // At z -100 the player is over 60 from every car on the loop, and both cars lose their
        // bodies within 2 frames.
        gen.Cars[0].transform.position = new Vector3(0, 0, -100);
        Host.RunFrames(2);
        foreach (GameObject car in cars) Assert.Empty(car.GetComponentsInChildren<Rigidbody>());
    }

    [Fact]
    public void TrafficBrakesAndStopsForACarAheadAndIsReplacedWhenFar()
    {
        Stage.Reset();
        TileGenerator gen = Traffic("Tile (1;a)", 1);
        Transform car = gen.Cars[1].transform, player = gen.Cars[0].transform;
        VehicleTrigger v = gen.VehicleData[1];
        // Puts the player at (x, 0, z) in the car's own frame with the same heading, then runs a
        // frame.
        Action<float, float> ahead = (x, z) =>
        {
            player.rotation = car.rotation;
            player.position = car.TransformPoint(x, 0, z);
            Host.RunFrames(1);
        };

        // 12 ahead the car slows to 8.4; 7 ahead it slows to 5.2. Half a unit to the side and 4
        // ahead, it stops within five frames and does not move. With the player 30 behind, it
        // starts again at 0.4.
        ahead(0, 12);
        Assert.Equal(3, v.Action);
        Assert.Equal(8.4f, v.Speed, 3);
        ahead(0, 7);
        Assert.Equal(4, v.Action);
        Assert.Equal(5.2f, v.Speed, 3);
        ahead(-0.5f, 4);
        Vector3 stopped = car.position;
        Host.RunFrames(5);
        Assert.Equal(0, v.Action);
        Assert.Equal(0, v.Speed);
        Assert.Equal(stopped, car.position);
        ahead(0, -30);
        Assert.Equal(2, v.Action);
        Assert.Equal(0.4f, v.Speed, 3);

        ahead(-0.5f, 4);
        // Puts the player 265 from the car, on the far side of the origin. Within 3 frames the car
        // is replaced by one at full speed 10, 110 to 250 from the player.
        player.position = car.position * (1 - 265 / car.position.magnitude);
        Host.RunFrames(3);
        Assert.Equal(1, v.Action);
        Assert.Equal(10, v.Speed);
        Assert.InRange(Vector3.Distance(player.position, car.position), 110f, 250f);

        // A car later in the list that only meets the far probe keeps the hard stop.
        Stage.Reset();
        gen = Traffic("Tile (1;a)", 2);
        car = gen.Cars[1].transform;
        player = gen.Cars[0].transform;
        // The second car is put 12 ahead of the first. The player then stands 4 ahead, so the
        // first car still has to stop hard.
        gen.Cars[2].transform.rotation = car.rotation;
        gen.Cars[2].transform.position = car.TransformPoint(0, 0, 12);
        ahead(-0.5f, 4);
        Assert.Equal(new[] { 0, 0 }, new[] { gen.VehicleData[1].Action, (int)gen.VehicleData[1].Speed });
    }

    [Fact]
    public void TrafficPhysicsFollowsPlayerDistanceAndCrashedCarsAreReplaced()
    {
        Stage.Reset();
        TileGenerator gen = Traffic("Tile (1;a)", 1);
        GameObject car = gen.Cars[1], player = gen.Cars[0];
        VehicleTrigger v = gen.VehicleData[1];
        // Puts the player d ahead along z and runs two frames. Checks that the collider and the
        // wheel renderer are switched together, and returns whether the car has a Rigidbody.
        Func<float, bool> at = d =>
        {
            player.transform.position = car.transform.position + new Vector3(0, 0, d);
            Host.RunFrames(2);
            Assert.Equal(car.collider.enabled, v.Wheels[0].renderer.enabled);
            return car.rigidbody != null;
        };

        // The body is gained at 40, kept at 48 and dropped at 55. After that it is not regained at
        // 48, only at 40.
        Assert.True(at(40));
        Assert.False(car.collider.isTrigger);
        Assert.True(car.collider.enabled);
        Assert.False(car.rigidbody.useGravity);
        Assert.Equal(2000, car.rigidbody.mass);
        Assert.True(at(48));
        Assert.False(at(55));
        Assert.False(car.collider.enabled);
        Assert.False(at(48));
        Assert.True(at(40));

        // At timeScale 0.4 the car does not move over five frames.
        Time.timeScale = 0.4f;
        Vector3 p = car.transform.position;
        Host.RunFrames(5);
        Assert.Equal(p, car.transform.position);
        Time.timeScale = 1;

        // After the crash the car stays put with Drive 2. Moving the player 150 away gets it
        // replaced by a car at Drive 1, uncrashed and at speed 10.
        Host.Collide(car, player, new Vector3(5, 0, 0));
        p = car.transform.position;
        Assert.True(at(40));
        Assert.Equal(p, car.transform.position);
        Assert.Equal(2, v.Drive);
        Assert.False(at(150));
        Assert.Equal(1, v.Drive);
        Assert.Equal(0, v.Crashed);
        Assert.Equal(10, v.Speed);
    }

    [Fact]
    public void TrafficStopsAtStopSignsAndWaitsForTheLights()
    {
        // Each case is {cell number and road type, action before, action after, required light
        // phase}, where 0 means any phase. A case passes if the car makes that change in action at
        // least once while below 0.5 speed.
        foreach (int[] c in new[] { new[] { 1001, 5, 6, 0 }, new[] { 1002, 10, 2, 1 }, new[] { 1004, 11, 12, 1 },
            new[] { 1003, 20, 2, 3 }, new[] { 1005, 21, 22, 3 } })
        {
            Stage.Reset();
            TileGenerator gen = Traffic(Cell(c[0], c[0], ""), 1);
            VehicleTrigger v = gen.VehicleData[1];
            List<int> actions = new List<int> { v.Action };
            int stops = 0;
            for (int f = 0; f < 1000; f++)
            {
                Host.RunFrames(1);
                int last = actions[actions.Count - 1];
                if (v.Action == last) continue;
                actions.Add(v.Action);
                if (last != c[1] || v.Action != c[2]) continue;
                Assert.True(c[3] == 0 || c[3] == gen.TrafficLightsSequence);
                if (v.Speed < 0.5f) stops++;
            }
            Assert.True(stops > 0);
        }
    }

    [Fact]
    public void TrafficTakesRandomBranches()
    {
        Stage.Reset();
        // At a max speed of 200, 3000 frames are enough for the car to take both branches, so
        // segments 0 and 24 both appear.
        TileGenerator gen = Traffic(Cell(2, 0, Branch), 1, 200);
        HashSet<int> segments = new HashSet<int>();
        for (int f = 0; f < 3000; f++)
        {
            Host.RunFrames(1);
            segments.Add(gen.PosIndex[1]);
        }
        Assert.Contains(0, segments);
        Assert.Contains(24, segments);
    }

    [Fact]
    public void VehicleTriggerCrashesWhenHitAndShowsItsWheels()
    {
        Stage.Reset();
        GameObject car = Car("Car", new Vector3(0, 0, 0));
        car.AddComponent<Rigidbody>().useGravity = false;
        GameObject player = Stage.Make("Player", new Vector3(0, 0, -5), typeof(BoxCollider));
        player.tag = "Player";
        VehicleTrigger v = car.GetComponent<VehicleTrigger>();
        Host.RunFrames(10);

        // Traffic cars start as triggers. A player entering turns the collider solid and enlarges
        // it to 2.2 × 1.8 × 6.6, that is 1.1, 0.9 and 1.65 times 2 × 2 × 4.
        Assert.True(car.collider.isTrigger);
        Assert.Equal(4, v.VehicleLength);
        Assert.Equal(2, v.HalfLength);
        Assert.Equal(1, v.Status);
        Assert.True(Assert.Single(v.Wheels).renderer.enabled);
        v.Speed = 10;
        Host.TriggerEnter(car, player);
        Assert.False(car.collider.isTrigger);
        Assert.Equal(new Vector3(2.2f, 1.8f, 6.6f), car.GetComponent<BoxCollider>().size);
        Assert.Equal(2, v.Status);
        // The following contact crashes the car: driving and speed stop, the layer becomes 9,
        // gravity turns on and CrashTime is 0.2.
        Host.Collide(car, player, new Vector3(0, 0, 5));
        Assert.Equal(new[] { 2, 0, 0, 1, 9 }, new[] { v.Drive, v.Action, (int)v.Speed, v.Crashed, car.layer });
        Assert.True(car.rigidbody.useGravity);
        Assert.Equal(0.2f, v.CrashTime, 3);
    }

    [Fact]
    public void VehicleTriggerCrashesOnlyForPlayerOrCopAndNotThePlayer()
    {
        Stage.Reset();
        GameObject car = Car("Car", new Vector3(0, 0, 0)), cop = Car("Cop", new Vector3(0, 0, 8));
        GameObject player = Car("Player", new Vector3(0, 0, -8)), wall = Stage.Make("Wall", new Vector3(5, 0, 0), typeof(BoxCollider));
        GameObject other = Car("Other", new Vector3(0, 0, 20));
        player.tag = "Player";
        VehicleTrigger p = player.GetComponent<VehicleTrigger>();
        p.IsPlayer = 1;
        Host.RunFrames(1);

        // With IsPlayer 1 the collider is solid from the start, HalfLength is 2.5 and no wheels
        // are collected.
        Assert.False(player.collider.isTrigger);
        Assert.Equal(2.5f, p.HalfLength);
        Assert.Empty(p.Wheels);
        // A wall does not crash the car, and the player is not crashed by the cop. The car is
        // crashed by the cop.
        Host.Collide(car, wall, new Vector3(5, 0, 0));
        Assert.Equal(1, car.GetComponent<VehicleTrigger>().Drive);
        Host.Collide(player, cop, new Vector3(5, 0, 0));
        Assert.Equal(0, p.Crashed);
        Assert.Equal(0, player.layer);
        Host.Collide(car, cop, new Vector3(5, 0, 0));
        Assert.Equal(1, car.GetComponent<VehicleTrigger>().Crashed);
        // A trigger car touching a trigger cop makes both solid bodies and stops driving.
        Host.TriggerEnter(other, cop);
        Assert.Equal(new[] { 3000f, 2000f }, new[] { other.rigidbody.mass, cop.rigidbody.mass });
        Assert.False(cop.collider.isTrigger);
        Assert.Equal(CollisionDetectionMode.Continuous, other.rigidbody.collisionDetectionMode);
        Assert.Equal(0, other.GetComponent<VehicleTrigger>().Drive);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
    }

    [Fact]
    public void MoveVehicleJumpsAheadIntoAlternatingLanes()
    {
        Stage.Reset();
        Stage.Level(new Vector3(100, 0, 250), 0);
        Transform car = Stage.Make("LaneCar", new Vector3(60, 0, 250), typeof(Rigidbody), typeof(MoveVehicle)).transform;
        Transform player = GameObject.Find("Player").transform;
        player.position = new Vector3(110, 0, 250);
        // The car first creeps 0.3 per frame, from 60 to 60.6 in two frames.
        Host.RunFrames(2);
        Assert.Equal(60.6f, car.position.x, 3);

        // Once the player moves one unit further, the car jumps 150 ahead of it to x 261 and turns
        // to face 180°, then moves back 0.3 per frame.
        player.position = new Vector3(111, 0, 250);
        Host.RunFrames(1);
        Assert.Equal(261, car.position.x);
        Assert.Equal(180, car.eulerAngles.y, 2);
        float lane = car.position.z;
        Host.RunFrames(1);
        Assert.Equal(260.7f, car.position.x, 3);
        // The next jump again lands 150 ahead, at 550, in the other lane: 3 to each side of the
        // player's z of 250.
        player.position = new Vector3(400, 0, 250);
        Host.RunFrames(1);
        Assert.Equal(550, car.position.x);
        Assert.Equal(new[] { 247f, 253f }, new[] { lane, car.position.z }.OrderBy(z => z));
    }
}
