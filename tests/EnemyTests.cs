/*
 * Xunit facts for enemy behaviour: seeing and chasing, giving up, fleeing, golem pounds, lunges,
 * bombs, bolt knockback and death, and jumps across off-mesh links. Each builds spiders with
 * World.Spider inside World.Load, moves the player with World.Walk and advances frames.
 * World.RunUntil waits for a state change where the timing is not fixed. Assertions read the
 * EnemyBehavior state, the NavMeshAgent's speed and destination, animator states and the level's
 * music clip.
 */
using UnityEngine;
using Xunit;

public class EnemyTests
{
	/// <summary>
	/// The level's AudioSource, whose clip shows whether the music is in battle mode.
	/// </summary>
	static AudioSource Music => Level.Current.GetComponent<AudioSource>();

	[Fact]
	public void EnemySeesThePlayerChasesWithBattleMusicThenPatrolsAgain()
	{
		GameObject spider = null;
		World.Load(() =>
		{
			var region = World.Make("Region", new Vector3(-10, 0, 0), typeof(PatrollableRegion));
			World.Child(region, "Waypoint", typeof(Waypoint));
			spider = World.Spider(new Vector3(0, 0, 4), typeof(PatrolWanderer), typeof(ChaseReactor));
			World.Set(spider.GetComponent<PatrolWanderer>(), "patrollableRegion", region.GetComponent<PatrollableRegion>());
		});
		var behavior = spider.GetComponent<EnemyBehavior>();
		var agent = spider.GetComponent<NavMeshAgent>();
		Engine.Run(0.5f);
		Assert.Equal(EnemyBehavior.State.Wandering, behavior.state);
		// The only waypoint is expected at the region's point (−10, 0, 0), which is where a
		// patrolling spider heads first.
		Assert.Equal(new Vector3(-10, 0, 0), agent.destination);
		// The player is put 3 units straight ahead of the spider, in plain view.
		World.Walk(spider.transform.position + spider.transform.forward * 3);
		Engine.Step();
		Assert.Equal(EnemyBehavior.State.Reacting, behavior.state);
		// While reacting, the agent runs at 7, double the 3.5 it returns to once it wanders again.
		Assert.Equal(7, agent.speed);
		Assert.Same(Level.Current.GetComponent<BackgroundMusic>().enemyMusic, Music.clip);
		// Moving the player 100 units off makes the spider lose it, and RunUntil waits for the
		// return to Wandering.
		World.Walk(new Vector3(100, 0, 0));
		World.RunUntil(() => behavior.state == EnemyBehavior.State.Wandering);
		Engine.Step();
		Assert.Equal(3.5f, agent.speed);
		Assert.Same(Level.Current.GetComponent<BackgroundMusic>().music, Music.clip);
		Assert.Equal(new Vector3(-10, 0, 0), agent.destination);
	}

	[Fact]
	public void EnemyDoesNotSeeThePlayerBehindItOrBehindCover()
	{
		GameObject spider = null, cover = null;
		World.Load(() =>
		{
			spider = World.Spider(new Vector3(0, 0, 3), typeof(ChaseReactor));
			// The cover's 0.5 sphere at z 5 sits on the line from the spider at z 3 to the player
			// at z 7, so the spider must not see the player. After the cover is destroyed, two
			// frames are enough to start reacting.
			cover = World.Make("Cover", new Vector3(0, 0, 5), typeof(SphereCollider));
		});
		Engine.Run(0.5f);
		World.Walk(new Vector3(0, 0, 7));
		Assert.Equal(EnemyBehavior.State.Wandering, spider.GetComponent<EnemyBehavior>().state);
		Object.Destroy(cover);
		Engine.Step();
		Engine.Step();
		Assert.Equal(EnemyBehavior.State.Reacting, spider.GetComponent<EnemyBehavior>().state);
	}

