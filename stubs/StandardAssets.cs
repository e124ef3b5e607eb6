// Stand-in for the engine's standard assets that the scripts use. The image effects render
// nothing: each is only its fields.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
	public class FirstPersonController : MonoBehaviour
	{
		// Set while the player is dead, so it can no longer move or look around
		public bool m_dead;
	}
}

namespace UnityStandardAssets.ImageEffects
{
	public class ColorCorrectionCurves : MonoBehaviour
	{
		public float saturation = 1;
		public AnimationCurve redChannel;

		public void UpdateParameters() { }
	}

	public class VignetteAndChromaticAberration : MonoBehaviour
	{
		public float intensity;
	}
}
