using UnityEngine;

/// <summary>
/// The player object, kept across scene loads. A level's own player object only marks where the
/// kept player stands in that level, and is then removed.
/// </summary>
public class Player : MonoBehaviour
{
	public static Player Instance { get; private set; }

	public static Transform T
	{
		get { return Instance.transform; }
	}

	public static Vector3 P
	{
		get { return T.position; }
	}

	// A component on the player
	public static TComponent Get<TComponent>()
	{
		return Instance.GetComponent<TComponent>();
	}

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			// Puts the kept player at this level's start, after a death as on a new level
			Instance.transform.position = transform.position;
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
