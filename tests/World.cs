using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;

// The tests share the engine's static state
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Builds the player, its HUD and the level object around what a test adds, as a level joins them
static class World
{
	public static GameObject Bolt;

	// Loads a new scene of the player, HUD and level with what build adds; gives its build index
	public static int Load(Action build, bool hud = true)
	{
		Engine.Reset();
		int index = Scene(build, hud);
		SceneManager.LoadScene(index);
		Engine.Step();
		return index;
	}

	public static int Scene(Action build, bool hud = true, int next = 0) => Engine.AddScene(() =>
	{
		Bolt = Engine.Prefab("Bolt", typeof(CrossbowBolt), typeof(SphereCollider));
		Bolt.layer = LayerMask.NameToLayer("ProjectileFromPlayer");
		Bolt.GetComponent<SphereCollider>().isTrigger = true;
		Bolt.GetComponent<SphereCollider>().radius = 0.2f;
		var player = new GameObject("Player", typeof(Player), typeof(PlayerController), typeof(Keys), typeof(Pulsate), typeof(FirstPersonController), typeof(AudioSource), typeof(SphereCollider)) { layer = 8 };
		var camera = Child(player, "Camera", typeof(Camera), typeof(ColorCorrectionCurves), typeof(VignetteAndChromaticAberration));
		camera.tag = "MainCamera";
		var controller = player.GetComponent<PlayerController>();
		controller.hurtSource = player.GetComponent<AudioSource>();
		controller.hurtClips = new[] { Engine.Clip("hurt", 0.5f) };
		controller.deathClip = Engine.Clip("death", 1);
		controller.hurtCurves = camera.GetComponent<ColorCorrectionCurves>();
		controller.deathVignette = camera.GetComponent<VignetteAndChromaticAberration>();
		controller.teleportMaterial = Engine.NewMaterial("Teleport");
		controller.teleportMaterial.SetColor("_EmissionColor", Color.blue);
		controller.crossBowBoltPrefab = Bolt.transform;
		controller.crossBowBoltAttachment = Child(camera, "Attachment").transform;
		controller.crossBowBoltAttachment.localPosition = Vector3.forward;
		controller.CanvasPrefab = Hud(Engine.Prefab("HUD")).transform;
		if (hud)
			Hud(new GameObject("HUD"));
		var level = new GameObject("Level", typeof(Level), typeof(BackgroundMusic));
		level.GetComponent<Level>().NextScene = next;
		level.GetComponent<BackgroundMusic>().music = Engine.Clip("music", 60);
		level.GetComponent<BackgroundMusic>().enemyMusic = Engine.Clip("battle", 60);
		build();
	});

	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var child = new GameObject(name, components);
		child.transform.parent = parent.transform;
		return child;
	}

	static GameObject Hud(GameObject hud)
	{
		hud.tag = "Canvas";
		var canvas = hud.AddComponent<GUICanvas>();
		canvas.HealthBar = Child(hud, "HealthBar", typeof(Image)).GetComponent<Image>();
		canvas.HealthBar.material = Engine.NewMaterial("Bar");
		canvas.HurtTop = Child(hud, "Top", typeof(Image)).GetComponent<Image>();
		canvas.HurtBottom = Child(hud, "Bottom", typeof(Image)).GetComponent<Image>();
		canvas.HurtLeft = Child(hud, "Left", typeof(Image)).GetComponent<Image>();
		canvas.HurtRight = Child(hud, "Right", typeof(Image)).GetComponent<Image>();
		Child(hud, "Bolts", typeof(Text), typeof(BoltLister));
		Child(hud, "Keys", typeof(Text), typeof(KeyLister));
		return hud;
	}
}
