using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD, on the object tagged "Canvas": the health bar and the hurt overlays on each side.
/// </summary>
public class GUICanvas : MonoBehaviour
{
	public Image HealthBar;
	public Image HurtTop;
	public Image HurtBottom;
	public Image HurtLeft;
	public Image HurtRight;
}
