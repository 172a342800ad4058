using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class WorldTests
{
    static RoadManager Roads() { return GameObject.Find("_Roads").GetComponent<RoadManager>(); }

    [Fact]
    public void Job01_WorldBuildMakesTileMeshesAndRoadPoints()
    {
        Stage.Reset();
        Stage.Level(new Vector3(0, 0, 0), 0, "Tile (1;a)");
        Host.RunFrames(1);

        GameObject tile = GameObject.Find("Tile (1;a)");
        string[] meshes = tile.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name).ToArray();
        Assert.Equal(new[] { "WorldElementMat_4_-50", "WorldElementMat_14_-50" }, meshes);
        MeshFilter road = GameObject.Find("WorldElementMat_14_-50").GetComponent<MeshFilter>();
        Assert.Equal(24 * 6, road.mesh.vertices.Length);
        Assert.False(tile.renderer.enabled);
        Assert.False(tile.collider.enabled);
        Assert.Equal(24, Roads().PointsFrom.Count);
        Assert.Contains(Roads().PointsFrom, p => p == new Vector3(-30, 0, -30));
        Assert.Contains("Now start Traffic Manager", Host.Log);
    }

    [Fact]
    public void Job02_RoadNetworkGivesEachSegmentItsSuccessor()
    {
        Stage.Reset();
        Stage.Level(new Vector3(0, 0, 0), 0, "Tile (1;a)");
        Host.RunFrames(1);

        RoadManager roads = Roads();
        for (int i = 0; i < roads.PointsTo.Count; i++)
        {
            Assert.Equal(1, roads.NextPointCount[i]);
            Assert.True(Vector3.Distance(roads.PointsTo[i], roads.PointsFrom[roads.NextPoint[i]]) < 0.5f);
        }
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
    }

    [Fact]
    public void Job14_RoadDriverStepsToTheSuccessorEachFrame()
    {
        Stage.Reset();
        Stage.Level(new Vector3(0, 0, 0), 0, "Tile (1;a)");
        Host.RunFrames(1);
        Transform car = Stage.Make("Car", new Vector3(0, 0, 0), typeof(RoadDriver)).transform;

        RoadManager roads = Roads();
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
    public void Job15_VehicleAIDrivesTheRoadAndStopsWhenHit()
    {
        Stage.Reset();
        Stage.Level(new Vector3(0, 0, 0), 0, "Tile (1;a)");
        Host.RunFrames(1);
        GameObject car = Stage.Make("Car", new Vector3(-28, 0, -33), typeof(BoxCollider), typeof(Rigidbody), typeof(VehicleAI));
        car.rigidbody.isKinematic = true;

        Host.RunFrames(1);
        Assert.True(Vector3.Distance(car.transform.position, new Vector3(-30, 1, -30)) < 1.1f);
        Host.RunFrames(150);
        Vector3 p = car.transform.position;
        Assert.True(Vector3.Distance(p, new Vector3(-30, 1, -30)) > 20f);
        Assert.True(Mathf.Abs(Mathf.Abs(p.x) - 30) < 1f || Mathf.Abs(Mathf.Abs(p.z) - 30) < 1f);

        Host.Collide(car, GameObject.Find("Player"), new Vector3(5, 0, 0));
        Host.RunFrames(200);
        Assert.Equal(p, car.transform.position);
        Assert.False(car.rigidbody.isKinematic);
        Host.RunFrames(100);
        Assert.NotEqual(p, car.transform.position);
    }
}
