using UnityEngine;

/// <summary>
/// Plays the level's music, or the enemy music while any battle token is held.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class BackgroundMusic : MonoBehaviour
{
	public AudioClip music;
	public AudioClip enemyMusic;

	// Tokens handed out and not yet ended
	internal int battles;

	public void RequestBattleToken(ref BattleReference token)
	{
		// A token that is still held is not counted twice
		if (token == null)
		{
			token = new BattleReference(this);
			battles++;
		}
	}

	void Update()
	{
		AudioSource source = GetComponent<AudioSource>();
		AudioClip track = battles > 0 ? enemyMusic : music;
		// Either field may be changed at any time, as the bell does for victory; a track that
		// ends starts again.
		if (source.clip != track || !source.isPlaying)
		{
			source.clip = track;
			source.Play();
		}
	}
}
