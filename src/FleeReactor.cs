using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Flees the player among the waypoints of a PatrollableRegion at triple speed, picking the one
/// farthest from the player on each arrival, and stops reacting once the player is farther than
/// notScaredAnymoreDistance.
/// </summary>
public class FleeReactor : BaseReactor {
    [SerializeField] PatrollableRegion region;
    [SerializeField] float notScaredAnymoreDistance = 25;

    public override void React()
    {
       //See if we're close to destination and then pick another destination
        if (agent.remainingDistance < .5)
        {
            if (Vector3.Distance(transform.position, Player.P) > notScaredAnymoreDistance)
            {
                // Undoes the tripling from Triggered.
                agent.speed /= 3;
                reacting = false;
            }
            else
                SetDestination(FurthestWaypointFromPlayer());
        }

        
    }

    public override void Triggered()
    {
        base.Triggered();

        SetDestination(FurthestWaypointFromPlayer());
        agent.speed *= 3;
    }

    public Vector3 FurthestWaypointFromPlayer()
    {
       
        List<float> distances = new List<float>(region.waypoints.Count);
        for (int i = 0; i < region.waypoints.Count; ++i)
        {
            distances.Add(Vector3.Distance(Player.P, region.waypoints[i].position));
        }

        // LastIndexOf sends ties to the later waypoint; an empty waypoint list makes Max throw.
        int indexOfMax = distances.LastIndexOf(distances.Max());
        
        return region.waypoints[indexOfMax].position;
    }
}
