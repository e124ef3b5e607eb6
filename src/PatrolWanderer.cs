/*
 * Walks the NavMeshAgent between waypoints from a PatrollableRegion. Begin picks the first point,
 * and each Wander call picks a new one once the agent is within 0.5 units of its destination.
 */
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class PatrolWanderer : MonoBehaviour, IWander
{
    [SerializeField] PatrollableRegion patrollableRegion;
    NavMeshAgent agent;

    // Use this for initialization
    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    public void Wander()
    {
        if(agent.remainingDistance < 0.5f)
        {
            SelectNewPatrolPoint();
        }
    }

    void SelectNewPatrolPoint()
    {
        // With no region assigned, the destination stays unchanged.
        if (patrollableRegion != null)
        {
            agent.SetDestination(patrollableRegion.GetWaypoint(null).transform.position);
        }
    }

    public void Begin()
    {
        SelectNewPatrolPoint();
    }
}
