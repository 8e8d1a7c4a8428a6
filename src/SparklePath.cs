/*
 * Collects the positions and rotations of this object's child transforms as waypoints and answers
 * path queries over them: the nearest waypoint to a position, and the waypoint after a given one.
 * gatherPoints runs at Start and must run again after children are added, moved or reordered,
 * because the list is a snapshot. When loopedPath is set, the step after the last waypoint wraps
 * to the first; otherwise it stays on the last.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SparklePath : MonoBehaviour
{
	List<sparklePathPoint> pathPoints = new List<sparklePathPoint>();
	public bool loopedPath = true;
	void Start ()
	{
		gatherPoints();
	}
	public void gatherPoints()
	{
		// Clearing first keeps repeated calls from appending duplicate waypoints.
		pathPoints.Clear();
		int childrenCount = transform.childCount;
		for(int i = 0;i<childrenCount;i++)
		{
			sparklePathPoint newPathPoint = new sparklePathPoint();
			newPathPoint.position = transform.GetChild(i).position;
			newPathPoint.rotation = transform.GetChild(i).rotation;
			pathPoints.Add(newPathPoint);
		}
	}
	public sparklePathPoint closestPoint(Vector3 toPosition)
	{
		// Needs at least one waypoint. The <= comparison lets a later waypoint at the same
		// distance replace an earlier one.
		float foundDistance = Mathf.Infinity;
		int foundPointID = -1;
		foreach(sparklePathPoint p in pathPoints)
		{
			float d = Vector3.Distance(p.position, toPosition);
			if(d <= foundDistance)
			{
				foundDistance = d;
				foundPointID = pathPoints.IndexOf(p);
			}
		}
		return pathPoints[foundPointID];
	}
	public sparklePathPoint nextPoint(int currPointID)
	{
		// At the last index with loopedPath off, newID stays put and the last waypoint is returned
		// again; e.g. with 4 points, ID 3 gives point 0 when looped and point 3 otherwise.
		int newID = currPointID;
		if(newID < (pathPoints.Count-1))
		{
			newID++;
		}
		else
		{
			if(loopedPath == true)
				newID = 0;
		}
		return pathPoints[newID];
	}
	public sparklePathPoint nextPoint(sparklePathPoint currPoint)
	{
		// A point not in the list gives IndexOf -1, which the increment below turns into 0, so the
		// lookup falls back to the first waypoint.
		int newID = pathPoints.IndexOf(currPoint);
		if(newID < (pathPoints.Count-1))
		{
			newID++;
		}
		else
		{
			if(loopedPath == true)
				newID = 0;
		}
		return pathPoints[newID];
	}
}
