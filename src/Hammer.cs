/*
 * Drives the hammer's animator from input: releasing Fire2 fires the Swing trigger, and Crush
 * stays true from Fire3 press until release. Collisions and trigger contacts only log the other
 * object's name.
 */
using UnityEngine;

public class Hammer : MonoBehaviour
{
	[SerializeField]
	private Animator anim;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// Acts on button release, not press.
		if (Input.GetButtonUp("Fire2"))
		{
			Debug.Log("Swinging");
			if (anim)
			{
				anim.SetTrigger("Swing");
			}
		}
		if (Input.GetButtonDown("Fire3"))
		{
			anim.SetBool("Crush", true);
		}
		if (Input.GetButtonUp("Fire3"))
		{
			anim.SetBool("Crush", false);
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		Debug.Log(other.gameObject.name);
	}

	public void OnCollisionEnter(Collision collision)
	{
		Debug.Log(collision.collider.gameObject.name);
	}
}
