using UnityEngine;

public class ChasePlayerWanderer : MonoBehaviour, IWander {
	public void Begin()
	{
	}

	public void Wander()
	{
		// The agent is off during a golem pound, and SetDestination on a disabled agent is not
		// allowed.
		if (GetComponent<UnityEngine.NavMeshAgent>().enabled)
			GetComponent<UnityEngine.NavMeshAgent>().SetDestination(Player.P);
	}


	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
