/*
 * A bell that rings on a timer to summon enemies and ends the level once its chains are cut.
 * Update counts down Period and sends "ring" to itself; "chaincut" messages decrement NumChains,
 * and at zero it fires its targets, drops the bell as a physics body, destroys Spider and Golem
 * objects, sends "end" to "pew" and "allspawn" and switches both music clips to victory.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Bell : Base {
    
    public AudioClip ringSound;

    public Animator animator;

    float elapsed;

	public Transform bell;

	public AudioClip victory;

	public int NumChains = 4;
	public float Period = 10f;

	private void Start()
	{
		elapsed = Period;
	}

	protected override void OnTrigger(Base sender, string param)
    {

		if (param == "ring")
        {
            animator.Play("bell_ring");
            SoundSpawner.Spawn(ringSound, transform.position, 50, 100, 1, 0, false);

            Trigger("allspawn", string.Empty);


		}
		else if (param == "chaincut")
		{
			--NumChains;

			// Tested for exactly zero, so further cuts that drive the count negative do not repeat
			// the ending, and Update stops ringing from then on.
			if (NumChains == 0)
			{
				foreach (string tag in TriggerTargets)
					Trigger(tag, TriggerParameter);

				animator.Stop();
				bell.gameObject.AddComponent<Rigidbody>().angularVelocity = new Vector3(1, 1, 1); ;
				bell.gameObject.GetComponent<Rigidbody>().mass = 200f;

				foreach (var spider in GameObject.FindGameObjectsWithTag("Spider"))
				{
					Destroy(spider);
				}

				foreach (var protector in GameObject.FindGameObjectsWithTag("Golem"))
				{
					Destroy(protector);
				}

				Trigger("pew", "end");
				Trigger("allspawn", "end");

				Level.Current.GetComponent<BackgroundMusic>().music = victory;
				Level.Current.GetComponent<BackgroundMusic>().enemyMusic = victory;
			}
		}
    }

	private void Update()
	{
		base.Update();

		if (NumChains <= 0)
			return;

		elapsed -= Time.deltaTime;
		if (elapsed <= 0)
		{
			elapsed = Period;
			Trigger(this, "ring");
		}
	}
}
