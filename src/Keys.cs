using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The keys the player holds. Setting the count updates the text, as crossBowBolts does.
/// </summary>
public class Keys : MonoBehaviour
{
	public Text text;

	private int _count;
	public int count
	{
		get
		{
			return _count;
		}
		set
		{
			_count = value;
			if (text)
				text.text = _count.ToString();
		}
	}
}
