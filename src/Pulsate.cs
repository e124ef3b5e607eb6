using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// A Singleton class that pulsates the light emission of a statically defined material list.
/// </summary>
public class Pulsate : MonoBehaviour
{
	/// <summary>
	/// Source materials. Lookups key on these originals, while the pulse runs on copies.
	/// </summary>
	public Material[] MaterialList;
	private Dictionary<Material,Material> table = new Dictionary<Material,Material>();
	private Dictionary<Material,Color> colors = new Dictionary<Material,Color>();

	// Singleton
	private static Pulsate inst = null;

	// Use this for initialization
	void Awake()
	{
		// Generate instanced materials and remain a list of them, and their emission colors
		foreach(Material mat in MaterialList)
		{
			Material newMat = new Material(mat);
			// A duplicate entry in MaterialList makes Add throw.
			table.Add(mat,newMat);

			// Keyed by the copy, because Update iterates the copies.
			colors.Add(newMat,mat.GetColor("_EmissionColor"));
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Blend runs 0..1 and repeats every 2π/1.5 seconds, about 4.2 seconds.
		float blend = (Mathf.Sin(Time.time*1.5f)+1)/2;
		foreach(Material mat in table.Values)
		{
			Color color = colors[mat];
			mat.SetColor("_EmissionColor",new Color(color.r * blend,color.g * blend,color.b * blend));
		}
	}


	// Gets an instanced material for a corresponding material handle
	public Material GetCorrespondingMaterial(Material m)
	{
		// Throws for a material that is not in MaterialList.
		return table[m];
	}


	public static Pulsate Instance
	{
		get
		{
			// Lazily fetch singleton
			if (inst == null)
				inst = Player.Get<Pulsate>();

			return inst;
		}
	}
}
