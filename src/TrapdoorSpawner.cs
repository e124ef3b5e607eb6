using UnityEngine;
using System.Collections;

public class TrapdoorSpawner : Base
{
    public Transform EnemyPrefab;
    public Animator animator;
	public Transform blockEverybody;
	[SerializeField]
	private AudioClip trapdoorSound;

	private GameObject go;

	/// <summary>
	/// 2.15 is the rest height. Any lower value means a rise is in progress, and that blocks new
	/// spawns.
	/// </summary>
	private float blockerPosition = 2.15f;

	protected override void OnTrigger(Base sender, string param)
	{
		if (param == "end")
		{
			// "end" stops self-triggering but still spawns this once.
			SelfTrigger = false;
		}
		Spawn();
	}

	// Spawn an enemy
	public void Spawn()
	{
		if (blockerPosition < 2.15f)
			return;

		if (trapdoorSound)
		{
			SoundSpawner.Spawn(trapdoorSound,transform.position + Vector3.up * 3);
		}
		blockerPosition = -2.15f;
		// Subtracting the negated offset places the blocker at y + blockerPosition, which starts
		// 2.15 below the trapdoor.
		blockEverybody.transform.position = transform.position - new Vector3(0,-blockerPosition,0);
		animator.Play("Base Stack");
		// Parented to the blocker so the enemy rises with it.
		go = Instantiate(EnemyPrefab,blockEverybody).gameObject;
		go.SetActive(true);
		go.transform.localPosition = new Vector3(0,0.13f,0);

		// Make it non functional until the thingy rises
		var behavior = go.GetComponent<EnemyBehavior>();
		if (behavior!=null)
			behavior.enabled = false;

		var agent = go.GetComponent<UnityEngine.NavMeshAgent>();
		if (agent!=null)
			agent.enabled = false;
	}

	// Use this for initialization
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		base.Update();

		// If the thing is animating, animate the "Barely within Reach of Player" cover thing
		if (blockerPosition < 2.15f)
		{
			blockEverybody.transform.position = transform.position - new Vector3(0,-blockerPosition,0);
			// Rises 2.15 per second, covering the 4.3 span from -2.15 in 2 seconds.
			blockerPosition += Time.deltaTime/2*4.3f;

			// If we're done animating, make the thing able to move and actually be functional
			if (blockerPosition >= 2.15f)
			{
				// Detached so it stops following the blocker, then its behaviour and NavMeshAgent
				// are switched back on.
				go.transform.parent = null;

				var behavior = go.GetComponent<EnemyBehavior>();
				if (behavior!=null)
					behavior.enabled = true;

				var agent = go.GetComponent<UnityEngine.NavMeshAgent>();
				if (agent!=null)
					agent.enabled = true;
			}
		}

	}
}
