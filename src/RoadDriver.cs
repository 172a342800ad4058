using UnityEngine;

/// <summary>
/// Puts this object on a random road point, then steps to the next point every frame.
/// </summary>
public class RoadDriver : MonoBehaviour {

	private int PosIndex;

	private RoadManager WorldRoadManager;

	// Use this for initialization
	void Start () {


		GameObject rds = GameObject.Find("_Roads");
		if (rds == null)
			Debug.LogError("Cannot find Road object");
		
		WorldRoadManager = rds.GetComponent<RoadManager>();
		if (WorldRoadManager == null)
			Debug.LogError("Cannot find Road component");

		Debug.Log(WorldRoadManager.PointsFrom.Count);
		// The int Random.Range excludes its upper bound, so any point can be chosen.
		PosIndex = Random.Range(0, WorldRoadManager.PointsFrom.Count);
		
		Vector3 Start = WorldRoadManager.PointsFrom[PosIndex];
		transform.position = Start;
		Debug.Log("Position set!!!!!");
	}
	
	// Update is called once per frame
	void Update () {
		
		
		// NextPoint must be filled with valid indices before this runs, or the lookup fails.
		PosIndex = WorldRoadManager.NextPoint[PosIndex];
		transform.position = WorldRoadManager.PointsFrom[PosIndex];
	}
}
