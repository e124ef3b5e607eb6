/*
 * Tests Base trigger behaviour, using TriggerTest lamps as targets: proximity pads, toggling,
 * self-triggering, a missing target, pressure plates, gate parameters that come in two parts, and
 * triggers set off by bolts. World.Lit counts a lamp as on when its material colour is red.
 */
using UnityEngine;
using Xunit;

public class TriggerTests
{
	[Fact]
	public void CameraInRangeTurnsTheTargetOnOnItsOwnMaterialAndLeavingTurnsItOff()
	{
		TriggerTest lamp = null;
		Material shared = null;
		World.Load(() =>
		{
			World.Pad(new Vector3(10, 0, 0), "lamp");
			lamp = World.Lamp("lamp");
			// The shared material is saved before the run. After lighting it is still the default
			// colour, so the lamp changed a material of its own.
			shared = lamp.GetComponent<MeshRenderer>().sharedMaterial;
		});
		World.Walk(new Vector3(10, 0, 0));
		Assert.True(World.Lit(lamp));
		Assert.Equal(default(Color), shared.color);
		World.Walk(Vector3.zero);
		Assert.Equal(Color.white, lamp.GetComponent<MeshRenderer>().sharedMaterial.color);
	}

	[Fact]
	public void ToggleFlipsOnEachEntryAndSelfTriggerReachesItself()
	{
		TriggerTest lamp = null;
		World.Load(() =>
		{
			// With an empty tag, the lamp can only be reached through SelfTrigger. With range 1 at
			// (10,0,0), the first entry turns it on, leaving keeps it on, and the second entry
			// turns it off.
			lamp = World.Lamp("");
			lamp.transform.position = new Vector3(10, 0, 0);
			lamp.ProximityRange = 1;
			lamp.Toggle = lamp.SelfTrigger = true;
		});
		World.Walk(new Vector3(10, 0, 0));
		World.Walk(Vector3.zero);
		Assert.True(World.Lit(lamp));
		World.Walk(new Vector3(10, 0, 0));
		Assert.False(World.Lit(lamp));
	}

	[Fact]
	public void TriggerWithNoObjectUnderTheTagWarns()
	{
		World.Load(() => World.Pad(new Vector3(10, 0, 0), "nobody"));
		// The assert matches the logged text exactly as it is written.
		Assert.Contains("Failed to find recepient for Trigger(nobody)", World.Log(() => World.Walk(new Vector3(10, 0, 0))));
	}

	[Fact]
	public void PlateCountsPressesAndOnlyTheLastReleaseLiftsItAndDetriggers()
	{
		PressurePlate plate = null;
		TriggerTest lamp = null;
		// Both clips last 5 s, so the down sound is still alive when the SOUND clones are counted.
		AudioClip down = Engine.Clip("down", 5), up = Engine.Clip("up", 5);
		World.Load(() =>
		{
			// The lamp pad with Toggle set turns the lamp on before the plate is pressed.
			World.Pad(new Vector3(10, 0, 0), "lamp").Toggle = true;
			World.Pad(new Vector3(20, 0, 0), "plate");
			// At (20,0,0) both plate pads are in range, the second one being 2 away within its
			// range of 3. At (24,0,0) only the second one is in range, so one press stays active.
			World.Pad(new Vector3(22, 0, 0), "plate").ProximityRange = 3;
			plate = World.Make("Plate", Vector3.zero, typeof(Animator), typeof(PressurePlate)).GetComponent<PressurePlate>();
			plate.Tag = "plate";
			plate.TriggerTargets = new[] { "lamp" };
			plate.animator = plate.GetComponent<Animator>();
			plate.downClip = down;
			plate.upClip = up;
			lamp = World.Lamp("lamp");
		});
		World.Walk(new Vector3(10, 0, 0));
		World.Walk(new Vector3(20, 0, 0));
		World.Walk(new Vector3(24, 0, 0));
		Assert.Equal("pressure_plate_down", plate.animator.state);
		// A single SOUND clone shows that the second press did not play the down clip again.
		Assert.Equal(1, World.Count("SOUND(Clone)"));
		Assert.True(World.Lit(lamp));
		// Leaving the last pad releases the plate, which plays the up clip and switches the lamp
		// off even though its pad was a toggle.
		World.Walk(Vector3.zero);
		Assert.Equal("pressure_plate_up", plate.animator.state);
		Assert.NotNull(World.Sound(up));
		Assert.False(World.Lit(lamp));
	}

	[Fact]
	public void GatesOpenOnceBothParametersHaveCome()
	{
		Slidegrate grate = null;
		SlidingUp door = null;
		World.Load(() =>
		{
			World.Pad(new Vector3(10, 0, 0), "gate", "1");
			World.Pad(new Vector3(20, 0, 0), "gate", "2");
			grate = World.Make("Grate", Vector3.zero, typeof(Slidegrate)).GetComponent<Slidegrate>();
			door = World.Make("Door", Vector3.zero, typeof(SlidingUp)).GetComponent<SlidingUp>();
			grate.Tag = door.Tag = "gate";
		});
		// Parameter "1" sent twice, with an exit in between, does not open the gates. Only after
		// "2" also arrives are both objects destroyed.
		World.Walk(new Vector3(10, 0, 0));
		World.Walk(Vector3.zero);
		World.Walk(new Vector3(10, 0, 0));
		Assert.True(grate != null && door != null);
		World.Walk(new Vector3(20, 0, 0));
		Assert.True(grate == null && door == null);
	}

	[Fact]
	public void PlayerBoltEnteringItTriggersItsTargets()
	{
		TriggerTest lamp = null;
		World.Load(() =>
		{
			World.Make("Chain", new Vector3(0, 0, 5), typeof(SphereCollider), typeof(TriggerableByArrow)).GetComponent<Base>().TriggerTargets = new[] { "lamp" };
			lamp = World.Lamp("lamp");
		});
		// The player faces +z at the origin, so its bolts fly into the chain at (0,0,5). The bolt
		// is gone once the lamp lights.
		Engine.Hold("Fire1");
		World.RunUntil(() => World.Lit(lamp));
		Assert.Equal(0, World.Count("Bolt(Clone)"));
	}
}
