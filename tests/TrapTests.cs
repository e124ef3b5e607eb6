/*
 * Tests trap shooters, trapdoor enemy spawners, a timed spawner and a sleeping spider. Each one is
 * built inside World.Load's build callback, so it exists when the scene first loads. Pads from
 * World.Pad are set off by walking the player onto them, and counting clones by name shows what
 * was spawned or destroyed.
 */
using UnityEngine;
using Xunit;

public class TrapTests
{
	/// <summary>
	/// This helper uses World.Bolt, which World.Scene assigns before it calls build, so Trap must
	/// be called from inside a build callback.
	/// </summary>
	static TrapShooter Trap(Vector3 at, TrapShooter.ShooterType type, string tag)
	{
		var trap = World.Make("Trap", at, typeof(TrapShooter)).GetComponent<TrapShooter>();
		trap.type = type;
		trap.Tag = tag;
		trap.boltPrefab = World.Bolt;
		return trap;
	}

	[Fact]
	public void AutoShooterFiresAfterEachReloadUntilEnd()
	{
		TrapShooter trap = null;
		World.Load(() =>
		{
			trap = Trap(new Vector3(50, 0, 0), TrapShooter.ShooterType.AutoShoot, "pew");
			World.Pad(new Vector3(0, 0, 10), "pew", "end");
		});
		// The auto shooter fires once by 1.1 s and again by about 2.1 s. The "end" pad then makes
		// the trap object compare equal to null.
		Engine.Run(1.1f);
		Assert.Equal(1, World.Count("Bolt(Clone)"));
		Engine.Run(1);
		Assert.Equal(2, World.Count("Bolt(Clone)"));
		World.Walk(new Vector3(0, 0, 10));
		Assert.True(trap == null);
	}

	[Fact]
	public void TriggerOnlyFiresWhenTriggeredAndRaycastAtAPlayerFirstOnItsLine()
	{
		GameObject cover = null;
		World.Load(() =>
		{
			Trap(new Vector3(50, 0, 0), TrapShooter.ShooterType.TriggerOnly, "once");
			World.Pad(new Vector3(0, 0, -10), "once");
			// The raycast trap at (-10,0,0) is turned 90° about y, so it faces +x toward the
			// player at the origin. The cover sphere at (-5,0,0) blocks that line until it is
			// destroyed.
			Trap(new Vector3(-10, 0, 0), TrapShooter.ShooterType.Raycast, "").transform.rotation = Quaternion.Euler(0, 90, 0);
			cover = World.Make("Cover", new Vector3(-5, 0, 0), typeof(SphereCollider));
		});
		Engine.Run(2);
		// The TriggerOnly trap stays silent for 2 s and shoots only when its pad is reached.
		Assert.Equal(0, World.Count("Bolt(Clone)"));
		World.Walk(new Vector3(0, 0, -10));
		Assert.Equal(1, World.Count("Bolt(Clone)"));
		Object.Destroy(cover);
		World.Walk(Vector3.zero);
		World.RunUntil(() => Player.Get<PlayerController>().currentHealth < 1);
		// One bolt hit costs 0.1 health.
		Assert.Equal(0.9f, Player.Get<PlayerController>().currentHealth, 4);
	}

	[Fact]
	public void TrapdoorRaisesItsEnemyWithTheBlockerThenFreesItAndEndStopsSelfTriggering()
	{
		TrapdoorSpawner trap = null;
		World.Load(() =>
		{
			trap = World.Make("Trapdoor", new Vector3(0, 0, 10), typeof(Animator), typeof(TrapdoorSpawner)).GetComponent<TrapdoorSpawner>();
			trap.ProximityRange = 1;
			trap.SelfTrigger = true;
			trap.Tag = "allspawn";
			trap.EnemyPrefab = Engine.Prefab("Enemy", typeof(EnemyBehavior)).transform;
			trap.animator = trap.GetComponent<Animator>();
			trap.blockEverybody = World.Make("Blocker", Vector3.zero).transform;
			World.Pad(new Vector3(10, 0, 0), "allspawn", "end");
		});
		World.Walk(new Vector3(0, 0, 10));
		// The spawned enemy is held as the blocker's first child, with its behaviour and agent
		// disabled, at a depth of -2.02.
		GameObject enemy = trap.blockEverybody.GetChild(0).gameObject;
		Assert.False(enemy.GetComponent<EnemyBehavior>().enabled || enemy.GetComponent<NavMeshAgent>().enabled);
		Assert.Equal(-2.02f, enemy.transform.position.y, 3);
		// Leaving and re-entering the trapdoor does not add a second enemy while the first is
		// still rising.
		World.Walk(Vector3.zero);
		World.Walk(new Vector3(0, 0, 10));
		Assert.Equal(1, World.Count("Enemy(Clone)"));
		// After 2 s the enemy is unparented, above y = 2 and active again.
		Engine.Run(2);
		Assert.True(enemy.transform.parent == null && enemy.transform.position.y > 2);
		Assert.True(enemy.GetComponent<EnemyBehavior>().enabled && enemy.GetComponent<NavMeshAgent>().enabled);
		// After the "end" pad and 2.1 s, walking back onto the trapdoor leaves exactly two enemies
		// in total.
		World.Walk(new Vector3(10, 0, 0));
		Engine.Run(2.1f);
		World.Walk(new Vector3(0, 0, 10));
		Assert.Equal(2, World.Count("Enemy(Clone)"));
	}

	[Fact]
	public void TimedSpawnerSpawnsEachPeriodUpToItsCapAndRefillsAFreedSlot()
	{
		World.Load(() =>
		{
			var spawner = World.Make("Spawner", Vector3.zero, typeof(TimedSpawner)).GetComponent<TimedSpawner>();
			spawner.prefab = Engine.Prefab("Rat").transform;
			spawner.period = 1;
			spawner.maxLivingInstances = 2;
		});
		// With a period of 1 and a cap of 2, there is one rat at 1.1 s and still only two at 3.1
		// s, even though three periods have passed.
		Engine.Run(1.1f);
		Assert.Equal(1, World.Count("Rat(Clone)"));
		Engine.Run(2);
		Assert.Equal(2, World.Count("Rat(Clone)"));
		// 0.05 s after one rat is destroyed, the count reads two again.
		Object.Destroy(Engine.objects.Find(o => o.name == "Rat(Clone)"));
		Engine.Run(0.05f);
		Assert.Equal(2, World.Count("Rat(Clone)"));
	}

	[Fact]
	public void SleepingSpiderWakesWhenTriggered()
	{
		GameObject spider = null;
		World.Load(() =>
		{
			spider = World.Spider(new Vector3(0, 0, 30), typeof(SleepingSpider));
			spider.GetComponent<Base>().Tag = "sleeper";
			// The spider starts asleep with its behaviour and agent turned off, and the "sleeper"
			// pad turns both back on.
			spider.GetComponent<EnemyBehavior>().enabled = spider.GetComponent<NavMeshAgent>().enabled = false;
			World.Pad(new Vector3(0, 0, 10), "sleeper");
		});
		Engine.Step();
		Assert.False(spider.GetComponent<EnemyBehavior>().enabled);
		World.Walk(new Vector3(0, 0, 10));
		Assert.True(spider.GetComponent<EnemyBehavior>().enabled && spider.GetComponent<NavMeshAgent>().enabled);
	}
}
