/*
 * Golem reaction: stands still with its agent off, turns to face the player and flags an attack
 * when the player is seen within attackProximity; once the player is beyond golemMaxDistance it
 * stops reacting and walks again.
 */
using UnityEngine;

public class GolemReactor : BaseReactor {

    [SerializeField] private Animator anim;
    [SerializeField] private float golemMaxDistance = 5;

    public override bool IsReadyToAttack()
    {
        if (timeToAttack)
        {
            timeToAttack = false;
            return true;
        }
        return timeToAttack;
    }

    public override void React()
    {
        EnemyBehavior behavior = GetComponent<EnemyBehavior>();
        float distance = Vector3.Distance(transform.position, Player.P);

        if (behavior.PlayerIsVisible() && distance < attackProximity)
        {
            timeToAttack = true;
        }
        

        Vector3 position = Player.P;
        // Flattens the target to the golem's height so LookAt turns it only horizontally.
        position.y = transform.position.y;
        transform.LookAt(position);

        if (distance > golemMaxDistance)
        {
            if (anim)
                anim.Play("Walk");
        
            reacting = false; //If you run away you can escape..
            agent.enabled = true;
        }
    }

    public override void Triggered()
    {
        base.Triggered();
        agent.enabled = false;
        
		if (anim)
			anim.Play("Idle");
    }
}
