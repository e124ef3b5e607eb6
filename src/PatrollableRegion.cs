/*
 * Gathers its child transforms as waypoints at Start and returns a random one's Waypoint
 * component, whatever lastWaypoint is passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatrollableRegion : MonoBehaviour
{
	public List<Transform> waypoints;

	void Start()
	{
		for (int i = 0; i<transform.childCount;i++)
		{
			Transform t = transform.GetChild(i);
			waypoints.Add(t);
		}
	}

	public Waypoint GetWaypoint(Waypoint lastWaypoint = null)
	{
		return RandomWaypoint();
	}

	private Waypoint RandomWaypoint()
	{
		// The int overload of Range excludes the upper bound, so the index stays within
		// 0..Count-1.
		return waypoints[UnityEngine.Random.Range(0,waypoints.Count)].GetComponent<Waypoint>();
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawIcon (transform.position, "waypoint-region.png");
	}
}
