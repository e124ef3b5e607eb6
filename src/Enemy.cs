/*
 * Holds an enemy's health and its response to crossbow bolts. BoltCollision knocks it away from
 * the player, by an agent move when it has a NavMeshAgent or else by a rigidbody force at the hit
 * point; TakeDamage subtracts health and defeats it at zero or below.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour {

    public int health = 1;
    [SerializeField] private AudioClip damageSound;

    private List<GameObject> crossbowBolts;
    [SerializeField] private float pushedByBolt = 1f;

    // Use this for initialization
    void Start () {
        crossbowBolts = new List<GameObject>();
	}

    public void BoltCollision(Vector3 collision )
    {

        if (damageSound != null)
            SoundSpawner.Spawn(damageSound, transform.position, 10, 30);

        if (gameObject.GetComponent<UnityEngine.NavMeshAgent>() != null)
        {
			// Shifts pushedByBolt units straight away from the player along the mesh; the
			// rigidbody branch instead applies a force of unit size.
			gameObject.GetComponent<UnityEngine.NavMeshAgent>().Move((transform.position - Player.P).normalized * pushedByBolt);
        }
        else if (gameObject.GetComponent<Rigidbody>() != null)
        {

            Rigidbody rigidbody = GetComponent<Rigidbody>();
            rigidbody.AddForceAtPosition((transform.position - Player.P).normalized, collision);
        }
    }

    public void TakeDamage(int damage)
    {
        health -= damage;
        if (health <= 0)
        {
            Defeat();
        }
    }

    private void Defeat()
    {
        // This also disables Enemy itself, so later bolts neither push nor hurt it (CrossbowBolt
        // hits only an enabled Enemy).
        foreach (MonoBehaviour behavior in gameObject.GetComponents<MonoBehaviour>()) {
            behavior.enabled = false;
        }
        
        
        BroadcastMessage("OnDefeated");

		UnityEngine.NavMeshAgent agent = GetComponent<UnityEngine.NavMeshAgent>();
        if (agent != null)
        {
            // NavMeshAgent is a Behaviour, not a MonoBehaviour, so the loop above leaves it
            // running and it is stopped here separately.
            agent.enabled = false;
        }
    }
}
