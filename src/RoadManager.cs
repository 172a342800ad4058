/*
 * Builds a successor table for road segments: segment ii links to segment jj when ii's end lies
 * within 0.5 units of jj's start. Up to four successors sit in NextPointIndex slots ii*4 to
 * ii*4+3, and NextPoint keeps the first. StartManager must run before anything reads NextPoint.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadManager : MonoBehaviour
{	
	public List<Vector3> PointsFrom = new List<Vector3>();
	public List<Vector3> PointsTo = new List<Vector3>();
	public List<int> PointsType = new List<int>();
	public int Mode;
	
	public int[] NextPoint;
	
	public int[] NextPointIndex;
	public int[] NextPointCount;
	
	public void StartManager()
	{
		Debug.Log("->> Start World Roads: " + PointsFrom.Count);

		NextPointIndex = new int[PointsFrom.Count * 4];
		NextPointCount = new int[PointsFrom.Count];
		NextPoint = new int[PointsFrom.Count];
		
		for (int ii = 0; ii < PointsTo.Count; ii ++)
		{
			NextPointCount[ii] = 0;
			// The negative placeholders mark empty slots, so a segment with no match gets
			// NextPoint of -1.
			NextPointIndex[ii * 4 + 0] = -1;
			NextPointIndex[ii * 4 + 1] = -2;
			NextPointIndex[ii * 4 + 2] = -3;
			NextPointIndex[ii * 4 + 3] = -4;
			
			for (int jj = 0; jj < PointsTo.Count; jj ++)
			{
				// Skipping jj equal to ii stops a segment whose ends coincide from linking to
				// itself.
				if (ii == jj)
					continue;
				float Distance = Vector3.Distance(PointsTo[ii], PointsFrom[jj]);
				if (Distance < 0.5f)
				{
					// A fifth match is not stored, so it can't write into the next segment's slots.
					if (NextPointCount[ii] < 4)
					{
						NextPointIndex[ii * 4 + NextPointCount[ii]] = jj;
						NextPointCount[ii] ++;
					}
					if (NextPointCount[ii] >= 4)
						Debug.LogError("Too many points in a node");
				}
			}
			
			NextPoint[ii] = NextPointIndex[ii * 4];
			
			if (NextPointCount[ii] == 0)
				Debug.LogError(ii + " - cannot find next point " + NextPointCount[ii] + " at location " + PointsTo[ii]);
		}
	}
}
