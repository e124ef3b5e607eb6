/*
 * Provides the test scaffolding. Each scene registered through Engine.AddScene gets a bolt prefab,
 * a player wired to camera effects, audio clips, a crossbow attachment and a HUD prefab, an
 * optional HUD already placed in the scene, and a Level with music, followed by whatever the
 * test's build callback adds. Other helpers place objects, move the player and step the engine,
 * wait on conditions, and look up playing sounds, objects by name or console output. Bolt and
 * PlayerObject are static and are overwritten each time a scene is built.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
	public static GameObject Bolt, PlayerObject;

	// Loads a new scene of the player, HUD and level with what build adds; gives its build index
	public static int Load(Action build, bool hud = true)
	{
		Engine.Reset();
		int index = Scene(build, hud);
		SceneManager.LoadScene(index);
		// Load returns only after one step, so every test begins with the scene already stepped
		// once.
		Engine.Step();
		return index;
	}

	/// <summary>
	/// build runs last, after the bolt, player, HUD and level exist, so it can use Bolt and attach
	/// objects beside them. next becomes the Level's NextScene.
	/// </summary>
	public static int Scene(Action build, bool hud = true, int next = 0) => Engine.AddScene(() =>
	{
		Bolt = Engine.Prefab("Bolt", typeof(CrossbowBolt), typeof(SphereCollider));
		Bolt.layer = LayerMask.NameToLayer("ProjectileFromPlayer");
		Bolt.GetComponent<SphereCollider>().isTrigger = true;
		Bolt.GetComponent<SphereCollider>().radius = 0.2f;
		var player = PlayerObject = new GameObject("Player", typeof(Player), typeof(PlayerController), typeof(Keys), typeof(Pulsate), typeof(FirstPersonController), typeof(AudioSource), typeof(SphereCollider)) { layer = 8 };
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
		// The HUD prefab is always made. With hud false no scene object carries the Canvas tag,
		// which leaves the player with the prefab.
		controller.CanvasPrefab = Hud(Engine.Prefab("HUD")).transform;
		if (hud)
			Hud(new GameObject("HUD"));
		var level = new GameObject("Level", typeof(Level), typeof(BackgroundMusic));
		level.GetComponent<Level>().NextScene = next;
		level.GetComponent<BackgroundMusic>().music = Engine.Clip("music", 60);
		level.GetComponent<BackgroundMusic>().enemyMusic = Engine.Clip("battle", 60);
		build();
	});

	public static GameObject Make(string name, Vector3 at, params Type[] components)
	{
		var go = new GameObject(name, components);
		go.transform.position = at;
		return go;
	}

	public static GameObject Spider(Vector3 at, params Type[] components)
	{
		var spider = Make("Spider", at, new[] { typeof(EnemyBehavior), typeof(SphereCollider) }.Concat(components).ToArray());
		spider.tag = "Spider";
		spider.layer = LayerMask.NameToLayer("Enemy");
		return spider;
	}

	// A proximity trigger that the main camera sets off
	public static Base Pad(Vector3 at, string target, string parameter = "")
	{
		var pad = Make("Pad", at, typeof(Base)).GetComponent<Base>();
		pad.ProximityRange = 1;
		pad.TriggerTargets = new[] { target };
		pad.TriggerParameter = parameter;
		return pad;
	}

	public static TriggerTest Lamp(string tag)
	{
		var lamp = Make("Lamp", new Vector3(0, -50, 0), typeof(MeshRenderer), typeof(TriggerTest)).GetComponent<TriggerTest>();
		lamp.Tag = tag;
		lamp.GetComponent<MeshRenderer>().sharedMaterial = Engine.NewMaterial("Lamp");
		return lamp;
	}

	public static bool Lit(TriggerTest lamp) => lamp.GetComponent<MeshRenderer>().sharedMaterial.color.Equals(Color.red);

	// What the editor's inspector does for a [SerializeField] private field
	public static void Set(object target, string field, object value)
	{
		// The loop climbs base types until one declares the field. If none does, t becomes null
		// and the next GetField throws a NullReferenceException.
		for (Type t = target.GetType(); ; t = t.BaseType)
			if (t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic) is FieldInfo f)
			{
				f.SetValue(target, value);
				return;
			}
	}

	public static void Walk(Vector3 to)
	{
		// Triggers and controllers see the new position only after the following step.
		Player.T.position = to;
		Engine.Step();
	}

	public static void RunUntil(Func<bool> done)
	{
		// After 900 steps the assert fails, so a condition that is never met fails the test
		// instead of hanging it.
		for (int i = 0; i < 900 && !done(); i++)
			Engine.Step();
		Xunit.Assert.True(done());
	}

	/// <summary>
	/// Returns null when no playing source has that clip.
	/// </summary>
	public static AudioSource Sound(AudioClip clip) => Engine.Live<AudioSource>().FirstOrDefault(s => s.clip == clip && s.isPlaying);
	public static int Count(string name) => Engine.objects.Count(o => o.name == name);

	public static string Log(Action run)
	{
		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			run();
		}
		finally
		{
			// The console is restored in finally, so an exception in run does not leave output
			// redirected.
			Console.SetOut(console);
		}
		return log.ToString();
	}

	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var child = new GameObject(name, components);
		child.transform.parent = parent.transform;
		// Children start at their parent's origin. The crossbow attachment is then moved one unit
		// forward.
		child.transform.localPosition = Vector3.zero;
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
		// Bolts is added before Keys, which makes them text indices 0 and 1 in PlayerTests.
		Child(hud, "Bolts", typeof(Text), typeof(BoltLister));
		Child(hud, "Keys", typeof(Text), typeof(KeyLister));
		return hud;
	}
}
