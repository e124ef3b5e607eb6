using UnityEngine;
using UnityEngine.UI;

public class KeyLister : MonoBehaviour
{
	void Start()
	{
		Player.Get<Keys>().text = GetComponent<Text>();
		// Reassigning count to itself pushes the current value into the newly set text.
		Player.Get<Keys>().count = Player.Get<Keys>().count;
	}
}
