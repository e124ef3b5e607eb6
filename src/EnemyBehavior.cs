/*
 * Drives an enemy through a two-state machine. Each frame Update runs the IWander or IReactor
 * found on the object, then CheckForStateChanges: seeing or nearing the player switches to
 * Reacting, calls Triggered, speeds the agent up and requests a battle token from the level's
 * music; when the reactor reports finished it returns to Wandering, undoes the speed change, ends
 * the token and restarts wandering. While reacting, IsReadyToAttack hands off to the IAttack.
 * OnDrawGizmos shows the path to the player, the alert radius and the view cone.
 */
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class EnemyBehavior : MonoBehaviour {
	public enum State { Wandering, Reacting };

	public BattleReference battleCookie;

	Vector3 startPosition;
	NavMeshAgent agent;
	[SerializeField] Animator animator;

	// Find wander behavior if it exists
	IAttack attacker;
	IWander wander;
	IReactor react;

	public State state = State.Wandering;

	public int alertDistance = 2;
    public int visibilityDistance = 5;
	public int fieldOfView = 90;

	public bool showFrustrum = true;

	//Requires an animator so we can speed it up. (Calls disabled on navmesh agent will stop veloc-based blending)
	[SerializeField] float chaseSpeedMultiplier = 2.0f; 
	[SerializeField] float animationMultiplier = 1.0f;

	
    [SerializeField] LayerMask mask = ~(1 << 10);
	// Use this for initialization
	void Start () {
		startPosition = transform.position;
		agent = GetComponent<NavMeshAgent>();
		agent.autoBraking = false;

		// Each role takes one component; a missing one leaves the field null and that state does
		// nothing.
		attacker = ValidateBehaviourExistence<IAttack>();
        wander = ValidateBehaviourExistence<IWander>();
        react = ValidateBehaviourExistence<IReactor>();


		if (animator) {
			animator.speed *= animationMultiplier;
		}
	}



    //We dissalow enemies from being too confused
	Behave ValidateBehaviourExistence<Behave>() {
		
		Behave[] behaves = GetComponents<Behave>();
		if ( behaves.Length > 1) {
			Debug.LogWarning("Too many "+ typeof(Behave).ToString() + " behaviors on object");
			// With duplicates the first one GetComponents returns is used and the rest are
			// ignored.
			return behaves[0];
		}
		if (behaves.Length == 0) {
			Debug.LogWarning("No script of type " + typeof(Behave).ToString() + "found");
			return default(Behave);
		}

		return behaves[0];
	}

	// Update is called once per frame
	void Update () {

		switch (state)
		{
		case State.Wandering:
			if (wander != null) 
			{
				wander.Wander();
			}
			break;
		case State.Reacting:
			if (react != null)
			{
				react.React();
			}
			break;
		}

        CheckForStateChanges();
	}

	void CheckForStateChanges()
	{
		switch (state)
		{
		case State.Wandering:
			// Either test alone starts a reaction, so being within alertDistance triggers even
			// with the player behind the enemy or behind a wall.
			if (PlayerIsVisible() || PlayerIsNearby()) {
				if (react != null)
				{
					state = State.Reacting;
					react.Triggered();
                    // Matched by the division on exit, so speed returns to its start value only
                    // when each entry is paired with an exit.
                    agent.speed *= chaseSpeedMultiplier;
                    
                    Level.Current.GetComponent<BackgroundMusic>().RequestBattleToken(ref battleCookie);
                }

            }
            break;
		case State.Reacting:
        
			if (react == null)
				state = State.Wandering;
			else 
			{
				if (react.IsFinishedReacting()) {
					state = State.Wandering;
                    agent.speed /= chaseSpeedMultiplier;


                    if (battleCookie != null)
                    {
                        battleCookie.End();
                        battleCookie = null;
                    }

                    if (wander != null)
                        wander.Begin();
                }

                // Checked even in the frame the reaction finished.
                if (react.IsReadyToAttack()) {
					if (attacker != null) {
						attacker.Attack();
					}
				}
				break;
			}
			break;
		}
	}

    bool PlayerIsNearby() {
        return Vector3.Distance(Player.T.position, transform.position) < alertDistance;
    }

	public bool PlayerIsVisible()
	{
        // Three tests in order: within visibilityDistance, within half of fieldOfView either side
        // of forward, then an unobstructed ray. The half uses integer division, so 90 gives 45
        // degrees.
        if (Vector3.Distance(Player.T.position, transform.position) > visibilityDistance)
            return false;

		// calculate the angle relative to forward
		if (Vector3.Angle(transform.forward, Player.T.position - transform.position) > fieldOfView / 2)
			return false;

        RaycastHit hitInfo;
		// Enemy-layer colliders are skipped, and a ray that hits nothing within range still leaves
		// the player counted as visible.
		if (Physics.Raycast(transform.position, Player.P - transform.position, out hitInfo, visibilityDistance, ~(1 << LayerMask.NameToLayer("Enemy"))))
        {
            if (hitInfo.collider.gameObject != Player.Instance.gameObject)
                return false;
        }

		return true;
	}

    //Draws the Vectors and lines towards the path to the player and the frustrum
	public void OnDrawGizmos()
	{
		if (!showFrustrum)
			return;

		NavMeshPath path = new NavMeshPath();
		// Red corner spheres mean CalculatePath found a path; yellow means it did not.
		if (NavMesh.CalculatePath(transform.position, Player.T.position, GetComponent<NavMeshAgent>().areaMask, path))
		{
			Gizmos.color = Color.red;
		}
		else
		{
			Gizmos.color = Color.yellow;
		}

		foreach (Vector3 corner in path.corners) {
			Gizmos.DrawSphere(corner, .5f);
		}

		Gizmos.color = PlayerIsNearby() ? Color.red : Color.white;
        Gizmos.DrawWireSphere(transform.position, alertDistance);

		Debug.DrawRay(transform.position, transform.forward, Color.red );

        float deg2Rad = Mathf.PI * 2 / 360;
        float midDegree = Vector3.Angle(transform.forward, Vector3.forward);

        float midRadian = Vector3.Angle(transform.forward, Vector3.forward) * deg2Rad;

        // That was easy -- but remember, Vector3.Angle only returns the
        // *unsigned* angle, so if it's on the left side you won't notice.
        // Let's fix that:
        if (Vector3.Dot(transform.forward, Vector3.Cross(Vector3.forward, Vector3.up)) >= 0)
        {
            // Cross(forward, up) is world left, so this branch runs when the object faces left of
            // +Z and turns the yaw into a clockwise angle from +Z that Sin and Cos below map back
            // to a direction. Facing -X: Angle gives 90, the dot is 1, yaw becomes 270 degrees,
            // and (sin, 0, cos) gives (-1, 0, 0).
            midDegree = 360 - midDegree;
            midRadian = 360 * deg2Rad - midRadian;
        }

        float leftRadian = midRadian + fieldOfView * deg2Rad / 2;
        float rightRadian = midRadian - fieldOfView * deg2Rad / 2;

        Vector3 vectorLineHolder = new Vector3(Mathf.Sin(leftRadian), 0, Mathf.Cos(leftRadian));
        Debug.DrawRay(transform.position, vectorLineHolder, Color.blue );


        vectorLineHolder = new Vector3(Mathf.Sin(rightRadian), 0, Mathf.Cos(rightRadian));
        Debug.DrawRay(transform.position, vectorLineHolder, Color.blue);

        if (showFrustrum)
        {

            // Twenty rays from the right edge toward the left, then the left edge itself, each red
            // while the player is visible.
            for (float i = 0; i < 20; ++i)
            {
                float clampedValueInRadian = Mathf.Lerp(rightRadian, leftRadian, i / 20);
                DrawCurrentFrustrumPart(clampedValueInRadian);
            }
            DrawCurrentFrustrumPart(leftRadian);
        }

        Debug.DrawRay(transform.position, transform.forward);
    }

    private void DrawCurrentFrustrumPart(float currentAngle)
    { 
        
        Vector3 vectorLineHolder = new Vector3(Mathf.Sin(currentAngle), 0, Mathf.Cos(currentAngle));
        
        Color rayColor = (PlayerIsVisible()) ? Color.red : Color.white;
		Debug.DrawLine(transform.position, transform.position + vectorLineHolder * visibilityDistance, rayColor);
    }

	void OnDestroy() {
		if (battleCookie != null)
			battleCookie.End();
	}

	/// <summary>
	/// Defeat disables this component, so the token is released here for a defeated enemy too;
	/// Unity runs OnDisable before OnDestroy, so the cookie is usually already null there.
	/// </summary>
	void OnDisable() {
        if (battleCookie != null)
        {
            battleCookie.End();
            battleCookie = null;
        }
	}
}
