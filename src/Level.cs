using UnityEngine;

/// <summary>
/// The level object of the loaded scene. BackgroundMusic sits on the same object.
/// </summary>
public class Level : MonoBehaviour
{
	// The build index that MovePlayerToNextScene loads
	public int NextScene;

	public static Level Current { get; private set; }

	void Awake()
	{
		Current = this;
	}
}
