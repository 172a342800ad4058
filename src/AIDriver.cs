/*
 * Steers the object along a fixed chain of waypoints. Start collects the positions of every
 * descendant of Track whose name begins with "TrackNode(", in GetComponentsInChildren order, and
 * aims at the first one. Each Update turns the object a little toward the current target and moves
 * it forward by Speed. Once it is within 3 units in the horizontal plane, it switches to the next
 * node and stops when the list runs out.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Automatically drives a car through the road, may be used to create scenarios with other cars participating in traffic.
/// </summary>
public class AIDriver : MonoBehaviour {

    /// <summary>
    /// Link to the road GameObject to be driven. 
    /// </summary>
    public Transform Track;

    private int CurrNode;

    /// <summary>
    /// World positions are copied once in Start, and the list order is the driving order.
    /// </summary>
    private List<Vector3> TrackNodes = new List<Vector3>();

    private Vector3 NextPos;
    private Vector3 CurrPos;
    private float Angle;

    private float Speed = 0.03f;
	// Use this for initialization
	void Start () {
        if (Track == null) return;
        Transform[] subTransforms = Track.GetComponentsInChildren<Transform>();
        if (subTransforms != null)
        {
            foreach (Transform child in subTransforms)
            {
                if (child != null && child.name.IndexOf("TrackNode(") == 0)
                {
                    TrackNodes.Add(new Vector3(child.position.x,child.position.y,child.position.z));
                }
            }
        }

        // CurrNode is 0 here, so Start needs at least one matching node; with none, this index
        // throws.
        NextPos = TrackNodes[CurrNode];

	}
	
	// Update is called once per frame
	void Update () {
        CurrPos = this.transform.position;
        Angle = Mathf.Atan2(NextPos.z - CurrPos.z,NextPos.x - CurrPos.x);

        Vector3 dist = new Vector3(NextPos.x - CurrPos.x,NextPos.y - CurrPos.y,NextPos.z - CurrPos.z);

        // This is positive when the target lies to the object's left and negative when it lies to
        // the right. The raw offset in world units is then used as a turn in degrees.
        float leftOffset = -Vector3.Dot(dist, this.transform.right);

        // Offsets within ±0.01 give no turn. Example: a target 0.5 units to the right gives
        // leftOffset -0.5, which is capped to a 0.2 degree turn to the right this frame.
        if (leftOffset < -0.01f)
        {
            float angle = -leftOffset;


            if (angle > 0.2f) angle = 0.2f;
            this.transform.Rotate(Vector3.up, angle);
        }
        else if(leftOffset>0.01f)
        {
            float angle = leftOffset;

            if (angle > 0.2f) angle = 0.2f;

            this.transform.Rotate(Vector3.up, -angle);
        }

        // This is a forward step in local space each frame, not scaled by frame time.
        this.transform.Translate(0, 0, Speed);

        // Distance is measured from the position before this frame's move and ignores height.
        float dis = Vector2.Distance(new Vector2(CurrPos.x,CurrPos.z),new Vector2(NextPos.x,NextPos.z));
        if (dis < 3)
        {
            CurrNode++;
            if (CurrNode < TrackNodes.Count)
            {
                NextPos = TrackNodes[CurrNode];
                Debug.Log("Next node");
            }
            else
            {
                Debug.Log("Target reached");
                // Setting Speed to 0 halts movement, but the steering code above still runs every
                // frame.
                Speed = 0;
            }
        }
	}
}
