/*
 * When triggered, enables this object's NavMeshAgent and EnemyBehavior components.
 */
using UnityEngine;

public class SleepingSpider : Base
{
	protected override void OnTrigger(Base sender, string param)
	{
		Debug.Log("Sleeper");
		GetComponent<NavMeshAgent>().enabled = true;
		GetComponent<EnemyBehavior>().enabled=true;
	}
}
