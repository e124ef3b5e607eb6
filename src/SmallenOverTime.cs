using UnityEngine;

/// <summary>
/// Waits delayTime, then shrinks linearly to zero over smallenTime and destroys the object.
/// </summary>
public class SmallenOverTime : MonoBehaviour
{
	private float start;
	public float delayTime = 5f;
	public float smallenTime = 5f;
	public bool BeSneakyAboutIt = false;

	// To optimize this, once the player is Looking, the class should assume that the player
	// Remains Looking for X amount of frames. After which point we should check again
	public int LookSkip = 10;
	private int skipNext = 0;

	private Vector3 startingLocalScale;

	// Use this for initialization
	void Start()
	{
		// The full duration is kept, so smallenTime / start gives the remaining fraction of the
		// scale.
		start = smallenTime;
		startingLocalScale = transform.localScale;
	}

	/// <summary>
	/// Overwritten on the first IsLooking call, because skipNext starts at 0.
	/// </summary>
	private bool lastLooking = true;

	// Update is called once per frame
	void Update()
	{
		if (delayTime > 0)
		{
			delayTime -= Time.deltaTime;
			// Scale is captured when the delay ends, so changes made during the delay become the
			// starting size.
			if (delayTime <= 0)
				startingLocalScale = transform.localScale;
			return;
		}
		// If we do want to be sneaky about it, don't deplete the timer unless player is not looking
		if (!BeSneakyAboutIt || !IsLooking())
			smallenTime -= Time.deltaTime;
		
		// Destroy at or below zero
		if (smallenTime < 0)
		{
			Destroy(gameObject);
			return;
		}

		// Reduce a percentage of the time, which is a percentage of the starting scale
		transform.localScale = new Vector3(smallenTime/start*startingLocalScale.x,smallenTime/start*startingLocalScale.y,smallenTime/start*startingLocalScale.z);
	}


	// That name's a bit misleading, still want to eval even if player just turned around.
	// Anyways this function takes into account timers, so it should be more accurate
	private bool IsLooking()
	{
		// If our "cycle" is over, evaluate again
		if (skipNext == 0)
		{
			// Has to be less than 0
			lastLooking = Vector3.Dot(Camera.main.transform.forward, (Camera.main.transform.position - transform.position).normalized) < 0;
			// LookSkip 10 reuses the result for the next 10 frames, so the check runs every 11th
			// frame.
			skipNext = LookSkip;
			return lastLooking;
		}

		// Let the skip tick
		skipNext--;
		// Return cached value for this particular "cycle"
		return lastLooking;
	}
}
