/*
 * Runs a timed lunge at the player. Attack stores a start point and an end point lungeDistance
 * toward the player at the same height, speeds up the NavMeshAgent, stops its rotation, makes the
 * collider a trigger and sends any IReactor to the end point. Update lifts the object along a sine
 * arc until progress passes 1, then undoes those changes. A trigger hit during the lunge damages
 * an object on the Player layer and sends the reactor back to start.
 */
using UnityEngine;

public class LungeAttack : MonoBehaviour, IAttack
{
    NavMeshAgent agent;
    bool lunging;
    Vector3 start,end;
    float elapsed;
    [SerializeField] float jumpHeight = 1;
    [SerializeField] float lungeDistance;
    [SerializeField] float attackTime = 2;
    [SerializeField] float damage = 0.2f;
    [SerializeField] float lungeMultiplier = 6;
    bool forceFalling;
    // Use this for initialization
    void Start ()
    {
        agent = GetComponent<NavMeshAgent>();
	}
	
    public void Attack()
    {
        // Blocks a second lunge from starting, which would multiply agent speed again before the
        // first lunge divides it back.
        if (lunging)
            return;
        Debug.Log("Attacking");
        start = transform.position;
        // Normalizing the direction keeps the lunge exactly lungeDistance long, however near or
        // far the player is.
        end = transform.position + ((Player.P - transform.position).normalized*lungeDistance);
        end.y = transform.position.y;
        agent.speed *= lungeMultiplier;
        agent.updateRotation = false;
        lunging=true;
        elapsed = 0;
        GetComponent<Collider>().isTrigger = true;
        var reactor = GetComponent<IReactor>();
        if(reactor != null)
        {
            reactor.OverrideDestination(end,attackTime);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (lunging)
        {
            elapsed += Time.deltaTime;
            float progress = elapsed / attackTime;
            var pos = transform.position;
            // At progress 0.5, Sin(PI*0.5)=1 puts the height at start.y+jumpHeight; at 0 and 1 it
            // is start.y.
            pos.y = start.y + Mathf.Sin(Mathf.PI * progress) * jumpHeight;

            transform.position = pos;

            if (progress > 1)
            {
                elapsed = 0;
                lunging = false;
                agent.speed /= lungeMultiplier;
                agent.updateRotation = true;
                GetComponent<Collider>().isTrigger = false;
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        Debug.Log(other.gameObject.name);
        if (!lunging) return;
        if(other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Player.Get<PlayerController>().TakeDamage(damage);
        }
        var reactor = GetComponent<IReactor>();
        if (reactor != null)
        {
            Debug.Log("Overriding");
            reactor.OverrideDestination(start, 1);
            // Halves the agent's velocity and points it the other way, so it bounces back.
            agent.velocity = -agent.velocity/2;
        }
    }

    private void OnDrawGizmos()
    {
        Debug.Log(end);
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(end, 0.2f);
    }
}
