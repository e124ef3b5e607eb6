// Does the engine's part: adds one level built in code, as a level designer would set it up in the
// editor, loads it and runs it through the stand-in in stubs/. Every behaviour comes from src/.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;

// Creates the object at the world origin with its components, then parents it; the parent setter
// keeps the world position, so callers set localPosition afterwards wherever the place matters.
GameObject Child(GameObject parent, string name, params Type[] components)
{
	var child = new GameObject(name, components);
	child.transform.parent = parent.transform;
	return child;
}

// Assigned only when the scene's build action runs, so nothing reads it until after the first Step
// below.
GameObject spider = null;
// The first and only scene added, so AddScene gives build index 0 for LoadScene.
int level = Engine.AddScene(() =>
{
	// The bolt, on the layer that marks the player's projectiles; one that hits nothing shrinks away
	var bolt = Engine.Prefab("Bolt", typeof(CrossbowBolt), typeof(SphereCollider), typeof(SmallenOverTime));
	bolt.layer = LayerMask.NameToLayer("ProjectileFromPlayer");
	bolt.GetComponent<SphereCollider>().isTrigger = true;
	bolt.GetComponent<SphereCollider>().radius = 0.2f;

	var hud = new GameObject("HUD", typeof(GUICanvas)) { tag = "Canvas" };
	var canvas = hud.GetComponent<GUICanvas>();
	canvas.HealthBar = Child(hud, "HealthBar", typeof(Image)).GetComponent<Image>();
	canvas.HealthBar.material = Engine.NewMaterial("HealthBar");
	canvas.HurtTop = Child(hud, "HurtTop", typeof(Image)).GetComponent<Image>();
	canvas.HurtBottom = Child(hud, "HurtBottom", typeof(Image)).GetComponent<Image>();
	canvas.HurtLeft = Child(hud, "HurtLeft", typeof(Image)).GetComponent<Image>();
	canvas.HurtRight = Child(hud, "HurtRight", typeof(Image)).GetComponent<Image>();
	Child(hud, "Bolts", typeof(Text), typeof(BoltLister));
	Child(hud, "Keys", typeof(Text), typeof(KeyLister));

	var player = new GameObject("Player", typeof(Player), typeof(PlayerController), typeof(Keys), typeof(Pulsate), typeof(FirstPersonController), typeof(AudioSource), typeof(SphereCollider));
	player.layer = LayerMask.NameToLayer("Player");
	var camera = Child(player, "Main Camera", typeof(Camera), typeof(ColorCorrectionCurves), typeof(VignetteAndChromaticAberration));
	camera.tag = "MainCamera";
	var controller = player.GetComponent<PlayerController>();
	controller.hurtSource = player.GetComponent<AudioSource>();
	controller.hurtClips = new[] { Engine.Clip("hurt", 0.5f) };
	controller.deathClip = Engine.Clip("death", 2);
	controller.hurtCurves = camera.GetComponent<ColorCorrectionCurves>();
	controller.deathVignette = camera.GetComponent<VignetteAndChromaticAberration>();
	controller.teleportMaterial = Engine.NewMaterial("Teleport");
	// The prefab is an asset, so its own scripts never run and scene loads leave it in place; only
	// copies made from it run.
	controller.crossBowBoltPrefab = bolt.transform;
	controller.crossBowBoltAttachment = Child(camera, "Crossbow").transform;
	controller.crossBowBoltAttachment.localPosition = new Vector3(0, 0, 1);
	controller.CanvasPrefab = hud.transform;

	var music = new GameObject("Level", typeof(Level), typeof(BackgroundMusic)).GetComponent<BackgroundMusic>();
	music.music = Engine.Clip("music", 60);
	music.enemyMusic = Engine.Clip("enemy music", 60);

	var region = new GameObject("Region", typeof(PatrollableRegion));
	region.transform.position = new Vector3(0, 0, 1);
	// Child puts each waypoint at the world origin, which under the region at (0, 0, 1) is local
	// (0, 0, -1); the localPosition set here replaces that, giving world points (-2, 0, 1) and (2,
	// 0, 1).
	foreach (var x in new[] { -2, 2 })
		Child(region, "Waypoint", typeof(Waypoint)).transform.localPosition = new Vector3(x, 0, 0);

	spider = new GameObject("Spider", typeof(EnemyBehavior), typeof(PatrolWanderer), typeof(ChaseReactor), typeof(LungeAttack), typeof(Enemy), typeof(SpiderDeath), typeof(WalkingSounds), typeof(SphereCollider)) { tag = "Spider" };
	spider.layer = LayerMask.NameToLayer("Enemy");
	spider.transform.position = new Vector3(0, 0, 8);
	spider.GetComponent<Enemy>().health = 8;
	spider.GetComponent<WalkingSounds>().clips.Add(Engine.Clip("step", 0.3f));
	// Set looks the field up by exact name among non-public instance fields; a wrong name gives
	// GetField null and SetValue throws, and the value must fit the field's type, hence 3f rather
	// than 3.
	Set(spider.GetComponent<PatrolWanderer>(), "patrollableRegion", region.GetComponent<PatrollableRegion>());
	Set(spider.GetComponent<LungeAttack>(), "lungeDistance", 3f);
	Set(spider.GetComponent<SpiderDeath>(), "droppableTop", Child(spider, "Top"));
});

// What the editor's inspector does for a [SerializeField] private field
static void Set(object target, string field, object value)
	=> target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);

SceneManager.LoadScene(level);
// Step loads a pending scene only at the end of its frame, after which Player.Instance and spider
// exist.
Engine.Step();
// The player stands at the origin and the spider at (0, 0, 8), so this turns the player, with its
// camera and crossbow, to face along +z.
Player.T.LookAt(spider.transform.position);
// Held for every later frame, since nothing releases it.
Engine.Hold("Fire1");
// 20 seconds at 1/60 s a frame is 1200 Steps.
Engine.Run(20);

var pc = Player.Get<PlayerController>();
Console.WriteLine($"Player health: {pc.currentHealth:0.00}");
Console.WriteLine($"Bolts left: {pc.crossBowBolts}");
Console.WriteLine($"Spider defeated: {spider.GetComponent<Enemy>().health <= 0}");
