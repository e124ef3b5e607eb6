/*
 * One-shot bomb: plays a sound, damages the player with linear falloff by distance, then destroys
 * itself.
 */
using UnityEngine;

public class BombAttack : MonoBehaviour, IAttack {

    public AudioClip bombSound;
    public float bombDamageRadius = 5f;
    public float maxDamage = .6f;
	
	public void Attack()
    {
        SoundSpawner.Spawn(bombSound, transform.position, 10, 30);

        float dist = Vector3.Distance(transform.position, Player.P);
        if (dist < bombDamageRadius)
        {
            // E.g. 2.5 away with radius 5 and max 0.6 deals 0.3.
            Player.Get<PlayerController>().TakeDamage(maxDamage * (1f - dist/ bombDamageRadius)); 
        }
        Destroy(gameObject);
    }
}
