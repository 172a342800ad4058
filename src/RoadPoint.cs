/*
 * Plain holder pairing an integer Type with two points, p0 and p1.
 */
using UnityEngine;

public class RoadPoint {
    public int Type;
    public Vector3 p0, p1;

    public RoadPoint(int aType, Vector3 ap0, Vector3 ap1)
    {
        Type = aType;
        p0 = ap0;
        p1 = ap1;
    }
}
