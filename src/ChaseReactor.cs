using UnityEngine;

// Aggressively chases the player until 
//   end time has passed without moving towards the player or seeing the player.
//   Or if there's no way of reaching the player.
[RequireComponent(typeof(UnityEngine.NavMeshAgent))]
public class ChaseReactor : BaseReactor 
{
    public override void React()
    {
        SetDestination(Player.P);
        
        // This value is overwritten by the visibility check on the next line, so in practice only
        // visibility decides whether the chase continues.
        reacting = ValidatePlayerReachability();

		reacting = ValidatePlayerVisibilty();

        timeToAttack = ValidatePlayerAttackProximity();
    }
}
