using UnityEngine;
using System.Collections.Generic;
using System;

// Another simple sfx file.
// This file makes walking sounds on enemy
// Add this (even with 0 clips) in the editor to make enemies make walking noises
// Otherwise it can remain silent
[RequireComponent(typeof(UnityEngine.NavMeshAgent))]
public class WalkingSounds : MonoBehaviour
{
	public List<AudioClip> clips;
	private float elapsed;
	public System.Random random;
	public float delay = 1f;
	public float volume = 1f;

	public float minVelocity = 0.1f;

	// Use this for initialization
	void Start()
	{
		random = new System.Random();
		elapsed = 0;

		// With no clips the component removes itself and the enemy stays silent.
		if (clips.Count == 0)
			Destroy(this);
	}

	// Update is called once per frame
	void Update()
	{
		elapsed += Time.deltaTime;
		// The threshold is drawn again each frame, between delay and 1.5 × delay. With the default
		// delay that is 1 to 1.5 seconds.
		if (elapsed > delay+UnityEngine.Random.Range(0,delay/2))
		{
			elapsed = 0;
			// The timer resets even while standing still, so the first step sound comes up to a
			// full interval after moving.
			if (GetComponent<UnityEngine.NavMeshAgent>().velocity.magnitude > minVelocity)
			{
				SoundSpawner.Spawn(clips.Random(),transform.position,10,40,volume);
			}
		}
	}
}
