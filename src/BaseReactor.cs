/*
 * Shared base for enemy reactions: EnemyBehavior calls Triggered when a chase starts, then React
 * every frame, and polls IsFinishedReacting and IsReadyToAttack. Subclasses set reacting and
 * timeToAttack from three per-frame validators that accumulate elapsed time in fields:
 * reachability by NavMesh path, visibility by raycast, and closeness by distance. SetDestination
 * routes movement so a temporary OverrideDestination wins until its deadline.
 */
using UnityEngine;

public abstract class BaseReactor : MonoBehaviour , IReactor{
    
    protected UnityEngine.NavMeshAgent agent;
    protected bool reacting = false;
    protected bool timeToAttack = false;
    protected Vector3 destinationOverride;
    protected float destinationOverrideFinishTime;
    protected float playerUnreachableElapsedTime = 0;
    protected float proximityToPlayerElapsedTime = 0;
    float playerInvisibleElapsedTime = 0;

    [SerializeField] protected float playerUnreachableTotalTime = 2;
    [SerializeField] float playerInvisibleTotalTime = 6;
    [SerializeField] LayerMask visibilityMask = ~(1 << 10);
    [SerializeField] float visibilityRange = 20;
    [SerializeField] protected float proximityToPlayerTotalTimeBeforeAttacking = 0.5f;
    [SerializeField] protected float attackProximity = 3;

    public virtual bool IsFinishedReacting()
    {
        return !reacting;
    }
    /// <summary>
    /// Consumes the flag: a true result clears timeToAttack, so each time it is set yields a single
    /// true.
    /// </summary>
    public virtual bool IsReadyToAttack() {
        if (timeToAttack)
        {
            timeToAttack = false;
            return true;
        }
    return timeToAttack;
    }

    public void OverrideDestination(Vector3 newDestination, float time) {
        Debug.Log("Overriding Destination");
        // Stores an absolute deadline; until Time.time reaches it, SetDestination sends the agent
        // to destinationOverride instead of its argument.
        destinationOverrideFinishTime = Time.time + time;
        destinationOverride = newDestination;
    }

    protected void SetDestination(Vector3 newDest) {
        if (Time.time < destinationOverrideFinishTime) {
            agent.SetDestination(destinationOverride);
        } else {
            agent.SetDestination(newDest);
        }
    }

    protected bool ValidatePlayerAttackProximity() {
        if (Vector3.Distance(Player.T.position, transform.position) < attackProximity)
        {
            proximityToPlayerElapsedTime += Time.deltaTime;
        }
        else
        {
            
            // Out of range the timer decays instead of resetting, clamped between zero and the
            // threshold. With the default 0.5 s at 60 fps about 31 frames in range are needed, and
            // a few frames outside only take those frames back off.
            proximityToPlayerElapsedTime = Mathf.Clamp(proximityToPlayerElapsedTime - Time.deltaTime, 0, proximityToPlayerTotalTimeBeforeAttacking);
        }
            
        if (proximityToPlayerElapsedTime > proximityToPlayerTotalTimeBeforeAttacking)
        {
            proximityToPlayerElapsedTime = 0;
            return true;
        }

        return false;
    }

    protected bool ValidatePlayerReachability() {
        UnityEngine.NavMeshPath path = new UnityEngine.NavMeshPath();
        if (!UnityEngine.NavMesh.CalculatePath(transform.position, Player.T.position, agent.areaMask, path ))
        {
            playerUnreachableElapsedTime += Time.deltaTime;
            
        }
        else
        {
            playerUnreachableElapsedTime = 0;
        }
        // With the default 2 s, the path must fail on every frame for over two seconds, since any
        // success resets the timer; this method only reports, callers decide what false means.
        if (playerUnreachableElapsedTime > playerUnreachableTotalTime)
        {
            Debug.Log("Giving up on player.");
            return false;
        }

        return true;
    }

    protected bool ValidatePlayerVisibilty()
    {
        RaycastHit hitInfo;

        // The mask leaves layer 10 out of the ray. Hitting something other than the player, or
        // hitting nothing within visibilityRange, both add unseen time.
        if (Physics.Raycast(transform.position, Player.P - transform.position, out hitInfo, visibilityRange, visibilityMask.value))
        {
            if (hitInfo.collider.gameObject == Player.Instance.gameObject)
            {
                playerInvisibleElapsedTime = 0;
            }
            else
            {
                playerInvisibleElapsedTime += Time.deltaTime;
            }
        }
        else
        {
            playerInvisibleElapsedTime += Time.deltaTime;
        }
        
        if (playerInvisibleElapsedTime > playerInvisibleTotalTime)
        {
            Debug.Log("Lost player.");
            // This validator clears reacting itself and returns it, so a false already set earlier
            // in the frame also comes back false.
            reacting = false;
        }

        return reacting;
    }
	// Use this for initialization
	void Start () {
        // agent is null until Start runs; subclasses use it from React and Triggered.
        agent = GetComponent<UnityEngine.NavMeshAgent>();
        reacting = false;
        timeToAttack = false;
    }

	public abstract void React();

	//This is triggered from the enemy behavior to indicate when we 
	//jump into the chase state.
	public virtual void Triggered() {
        // Resets every timer so a new chase inherits no progress; the private invisibility timer
        // is otherwise reset only by seeing the player.
        reacting = true;
		timeToAttack = false;

		//Reset our elapsed values..
		proximityToPlayerElapsedTime = 0;
		playerInvisibleElapsedTime = 0;
		playerUnreachableElapsedTime = 0;
	}
}
