using UnityEngine;

public class SpiderDeath : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	[SerializeField]
	private GameObject droppableTop;

	[SerializeField]
	private AudioClip deathSound;

	/// <summary>
	/// Plays the animator's "fail" state and hands the optional top to DeadAndBuried to tumble and
	/// be buried. It then spawns the death sound here.
	/// </summary>
	private void OnDefeated()
	{
		if (animator != null)
			animator.Play("fail");

		if (droppableTop)
		{
			var script = droppableTop.AddComponent<DeadAndBuried>();
			script.OnDefeated();
		}
		
		if (deathSound)
		{
			SoundSpawner.Spawn(deathSound,transform.position);
		}
	}
}