	[Fact]
	public void ChaseGivesUpOnAPlayerItCannotReach()
	{
		GameObject spider = null;
		World.Load(() =>
		{
			// The two walkable areas leave a gap from x 5 to x 8, so the player at x 12 is on
			// ground the spider cannot reach.
			Engine.NavArea(new Vector3(-5, 0, -5), new Vector3(5, 0, 5));
			Engine.NavArea(new Vector3(8, 0, -5), new Vector3(20, 0, 5));
			spider = World.Spider(new Vector3(0, 0, 3), typeof(ChaseReactor));
			spider.transform.rotation = Quaternion.Euler(0, 180, 0);
		});
		Engine.Step();
		World.Walk(new Vector3(12, 0, 3));
		// Still reacting at 1.5 seconds but wandering by 2.5 seconds brackets the time after which
		// the chase is given up.
		Engine.Run(1.5f);
		Assert.Equal(EnemyBehavior.State.Reacting, spider.GetComponent<EnemyBehavior>().state);
		Engine.Run(1);
		Assert.Equal(EnemyBehavior.State.Wandering, spider.GetComponent<EnemyBehavior>().state);
	}

	[Fact]
	public void FleeRunsToTheFurthestWaypointAtTripleSpeedUntilFarEnough()
	{
		GameObject spider = null;
		World.Load(() =>
		{
			var region = World.Make("Region", Vector3.zero, typeof(PatrollableRegion));
			// Near is 4 units from the spider at x 1 and Far is 31, so fleeing to the furthest
			// waypoint means running to x −30.
			World.Child(region, "Near").transform.position = new Vector3(5, 0, 0);
			World.Child(region, "Far").transform.position = new Vector3(-30, 0, 0);
			spider = World.Spider(new Vector3(1, 0, 0), typeof(FleeReactor));
			World.Set(spider.GetComponent<FleeReactor>(), "region", region.GetComponent<PatrollableRegion>());
		});
		Engine.Run(0.2f);
		// 21 is three times the chase speed of 7 seen in the first test, and six times the 3.5 the
		// spider returns to once it is far enough away.
		Assert.Equal(21, spider.GetComponent<NavMeshAgent>().speed);
		World.RunUntil(() => spider.GetComponent<EnemyBehavior>().state == EnemyBehavior.State.Wandering);
		Assert.Equal(-30, spider.transform.position.x, 0);
		Assert.Equal(3.5f, spider.GetComponent<NavMeshAgent>().speed);
	}

	[Fact]
	public void GolemStandsFacesAndPoundsInRangeWithACooldownAndLetsThePlayerEscape()
	{
		GameObject golem = null;
		AudioClip pound = Engine.Clip("pound", 0.5f);
		World.Load(() =>
		{
			golem = World.Spider(new Vector3(0, 0, 4), typeof(Animator), typeof(GolemReactor), typeof(GolemAttack));
			golem.transform.LookAt(Vector3.zero);
			var anim = golem.GetComponent<Animator>();
			Engine.State(anim, "Pound", 2);
			World.Set(golem.GetComponent<GolemReactor>(), "anim", anim);
			World.Set(golem.GetComponent<GolemAttack>(), "anim", anim);
			World.Set(golem.GetComponent<GolemAttack>(), "crackPrefab", Engine.Prefab("Crack"));
			World.Set(golem.GetComponent<GolemAttack>(), "groundPound", pound);
		});
		var agent = golem.GetComponent<NavMeshAgent>();
		var anim = golem.GetComponent<Animator>();
		Engine.Step();
		Assert.Equal("Idle", anim.state);
		// A golem stands idle with its agent disabled until the player comes into range.
		Assert.False(agent.enabled);
		World.Walk(new Vector3(1, 0, 2));
		// With the player at (1, 0, 2) and the golem at (0, 0, 4), the facing direction must be
		// (1, 0, −2). The crack must appear 3 units along that forward direction.
		Assert.Equal("Pound", anim.state);
		Assert.Equal(0, Vector3.Angle(golem.transform.forward, new Vector3(1, 0, -2)), 2);
		Assert.Equal(new Vector3(0, 0, 4) + golem.transform.forward * 3, Engine.objects.Find(o => o.name == "Crack(Clone)").transform.position);
		// The pound clip is 0.5 seconds long; it is expected to play at 1.05 seconds and to be
		// over by 2.05. By then the 2-second Pound state has ended, the golem is idle and its
		// agent is enabled again.
		Engine.Run(1.05f);
		Assert.NotNull(World.Sound(pound));
		Engine.Run(1);
		Assert.Null(World.Sound(pound));
		Assert.Equal("Idle", anim.state);
		Assert.True(agent.enabled);
		Assert.Equal(1, World.Count("Crack(Clone)"));
		// A second crack only a second later shows the cooldown has run out and the golem pounds
		// again.
		Engine.Run(1);
		Assert.Equal(2, World.Count("Crack(Clone)"));
		// At z −5 the player is 9 units from the golem, far enough that it returns to wandering
		// and walks.
		World.Walk(new Vector3(0, 0, -5));
		Engine.Step();
		Assert.Equal(EnemyBehavior.State.Wandering, golem.GetComponent<EnemyBehavior>().state);
		Assert.Equal("Walk", anim.state);
	}

