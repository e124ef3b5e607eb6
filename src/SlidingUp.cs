/*
 * Destroys its object once triggers with parameter 1 and parameter 2 have both arrived, in either
 * order.
 */
using UnityEngine;

public class SlidingUp : Base
{
	public bool trigger1=false;
	public bool trigger2=false;

	protected override void OnTrigger(Base sender, string param)
	{
		Debug.Log("TRIGGERED"+param);

		if(param=="1")
		{
			trigger1=true;
		}
		if(param=="2")
		{
			trigger2=true;
		}

		if(trigger1&&trigger2)
		{
			Destroy(gameObject);
		}
	}

}
