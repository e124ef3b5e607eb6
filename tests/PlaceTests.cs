/*
 * Xunit facts for places that move the player or end a fight: a teleport pad, a scene exit with
 * its checkpoint, and a bell that is ended by cutting chains. Tests build objects inside
 * World.Load or World.Scene, walk the player into trigger ranges or hold Fire1, and then check the
 * player's position, the camera, materials, lamps and music.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlaceTests
{
	[Fact]
	public void TeleporterZoomsAndMovesThePlayerAndRestsItsProximity()
	{
		Teleporter teleporter = null;
		MeshRenderer pedestal = null;
		AudioClip whoosh = Engine.Clip("whoosh", 1);
		World.Load(() =>
		{
			World.Pad(new Vector3(0, 0, 10), "tp");
			teleporter = World.Make("Teleporter", new Vector3(30, 0, 0), typeof(Teleporter)).GetComponent<Teleporter>();
			teleporter.Tag = "tp";
			teleporter.ProximityRange = 1;
			teleporter.teleportSound = whoosh;
			pedestal = World.Make("Pedestal", Vector3.zero, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			pedestal.sharedMaterials = new[] { Engine.NewMaterial("Stone"), Engine.NewMaterial("Glow") };
			teleporter.pedestalRenderer = pedestal;
			teleporter.materialIndex = 1;
		});
		World.Walk(new Vector3(0, 0, 10));
		Assert.Equal(new Vector3(0, 0, 10), World.Sound(whoosh).transform.position);
		Engine.Run(0.5f);
		Assert.True(Camera.main.fieldOfView > 60);
		Engine.Run(2.6f);
		Assert.Equal(new Vector3(30, 0, 0), Player.P);
		Assert.Equal(60, Camera.main.fieldOfView);
		// The teleporter's proximity range is 0 just after arrival and back to 1 three seconds
		// later. The pedestal's second slot then holds the player's teleport material.
		Assert.Equal(0, teleporter.ProximityRange);
		Engine.Run(3);
		Assert.Equal(1, teleporter.ProximityRange);
		Assert.Same(PlayerController.Instance.teleportMaterial, pedestal.sharedMaterials[1]);
	}

	[Fact]
	public void NextSceneKeepsThePlayerTakesACheckpointAndMakesTheHud()
	{
		AudioClip waiting = Engine.Clip("waiting", 5);
		Engine.Reset();
		int first = World.Scene(() =>
		{
			var exit = World.Make("Exit", new Vector3(0, 0, 10), typeof(MovePlayerToNextScene)).GetComponent<MovePlayerToNextScene>();
			exit.ProximityRange = 1;
			exit.SelfTrigger = true;
			exit.waiting = waiting;
		}, next: 1);
		World.Scene(() => World.PlayerObject.transform.position = new Vector3(5, 0, 5), hud: false);
		// A load only takes effect when the frame ends, so frames are stepped before the first
		// scene and its player exist.
		SceneManager.LoadScene(first);
		Engine.Step();
		Engine.Step();
		GameObject player = Player.Instance.gameObject;
		Player.Get<PlayerController>().crossBowBolts = 50;
		World.Walk(new Vector3(0, 0, 10));
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		// The player object survives the move, while its position comes from the second scene's
		// placement at (5, 0, 5).
		Assert.Same(player, Player.Instance.gameObject);
		Assert.Equal(new Vector3(5, 0, 5), Player.P);
		Assert.Same(waiting, World.Sound(waiting).clip);
		// The 50 bolts reach the saved data, which is the checkpoint taken on leaving.
		Assert.Equal(50, Player.Get<PlayerController>().data.boltCount);
		// The second scene is built with hud false, so the HUD clone found here was made during
		// the move.
		Assert.Equal("HUD(Clone)", GameObject.FindGameObjectWithTag("Canvas").name);
	}

	[Fact]
	public void BellRingsEachPeriodAndOnlyTheLastChainEndsTheFight()
	{
		Bell bell = null;
		TriggerTest spawns = null, door = null;
		GameObject spider = null, golem = null, pew = null;
		AudioClip ring = Engine.Clip("ring", 0.5f), victory = Engine.Clip("victory", 60);
		World.Load(() =>
		{
			bell = World.Make("Bell", new Vector3(0, 5, 20), typeof(Animator), typeof(Bell)).GetComponent<Bell>();
			bell.Tag = "bell";
			bell.TriggerTargets = new[] { "door" };
			bell.Period = 1;
			bell.NumChains = 2;
			bell.ringSound = ring;
			bell.victory = victory;
			bell.animator = bell.GetComponent<Animator>();
			bell.bell = World.Child(bell.gameObject, "Body").transform;
			var chain = World.Make("Chain", new Vector3(0, 0, 5), typeof(SphereCollider), typeof(TriggerableByArrow)).GetComponent<Base>();
			chain.TriggerTargets = new[] { "bell" };
			chain.TriggerParameter = "chaincut";
			spawns = World.Lamp("allspawn");
			door = World.Lamp("door");
			spider = World.Spider(new Vector3(50, 0, 50));
			golem = World.Make("Golem", new Vector3(-50, 0, 50));
			golem.tag = "Golem";
			pew = World.Make("Pew", new Vector3(50, 0, 0), typeof(TrapShooter));
			pew.GetComponent<Base>().Tag = "pew";
		});
		// With a period of 1, by 1.1 seconds the bell has rung once: its animation and sound play
		// and the allspawn lamp is lit.
		Engine.Run(1.1f);
		Assert.Equal("bell_ring", bell.animator.state);
		Assert.NotNull(World.Sound(ring));
		Assert.True(World.Lit(spawns));
		Engine.Hold("Fire1");
		// Only one chain is built, and Fire1 stays held on it. Each decrement of NumChains comes
		// from a hit sending chaincut to the bell.
		World.RunUntil(() => bell.NumChains == 1);
		Engine.Step();
		// After the first cut the door stays dark and the spider, golem and trap remain.
		Assert.False(World.Lit(door));
		Assert.True(spider != null && golem != null && pew != null);
		World.RunUntil(() => bell.NumChains == 0);
		// About 1.6 seconds after the last cut, the door is lit and the bell has stopped ringing.
		// Its body has also dropped below height 4 from 5, every enemy and trap is gone, and the
		// victory clip plays.
		Engine.Run(1.6f);
		Assert.True(World.Lit(door));
		Assert.False(bell.animator.playing);
		Assert.True(bell.bell.position.y < 4);
		Assert.True(spider == null && golem == null && pew == null);
		Assert.Same(victory, Level.Current.GetComponent<AudioSource>().clip);
	}
}
