/*
 * xUnit tests that build a level through the Stage and Host helpers, run frames, and check what
 * the world builder leaves in the RoadManager on "_Roads": road segment starts, ends, types and
 * successor links. They also check the tile meshes and the RoadDriver and VehicleAI components
 * that follow those links. Every test starts from Stage.Reset. Tiles then writes cell files into
 * the shared Dir before building. Transforms changed before the next RunFrames call show up in the
 * road points asserted afterwards.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Looked up again on each call, so after a Stage.Reset it returns the new level's manager.
    /// </summary>
    static RoadManager Roads() { return GameObject.Find("_Roads").GetComponent<RoadManager>(); }

    /// <summary>
    /// Created once for the class and shared by every test, so each Tiles call overwrites the same
    /// Cell0002 to Cell0005 files.
    /// </summary>
    static readonly string Dir = Directory.CreateTempSubdirectory().FullName;

    // A level whose cells 2 to 5 hold one ground quad and one road piece of type N.
    static Transform[] Tiles(int mode, params string[] tiles)
    {
        Stage.Reset();
        Host.ResourcesFolder = Dir;
        Directory.CreateDirectory(Path.Combine(Dir, "Cells"));
        // Each road piece runs from (0.25, 0, 0.75) to (0.75, 0, 1) in cell units, and its type
        // equals the cell number.
        for (int n = 2; n < 6; n++)
            File.WriteAllText(Path.Combine(Dir, "Cells", "Cell000" + n + ".txt"),
                "poly;4;0;0;0;1;0;0;1;0;1;0;0;1;0;0;1;0;1;1;0;1\nroadpoint;" + n + ";0.25;0;0.75;0.75;0;1\n");
        Stage.Level(new Vector3(0, 0, 0), 0, tiles);
        GameObject world = GameObject.Find("_World");
        world.GetComponent<WorldConstructor>().GenerationMode = mode;
        // Skip(1) drops the world object's own transform, so index 0 is the first tile passed in.
        return world.GetComponentsInChildren<Transform>().Skip(1).ToArray();
    }

    [Fact]
    public void WorldBuildMakesTileMeshesAndRoadPoints()
    {
        Stage.Reset();
        Stage.Level(new Vector3(0, 0, 0), 0, "Tile (1;a)");
        Host.RunFrames(1);

        GameObject tile = GameObject.Find("Tile (1;a)");
        string[] meshes = tile.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name).ToArray();
        // The tile gets exactly these two mesh children, in this order.
        Assert.Equal(new[] { "WorldElementMat_4_-50", "WorldElementMat_14_-50" }, meshes);
        MeshFilter road = GameObject.Find("WorldElementMat_14_-50").GetComponent<MeshFilter>();
        // Six vertices per road point, matching the 24 points counted below.
        Assert.Equal(24 * 6, road.mesh.vertices.Length);
        // The placeholder tile's own renderer and collider end up disabled.
        Assert.False(tile.renderer.enabled);
        Assert.False(tile.collider.enabled);
        Assert.Equal(24, Roads().PointsFrom.Count);
        Assert.Contains(Roads().PointsFrom, p => p == new Vector3(-30, 0, -30));
        Assert.Contains("Now start Traffic Manager", Host.Log);
    }

    [Fact]
    public void RoadNetworkGivesEachSegmentItsSuccessor()
    {
        Stage.Reset();
        Stage.Level(new Vector3(0, 0, 0), 0, "Tile (1;a)");
        Host.RunFrames(1);

        RoadManager roads = Roads();
        for (int i = 0; i < roads.PointsTo.Count; i++)
        {
            // Each segment has exactly one successor, and that successor starts within 0.5 of
            // where the segment ends.
            Assert.Equal(1, roads.NextPointCount[i]);
            Assert.True(Vector3.Distance(roads.PointsTo[i], roads.PointsFrom[roads.NextPoint[i]]) < 0.5f);
        }
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
    }

    [Fact]
    public void RoadDriverStepsToTheSuccessorEachFrame()
    {
        Stage.Reset();
        Stage.Level(new Vector3(0, 0, 0), 0, "Tile (1;a)");
        Host.RunFrames(1);
        Transform car = Stage.Make("Car", new Vector3(0, 0, 0), typeof(RoadDriver)).transform;

        RoadManager roads = Roads();
        // Positions must match exactly for IndexOf to find the car's segment. One frame puts the
        // car on a segment start, and the next frame moves it to that segment's successor.
        for (int frame = 0; frame < 30; frame++)
        {
            Host.RunFrames(1);
            int at = roads.PointsFrom.IndexOf(car.position);
            Assert.True(at >= 0);
            Host.RunFrames(1);
            Assert.Equal(roads.PointsFrom[roads.NextPoint[at]], car.position);
        }
    }

    [Fact]
    public void VehicleAIDrivesTheRoadAndStopsWhenHit()
    {
        Stage.Reset();
        Stage.Level(new Vector3(0, 0, 0), 0, "Tile (1;a)");
        Host.RunFrames(1);
        GameObject car = Stage.Make("Car", new Vector3(-28, 0, -33), typeof(BoxCollider), typeof(Rigidbody), typeof(VehicleAI));
        car.rigidbody.isKinematic = true;

        Host.RunFrames(1);
        // From (-28, 0, -33) the car first snaps to within 1.1 of the road point at (-30, 1, -30).
        Assert.True(Vector3.Distance(car.transform.position, new Vector3(-30, 1, -30)) < 1.1f);
        Host.RunFrames(150);
        Vector3 p = car.transform.position;
        Assert.True(Vector3.Distance(p, new Vector3(-30, 1, -30)) > 20f);
        // After 150 frames it is more than 20 away but still on the square road, where |x| or |z|
        // is within 1 of 30.
        Assert.True(Mathf.Abs(Mathf.Abs(p.x) - 30) < 1f || Mathf.Abs(Mathf.Abs(p.z) - 30) < 1f);

        // After the hit the car stays still for 200 frames with physics handed back to the
        // rigidbody, then moves again within the next 100.
        Host.Collide(car, GameObject.Find("Player"), new Vector3(5, 0, 0));
        Host.RunFrames(200);
        Assert.Equal(p, car.transform.position);
        Assert.False(car.rigidbody.isKinematic);
        Host.RunFrames(100);
        Assert.NotEqual(p, car.transform.position);
    }

    [Fact]
    public void WorldBuildReadsRandomBigAndEmptyTiles()
    {
        Tiles(0, "Tile (rand;x;2;3)", "Tile (rand;x;2;3)", "Tile (big;x;5)", "Tile (0;x)");
        // Cell 5 gets a second road piece, back to the first one's start: more pieces than polys.
        File.AppendAllText(Path.Combine(Dir, "Cells", "Cell0005.txt"), "roadpoint;5;0.75;0;1;0.25;0;0.75\n");
        Host.RunFrames(1);

        RoadManager roads = Roads();
        // One point each from the two random tiles, plus two from the big tile; "Tile (0;x)" adds
        // none and no children.
        Assert.Equal(4, roads.PointsFrom.Count);
        Assert.Single(GameObject.Find("Tile (0;x)").GetComponentsInChildren<Transform>());
        int big = roads.PointsFrom.IndexOf(new Vector3(325, 0, -125));
        Assert.Equal(5, roads.PointsType[big]);
        Assert.Equal(new Vector3(450, 0, 125), roads.PointsTo[big]);
        // The appended piece ends where the big piece starts, and each of the two is the other's
        // successor.
        Assert.Equal(roads.PointsFrom[big], roads.PointsTo[roads.NextPoint[big]]);
        Assert.Equal(big, roads.NextPoint[roads.NextPoint[big]]);
        for (int x = 0; x < 200; x += 100)
        {
            // Worked seeds: x = 0 gives 1234567 - 8950 - 9150 = 1216467, and x = 100 gives 1234567
            // + 8950 - 9150 = 1234367. The type drawn with that seed must match the tile whose
            // road starts at (x + 25, 0, -25).
            UnityEngine.Random.seed = 1234567 + (x - 50) * 179 - 50 * 183;
            Assert.Equal(2 + UnityEngine.Random.Range(0, 3), roads.PointsType[roads.PointsFrom.IndexOf(new Vector3(x + 25, 0, -25))]);
        }
    }

    [Fact]
    public void WorldBuildTurnsTilesAndSnapsThemToTheGrid()
    {
        Transform[] t = Tiles(0, "Tile (2;r)", "Tile (2;r)", "Tile (2;r)", "Tile (2;r)", "Tile (2;r)", "Tile (2;r)");
        // Rotations of 0, 90, 180, 270 and 135 degrees, plus a near-right angle of 89.9999 degrees
        // on t[5].
        for (int i = 0; i < 5; i++) t[i].rotation = Quaternion.Euler(0, i < 4 ? 90 * i : 135, 0);
        t[5].eulerAngles = new Vector3(0, 89.9999f, 0);
        t[4].position = new Vector3(404, 6, -53);
        Host.RunFrames(1);

        // (404, 6, -53) snaps to (400, 10, -100).
        Assert.Equal(new Vector3(400, 10, -100), t[4].position);
        Assert.Equal(new[] { new Vector3(25, 0, -25), new Vector3(75, 0, -25), new Vector3(175, 0, 25),
            new Vector3(325, 0, 25), new Vector3(425, 10, -125), new Vector3(475, 0, -25) }, Roads().PointsFrom);
    }

    [Fact]
    public void WorldBuildBendsTilesBySineModesAndAlongTheNewTrack()
    {
        // Each row holds the mode, sway amplitude, sway frequency, height amplitude and height
        // frequency.
        float[,] modes = { { 1, 25, .009f, 5, .02f }, { 2, 25, .009f, 5, .02f }, { 3, 25, .019f, 5, .03f }, { 4, 25, .019f, 5, .03f },
            { 5, 11, .019f, 1, .03f }, { 6, 25, .019f, 1, .03f }, { 13, 25, .011f, 2, .03f }, { 14, 25, .011f, 2, .03f } };
        for (int m = 0; m < 8; m++)
        {
            Tiles((int)modes[m, 0], "Tile (2;b)")[0].position = new Vector3(100, 0, 100);
            Host.RunFrames(1);
            // Even rows sway z at along = 125, and odd rows sway x at along = 75. Worked for m =
            // 0: sway = 25·sin(1.125) ≈ 22.6, so the expected point is about (125, 2.99, 97.6).
            float along = m % 2 == 0 ? 125 : 75, sway = modes[m, 1] * Mathf.Sin(along * modes[m, 2]);
            Vector3 want = new Vector3(125 + (m % 2) * sway, modes[m, 3] * Mathf.Sin(along * modes[m, 4]), 75 + (1 - m % 2) * sway);
            Assert.Equal(want, Roads().PointsFrom[0]);
        }

        // In mode 7 with a "_NewTrack" of five RoadNodes from x = 400 down to 0, the tile placed
        // at (100, 10, 200) yields a road start of (125, 10, -125).
        Tiles(7, "Tile (2;b)")[0].position = new Vector3(100, 10, 200);
        GameObject track = Stage.Make("_NewTrack", new Vector3(0, 0, 0));
        for (int x = 400; x >= 0; x -= 100) Stage.Child(track, "RoadNode", new Vector3(x, 0, 0));
        Host.RunFrames(1);
        Assert.Equal(new Vector3(125, 10, -125), Roads().PointsFrom[0]);
    }

    [Fact]
    public void RoadNetworkLogsDeadEndsAndTooManyLinks()
    {
        Stage.Reset();
        RoadManager roads = Stage.Make("_Roads", new Vector3(0, 0, 0), typeof(RoadManager)).GetComponent<RoadManager>();
        Vector3 a = new Vector3(0, 0, 0), b = new Vector3(10, 0, 0), c = new Vector3(10, 0, 10);
        // Points 1, 2 and 3 start at b and point 4 starts 0.4 away, all within the 0.5 link
        // distance. Point 5 starts 0.6 away, so it is not linked.
        roads.PointsFrom.AddRange(new[] { a, b, b, b, b + new Vector3(0.4f, 0, 0), b + new Vector3(0, 0, 0.6f) });
        roads.PointsTo.AddRange(new[] { b, a, a, c, a, a });
        roads.StartManager();

        // Segment 0 gets four successors, and the first of them, index 1, is recorded. Segments
        // ending at a link to 0, while segment 3 ends at c with no successor and so gets the error
        // message.
        Assert.Equal(new[] { 4, 1, 1, 0, 1, 1 }, roads.NextPointCount);
        Assert.Equal(1, roads.NextPoint[0]);
        Assert.Equal(0, roads.NextPoint[4]);
        Assert.Equal(new[] { "Error: Too many points in a node", "Error: 3 - cannot find next point 0 at location (10.0, 0.0, 10.0)" },
            Host.Log.Where(l => l.StartsWith("Error")));
    }
}
