/*
 * When triggered, starts loading the current level's next scene asynchronously and plays the
 * waiting clip on the player's audio source.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MovePlayerToNextScene : Base
{
	public AudioClip waiting;

	protected override void OnTrigger(Base sender, string param)
	{
		SceneManager.LoadSceneAsync(Level.Current.NextScene);
		Player.Get<AudioSource>().clip=waiting;
		Player.Get<AudioSource>().Play();
	}

	void Update()
	{
		base.Update();
		// The period key forces the transition.
		if(Input.GetKeyUp(KeyCode.Period))
		{
			OnTrigger(this,string.Empty);
		}
	}
}
