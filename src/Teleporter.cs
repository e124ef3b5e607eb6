/*
 * Puts the player controller's teleport material into one pedestal slot. On trigger, it starts the
 * player's animated teleport to this position with a sound at the sender, and switches proximity
 * off for six seconds.
 */
using UnityEngine;

public class Teleporter : Base
{
	public AudioClip teleportSound;
	public MeshRenderer pedestalRenderer;
	public int materialIndex;
	public float soundMaxRange = 100;
	private float proximityOffTime;
	private float oldProx;

	void Start()
	{
		// Keeps the configured range so Update can restore it after the six-second pause.
		oldProx = ProximityRange;

		Material[] orig = pedestalRenderer.sharedMaterials;
		orig[materialIndex] = PlayerController.Instance.teleportMaterial;
		pedestalRenderer.sharedMaterials = orig;
	}

	protected override void OnTrigger(Base sender, string param)
	{
		PlayerController.Instance.AnimatedTeleport(transform.position);
		if (teleportSound != null)
			SoundSpawner.Spawn(teleportSound,sender.transform.position,10,soundMaxRange);
		proximityOffTime = 6f;
		ProximityRange = 0;
	}

	void Update()
	{
		base.Update();
		if (proximityOffTime > 0)
		{
			proximityOffTime -= Time.deltaTime;
			if (proximityOffTime <= 0)
			{
				ProximityRange = oldProx;
			}
		}
	}
}
