/*
 * Cuts a swing short: a trigger hit while layer 0 is in a state tagged swinging crossfades to Idle
 * over 0.1.
 */
using UnityEngine;

public class Hammerer : MonoBehaviour
{
	public Animator anim;

	public void OnTriggerEnter(Collider other)
	{
		if (!anim || !anim.GetCurrentAnimatorStateInfo(0).IsTag("swinging"))
		{
			return;
		}
		if (anim)
		{
			anim.CrossFade("Idle", .1f);
		}
	}
}
