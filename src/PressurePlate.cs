/*
 * Counts overlapping triggers. The plate goes down with a sound only on the first one, and comes
 * up only when the last leaves, then detriggers each tagged target.
 */
using UnityEngine;

public class PressurePlate : Base
{
	public Animator animator;
	public AudioClip upClip;
	public AudioClip downClip;

	private int triggeredCount;


	protected override void OnTrigger(Base sender, string param)
	{
		triggeredCount++;
		if (triggeredCount == 1)
		{
			if (downClip != null)
				SoundSpawner.Spawn(downClip,transform.position);
			animator.Play("pressure_plate_down");
		}
	}

	protected override void OnDetrigger(Base sender, string param)
	{
		triggeredCount--;
		// Two objects on the plate give a count of 2, so one leaving leaves 1 and nothing happens
		// yet.
		if (triggeredCount == 0)
		{
			if (upClip != null)
				SoundSpawner.Spawn(upClip,transform.position);
			animator.Play("pressure_plate_up");

			// Detrigger all targets
			foreach(string tag in TriggerTargets)
			{
				Base b = GetByTag(tag);
				if (b != null)
				{
					b.Detrigger(this,TriggerParameter);
				}
			}
		}
	}
}
