using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Ground pound attack: plays the pound animation, freezes the agent, spawns a crack in front and
/// re-enables movement once the clip length has passed.
/// </summary>
public class GolemAttack : MonoBehaviour, IAttack {

    [SerializeField] private GameObject crackPrefab;
	[SerializeField] private Animator anim;

    private bool attacking = false;
    [SerializeField] private float timeBetweenAttacks = 1.0f;
    private float finishedAttackingTime;
    private float nextAvailableAttack;
    private float poundAnimationTime;

    [SerializeField] private AudioClip groundPound;


    public void Attack()
    {
        // Both guards keep repeated calls from the reactor, which may ask every frame, from
        // restarting the pound.
        if (attacking) return; //We're already attacking
        if (Time.time < nextAvailableAttack) //We're cooling down
            return;

        StartCoroutine(StartAttack());
        Debug.Log("Beginning Attack");
    }

    private System.Collections.IEnumerator StartAttack()
    {
		///This needs to be it's own coroutine since everything that comes after will begin immediately..
		///That sucks! Because we want to wait for that animation first before we begin attacking..
		anim.Play("Pound");
		GetComponent<UnityEngine.NavMeshAgent>().enabled = false;
		// The animator only reports the new state's length after a frame, so timing is read after
		// this wait.
		yield return new WaitForEndOfFrame();

		// The flag is set only after the yield, so a second Attack in the same frame can still
		// start another coroutine.
		attacking = true;
        finishedAttackingTime = Time.time + anim.GetCurrentAnimatorStateInfo(0).length;
        // Cooldown counts from the end of the animation: a 2 second clip started at time 10 allows
        // the next attack at 13 with the default 1 second gap.
        nextAvailableAttack = finishedAttackingTime + timeBetweenAttacks;
        

        Instantiate(crackPrefab, transform.position + transform.forward * 3, Quaternion.Euler(0, -90, 0));

        // The sound is delayed to land with the impact in the animation, not with its start.
        yield return new WaitForSeconds(1f);

        if (groundPound)
        {
            SoundSpawner.Spawn(groundPound, transform.position, 10, 40, 1);
        }
    }

    void OnFinishedAttacking()
    {
        Debug.Log("Done Attacking!");
        // Idle must be played before movement is restored, otherwise the pound keeps playing while
        // the agent walks.
        anim.Play("Idle"); ///Order of operations matter, setting it to idle here cancels the animation
        attacking = false;
        GetComponent<UnityEngine.NavMeshAgent>().enabled = true;
    }

    private void Update()
    {
        // The end of the attack is driven by time, not by an animation event.
        if (attacking && (Time.time > finishedAttackingTime))
        {
            OnFinishedAttacking();
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position + transform.forward* 3, .2f);
    }
}
