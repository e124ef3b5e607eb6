using System.Collections.Generic;

public static class ListExtensions
{
	// A random item of a list that is not empty
	public static T Random<T>(this List<T> list)
	{
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
}
