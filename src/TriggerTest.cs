/*
 * Sets the renderer's material to colorOn when triggered and to colorOff when detriggered.
 */
using UnityEngine;

public class TriggerTest : Base
{
	public Color colorOn = Color.red;
	public Color colorOff = Color.white;

	protected override void OnTrigger(Base sender, string param)
	{
		GetComponent<MeshRenderer>().sharedMaterial.color = colorOn;
	}

	protected override void OnDetrigger(Base sender, string param)
	{
		GetComponent<MeshRenderer>().sharedMaterial.color = colorOff;
	}

	void Start()
	{
		// Reading .material gives this renderer its own instance, so later sharedMaterial color
		// changes reach only it.
		GetComponent<MeshRenderer>().material = GetComponent<MeshRenderer>().material;
	}
}
