/*
 * Once OnDefeated runs, the object gets a Rigidbody and tumbles under physics. Update then buries
 * it when the body sleeps or rollAboutTime passes: it removes the Rigidbody and disables itself.
 */
using UnityEngine;

public class DeadAndBuried : MonoBehaviour
{
	[SerializeField]
	private Animator anim;

	[SerializeField]
	private float rollAboutTime = 4f;
	private bool dead = false;
	private bool buried = false;
	private float buryTime;

	public bool stopAnimationAtDeath = true;
	// Use this for initialization
	void Start()
	{

	}

	public void OnDefeated()
	{
		enabled = true;
		gameObject.AddComponent<Rigidbody>();
		if (stopAnimationAtDeath && anim)
			anim.Stop();

		dead = true;
		// For example, defeat at 10 s with rollAboutTime 4 buries at 14 s at the latest.
		buryTime = Time.time + rollAboutTime;
	}

	// Update is called once per frame
	void Update()
	{
		if (dead && !buried)
		{
            Debug.Log(Time.time);
			if (GetComponent<Rigidbody>().IsSleeping() || Time.time > buryTime)
			{
                Debug.Log("burying");
				if (!stopAnimationAtDeath && anim)
					anim.Stop();

				buried = true;
				Destroy(GetComponent<Rigidbody>());
				this.enabled = false;
			}

		}
	}
}
