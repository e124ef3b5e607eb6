using UnityEngine;
using System.Collections.Generic;

// This class is to spawn enemies in an order with a downtime
public class TimedSpawner : MonoBehaviour
{
	public Transform prefab;
	// Time since last spawn
	private float elapsed;
	// Time until next spawn
	public float period = 5f;
	// Max number of instances that can be spawned at a time by this obj
	public int maxLivingInstances = 1;
	// Objects that have spawned
	private List<GameObject> instances = new List<GameObject>();

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		elapsed += Time.deltaTime;
		// Destroyed instances compare equal to null under Unity's ==, so they are pruned here. i--
		// keeps the index on the item that shifted down.
		for (int i=0;i<instances.Count;i++)
		{
			if (instances[i] == null)
			{
				instances.RemoveAt(i);
				i--;
			}
		}

		if (elapsed > period)
		{
			// maxLivingInstances of 0 or less means no cap. While at the cap, elapsed keeps
			// growing, so a spawn follows as soon as a slot frees.
			if (maxLivingInstances <= 0 || instances.Count < maxLivingInstances)
			{
				instances.Add(Instantiate(prefab,transform.position,transform.rotation).gameObject);
				elapsed = 0f;
			}
		}
	}
}
