using UnityEngine;

// Little script that can spawn a sound source. 
public class SoundSpawner : MonoBehaviour
{
	/*************************************************
	 * 	AudioClip clip: Any audio clip, although I assume it to be a short clip
	 * 	Vector3 pos: Position to spawn the audio source
	 * 	float min: Minimum distance at which the audio source reaches full volume
	 * 	float max: Distance at which the audio source fails off.
	 * 	float volume: Volume between 0 and 1
	 * 	float delay: Play after delay. Probably useless
	 * 	bool lowPriority: If there are limitations, will overwrite the sound (and sometimes cut out the spawned sound).
	 * 			Useful to turn off to avoid this behavior if you're spawning a lot of sounds, since Unity can't play
	 * 			more than 32 at once.
	 ***************************************************/
	public static GameObject Spawn(AudioClip clip, Vector3 pos, float min = 10, float max = 30, float volume = 1, float delay = 0, bool lowPriority = true)
	{
		// Create game object named "SOUND".
		// Add an AudioSource component to turn it into a sound emitter.
		// Add a SoundSpawner component to be able to destroy the object when the sound has stopped.
		GameObject go = new GameObject
		(
			"SOUND",
			typeof(AudioSource),
			typeof(SoundSpawner)
		);

		// Set position
		go.transform.position = pos;

		// Set parameters
		AudioSource audio = go.GetComponent<AudioSource>();
		// A null clip still creates the object. It plays nothing and is removed on its first
		// Update.
		audio.clip = clip;

		// Since a SoundSpawner is just a sound, we might as well just play the sound
		audio.playOnAwake = true;

		// Set volume
		audio.volume = volume;

		// Low priority means that when it gets spawned, it will steal another sound source unless unity can play anymore at the same time
		// 0 - important, 256 - less important, 128 is "normal".
		if (lowPriority)
			audio.priority = 200;

		// Make a 3D sound, since the scene is 3D
		audio.spatialBlend = 1;
		// How far away the player has to be for the sound to get to full strength
		audio.minDistance = min;
		// The maximum distance until you can't hear the sound
		audio.maxDistance = max;

		// The clone is the copy that plays, since playOnAwake was set before copying. Each copy
		// carries SoundSpawner and removes itself once its source stops playing.
		GameObject final = Instantiate(go);

		// Delay is optional
		if (delay != 0)
		{
			final.GetComponent<AudioSource>().playOnAwake = false;
			final.GetComponent<AudioSource>().PlayDelayed(delay);
		}

		return final;
	}


    /// <summary>
    /// Update this instance.
    /// Destroy at end of clip, so referencing object
    /// can clean up from memory.
    /// </summary>
    void Update()
    {
        if (GetComponent<AudioSource>().isPlaying)
            return;

        // Removes the object on the first frame its source is not playing.
        Destroy(gameObject);
    }
}