	[Fact]
	public void LungeHopsAtThePlayerHurtsOnContactAndBacksOff()
	{
		GameObject spider = null;
		World.Load(() =>
		{
			spider = World.Spider(new Vector3(0, 0, 2.5f), typeof(ChaseReactor), typeof(LungeAttack));
			spider.transform.LookAt(Vector3.zero);
			// Speed 1 keeps the spider close, and a lunge distance of 3 covers its 2.5-unit start
			// from the origin it faces.
			spider.GetComponent<NavMeshAgent>().speed = 1;
			World.Set(spider.GetComponent<LungeAttack>(), "lungeDistance", 3f);
		});
		World.RunUntil(() => Player.Get<PlayerController>().currentHealth < 1);
		// One contact takes 0.2 from the full health of 1; the spider then moves away within 0.3
		// seconds.
		Assert.Equal(0.8f, Player.Get<PlayerController>().currentHealth, 4);
		float near = Vector3.Distance(spider.transform.position, Player.P);
		Engine.Run(0.3f);
		Assert.True(Vector3.Distance(spider.transform.position, Player.P) > near);
	}

	[Theory]
	[InlineData(5f, 0.64f)]
	[InlineData(1f, 1f)]
	public void BombWaitsUntilCloseLongEnoughHurtsByDistanceAndIsGone(float radius, float health)
	{
		GameObject bomb = null;
		World.Load(() =>
		{
			bomb = World.Spider(new Vector3(0, 0, 2), typeof(ChaseReactor), typeof(BombAttack));
			bomb.transform.LookAt(Vector3.zero);
			// Speed 0 keeps the bomb 2 units from the origin, so only its waiting time and radius
			// decide the outcome. It survives 0.4 seconds and is gone by 0.7.
			bomb.GetComponent<NavMeshAgent>().speed = 0;
			bomb.GetComponent<BombAttack>().bombDamageRadius = radius;
		});
		Engine.Run(0.4f);
		Assert.True(bomb != null);
		Engine.Run(0.3f);
		Assert.True(bomb == null);
		// With radius 5 the blast takes 0.36; with radius 1 the 2-unit distance lies outside it
		// and health stays 1.
		Assert.Equal(health, Player.Get<PlayerController>().currentHealth, 4);
	}

