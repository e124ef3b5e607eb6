using UnityEngine;

public class TrapShooter : Base
{
	public enum ShooterType {AutoShoot,TriggerOnly,Raycast};
	private float elapsedTime;
	public GameObject boltPrefab;
	public ShooterType type;
	public float spawnOffset = 0.35f;
	[SerializeField]
	private float shootDelay = 1f;
	private bool trapLoaded;
	[SerializeField]
	private float maxRaycast = 100f;

	protected override void OnTrigger(Base sender, string param)
	{
		// Destroy takes effect at the end of the frame, so a non-auto trap still fires this once.
		if (param == "end")
		{
			// Destroy self
			Destroy(gameObject);
		}
		// Shots from triggers ignore the reload state.
		if (type != ShooterType.AutoShoot)
			Shoot();
	}

	public void Shoot()
	{
		if (boltPrefab != null)
		{
			// A shot starts a shootDelay reload. With no prefab nothing fires and the trap stays
			// loaded.
			trapLoaded = false;
			GameObject.Instantiate(boltPrefab,transform.position + transform.forward * spawnOffset,transform.rotation);
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (!trapLoaded)
		{
			// Reload timer
			elapsedTime += Time.deltaTime;
			if (elapsedTime > shootDelay)
			{
				trapLoaded = true;
				elapsedTime = 0f;
			}
		}
		else
		{
			// Shoot according to type
			switch(type)
			{
				// Autoshoot
				case ShooterType.AutoShoot:
					// Fires each time the reload completes, just over shootDelay seconds apart.
					Shoot();
					break;
				// Check if player is in range (very far range) and shoot if so
				case ShooterType.Raycast:
					Ray ray = new Ray(transform.position,transform.forward);
					RaycastHit hit;

					// If we hit a casted ray, and the game object hit is the player
					if (Physics.Raycast(ray,out hit,maxRaycast) && hit.collider.gameObject == Player.Instance.gameObject)
					{
						// Fires only when the first collider hit belongs to the player, so cover
						// blocks the shot. TriggerOnly fires only from OnTrigger.
						Shoot();
					}
					break;
			}
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.DrawSphere(transform.position + transform.forward * spawnOffset,0.2f);
	}
}
