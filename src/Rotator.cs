using UnityEngine;

/// <summary>
/// At the default rotate of -25, a full turn takes 14.4 seconds.
/// </summary>
public class Rotator : MonoBehaviour
{
	public float elapsed;
	public float rotate = -25f;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// Increment timer
		elapsed += Time.deltaTime;
		// Rotate
		transform.Rotate(Vector3.up * rotate * Time.deltaTime);
	}
}
