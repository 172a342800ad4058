/*
 * Checks AIDriver on a track whose children are two nodes and an unrelated marker: within 400
 * frames it logs one node switch and an arrival, then stays still, stopping at a z between 9 and
 * 10, short of the second node at 12.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;

public class DriverTests
{
    [Fact]
    public void AIDriverFollowsTrackNodesAndStops()
    {
        Stage.Reset();
        GameObject track = Stage.Make("Track", new Vector3(0, 0, 0));
        Stage.Child(track, "TrackNode(1)", new Vector3(0, 0, 6));
        Stage.Child(track, "Marker", new Vector3(50, 0, 50));
        Stage.Child(track, "TrackNode(2)", new Vector3(0, 0, 12));
        AIDriver driver = Stage.Make("Car", new Vector3(0, 0, 0), typeof(AIDriver)).GetComponent<AIDriver>();
        driver.Track = track.transform;

        Host.RunFrames(400);

        Assert.Single(Host.Log.FindAll(l => l == "Next node"));
        Assert.Contains("Target reached", Host.Log);
        float z = driver.transform.position.z;
        Host.RunFrames(10);
        Assert.Equal(z, driver.transform.position.z);
        Assert.InRange(z, 9f, 10f);
    }
}