	[Fact]
	public void BoltsKnockTheEnemyBackAndTheLastOneDefeatsIt()
	{
		GameObject spider = null, top = null;
		AudioClip death = Engine.Clip("death", 1);
		World.Load(() =>
		{
			spider = World.Spider(new Vector3(0, 0, 4), typeof(ChaseReactor), typeof(Enemy), typeof(Animator), typeof(SpiderDeath));
			spider.transform.LookAt(Vector3.zero);
			spider.GetComponent<NavMeshAgent>().speed = 0;
			spider.GetComponent<Enemy>().health = 2;
			top = World.Child(spider, "Top");
			World.Set(spider.GetComponent<SpiderDeath>(), "animator", spider.GetComponent<Animator>());
			World.Set(spider.GetComponent<SpiderDeath>(), "droppableTop", top);
			World.Set(spider.GetComponent<SpiderDeath>(), "deathSound", death);
		});
		Engine.Run(0.1f);
		Assert.Same(Level.Current.GetComponent<BackgroundMusic>().enemyMusic, Music.clip);
		Engine.Hold("Fire1");
		World.RunUntil(() => spider.GetComponent<Enemy>().health == 1);
		Engine.Release("Fire1");
		// The first hit takes the spider from z 4 to z 5, one unit straight back from the player.
		Assert.Equal(5, spider.transform.position.z, 3);
		Engine.Hold("Fire1");
		World.RunUntil(() => spider.GetComponent<Enemy>().health == 0);
		Engine.Step();
		Assert.False(spider.GetComponent<EnemyBehavior>().enabled || spider.GetComponent<NavMeshAgent>().enabled);
		Assert.Equal("fail", spider.GetComponent<Animator>().state);
		Assert.NotNull(World.Sound(death));
		Assert.Same(Level.Current.GetComponent<BackgroundMusic>().music, Music.clip);
		// Fire1 is still held here, so the health staying at 0 and a single DeadAndBuried show
		// that further bolts change nothing on a defeated spider.
		Engine.Run(1);
		Assert.NotNull(top.GetComponent<Rigidbody>());
		Assert.Equal(0, spider.GetComponent<Enemy>().health);
		Assert.Single(top.GetComponents<DeadAndBuried>());
		Engine.Release("Fire1");
		Engine.Run(3.1f);
		// After another 3.1 seconds the dropped top has lost its Rigidbody and sunk below the
		// ground.
		Assert.True(top.GetComponent<Rigidbody>() == null && top.transform.position.y < 0);
	}

	[Fact]
	public void BoltPushesAnEnemyWithoutAnAgentByItsBody()
	{
		GameObject crate = null;
		World.Load(() => crate = World.Make("Crate", new Vector3(0, 0, 4), typeof(Enemy), typeof(SphereCollider), typeof(Rigidbody)));
		Engine.Hold("Fire1");
		// With no agent, the knockback must show up as a positive z velocity on the crate's
		// Rigidbody.
		World.RunUntil(() => crate.GetComponent<Rigidbody>().velocity.z > 0);
	}

	[Fact]
	public void AgentJumpsAcrossAnOffMeshLinkAlongAnArcAndGoesOn()
	{
		GameObject spider = null;
		World.Load(() =>
		{
			Engine.NavArea(new Vector3(-5, 0, -5), new Vector3(5, 0, 5));
			Engine.NavArea(new Vector3(10, 0, -5), new Vector3(20, 0, 5));
			// The link bridges the gap between x 5 and x 10. The player at x 18 makes the chasing
			// spider cross it.
			Engine.OffMeshLink(new Vector3(5, 0, 0), new Vector3(10, 0, 0));
			World.PlayerObject.transform.position = new Vector3(18, 0, 0);
			spider = World.Spider(new Vector3(-3, 0, 0), typeof(ChasePlayerWanderer), typeof(NavMeshJumper));
		});
		World.RunUntil(() => spider.GetComponent<NavMeshAgent>().isOnOffMeshLink);
		Engine.Run(0.5f);
		// Half a second into the jump the spider is expected between x 7 and 8 and more than 2.5
		// units up, so it follows an arc. Once past x 12 it is back at height 0.
		Assert.InRange(spider.transform.position.x, 7, 8);
		Assert.True(spider.transform.position.y > 2.5f);
		World.RunUntil(() => spider.transform.position.x > 12);
		Assert.Equal(0, spider.transform.position.y);
	}
}
