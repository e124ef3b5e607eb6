using UnityEngine;

/// <summary>
/// The bolt that the crossbow and the trap shooters fire. It flies along its forward and hits the
/// first collider it enters.
/// </summary>
public class CrossbowBolt : MonoBehaviour
{
	public float speed = 30f;
	// Damage dealt to the player
	public float damage = 0.1f;

	void Update()
	{
		transform.position += transform.forward * speed * Time.deltaTime;
	}

	void OnTriggerEnter(Collider other)
	{
		Enemy enemy = other.GetComponent<Enemy>();
		if (enemy != null && enemy.enabled)
		{
			// Knock-back and damage are applied separately
			enemy.BoltCollision(transform.position);
			enemy.TakeDamage(1);
		}
		else if (other.gameObject == Player.Instance.gameObject)
		{
			Player.Get<PlayerController>().TakeDamage(damage, transform);
		}
		Destroy(gameObject);
	}
}
