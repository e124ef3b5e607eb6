/*
 * When an object on the ProjectileFromPlayer layer enters, calls Trigger with TriggerParameter for
 * each TriggerTargets entry.
 */
using UnityEngine;

public class TriggerableByArrow : Base
{
	public void OnTriggerEnter(Collider other)
	{
		Debug.Log("HIT");
		if(other.gameObject.layer==LayerMask.NameToLayer("ProjectileFromPlayer"))
		{
			foreach(string x in this.TriggerTargets)
			{
				Trigger(x,TriggerParameter);
			}
		}
	}
}
