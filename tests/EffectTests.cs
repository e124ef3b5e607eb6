/*
 * Xunit facts for the effect, sound, animation and music scripts. Each builds its objects in a
 * World.Load callback, drives time with Engine.Run or Engine.Step, and presses buttons with
 * Engine.Hold and Engine.Release. It then checks positions, scales, audio sources, material
 * colors, animator parameters or the level's music clip.
 */
using UnityEngine;
using Xunit;

public class EffectTests
{
	[Fact]
	public void SoundSpawnerPlaysAPositionedOneShotAndRemovesIt()
	{
		World.Load(() => { });
		AudioClip boom = Engine.Clip("boom", 1);
		SoundSpawner.Spawn(boom, new Vector3(1, 2, 3), 5, 50, 0.5f, 1, true);
		AudioSource sound = World.Sound(boom);
		Assert.Equal(new Vector3(1, 2, 3), sound.transform.position);
		// One tuple comparison checks the five settings the extra Spawn arguments map onto; a
		// mismatch in any of them fails the whole assertion.
		Assert.Equal((1f, 5f, 50f, 0.5f, 200), (sound.spatialBlend, sound.minDistance, sound.maxDistance, sound.volume, sound.priority));
		// The clip is 1 second long, yet it must still play at 1.9 seconds and be gone at 2.1
		// seconds, so the removal time lies inside that window.
		Engine.Run(1.9f);
		Assert.True(sound.isPlaying);
		Engine.Run(0.2f);
		Assert.Equal(0, World.Count("SOUND(Clone)") + World.Count("SOUND"));
	}

	[Fact]
	public void WalkingEnemyMakesFootsteps()
	{
		AudioClip step = Engine.Clip("step", 1);
		World.Load(() =>
		{
			// The player is placed 50 units down z, so the spider is far from it during the 1.6
			// seconds in which a footstep must sound.
			World.PlayerObject.transform.position = new Vector3(0, 0, 50);
			World.Spider(Vector3.zero, typeof(ChasePlayerWanderer), typeof(WalkingSounds)).GetComponent<WalkingSounds>().clips.Add(step);
		});
		Engine.Run(1.6f);
		Assert.NotNull(World.Sound(step));
	}

	[Fact]
	public void WalkingSoundsWithoutClipsRemovesItself()
	{
		GameObject spider = null;
		World.Load(() => spider = World.Spider(Vector3.zero, typeof(WalkingSounds)));
		Engine.Step();
		// The check uses == rather than Assert.Null, so a removed component that Unity-style
		// objects report as equal to null still passes.
		Assert.True(spider.GetComponent<WalkingSounds>() == null);
	}

	[Fact]
	public void SmallenOverTimeShrinksAfterItsDelayAndGoes()
	{
		GameObject leaf = null, twig = null;
		World.Load(() =>
		{
			leaf = World.Make("Leaf", new Vector3(0, 0, -5), typeof(SmallenOverTime));
			// Worked numbers at 1.5 seconds: the leaf has waited its 1-second delay and spent 0.5
			// of its 1-second shrink, and the twig has spent 1.5 of its 3 seconds. Both come to
			// scale 0.5 when the shrink is linear. At 2.1 seconds the leaf is past 1 + 1 and must
			// be gone.
			leaf.GetComponent<SmallenOverTime>().delayTime = leaf.GetComponent<SmallenOverTime>().smallenTime = 1;
			twig = World.Make("Twig", new Vector3(0, 0, -5), typeof(SmallenOverTime));
			twig.GetComponent<SmallenOverTime>().delayTime = 0;
			twig.GetComponent<SmallenOverTime>().smallenTime = 3;
		});
		Engine.Run(1.5f);
		Assert.Equal(0.5f, leaf.transform.localScale.x, 1);
		Assert.Equal(0.5f, twig.transform.localScale.x, 1);
		Engine.Run(0.6f);
		Assert.True(leaf == null);
	}

	[Fact]
	public void SneakySmallenWaitsWhileTheCameraLooksAtIt()
	{
		GameObject leaf = null;
		World.Load(() =>
		{
			leaf = World.Make("Leaf", new Vector3(0, 0, 5), typeof(SmallenOverTime));
			leaf.GetComponent<SmallenOverTime>().delayTime = leaf.GetComponent<SmallenOverTime>().smallenTime = 1;
			leaf.GetComponent<SmallenOverTime>().BeSneakyAboutIt = true;
		});
		// Three seconds is past the 2 seconds that delay plus shrink take, so the unchanged scale
		// shows the leaf waited while in front of the camera.
		Engine.Run(3);
		Assert.Equal(1, leaf.transform.localScale.x);
		// Turning the player to face the opposite side takes the leaf out of view.
		Player.T.LookAt(new Vector3(0, 0, -5));
		Engine.Run(1.5f);
		Assert.True(leaf == null);
	}

	[Fact]
	public void PulsatePulsesCopiesOfItsMaterialsOnThePlayer()
	{
		Material glow = Engine.NewMaterial("Glow");
		glow.SetColor("_EmissionColor", new Color(1, 0.5f, 0));
		World.Load(() => World.PlayerObject.GetComponent<Pulsate>().MaterialList = new[] { glow });
		Engine.Run(0.5f);
		Material copy = Pulsate.Instance.GetCorrespondingMaterial(glow);
		Assert.Same(Player.Get<Pulsate>(), Pulsate.Instance);
		Assert.NotSame(glow, copy);
		// The blend runs from 0 to 1 as the sine runs from −1 to 1. For example, at a sine of 0
		// the expected green is 0.5 × 0.5 = 0.25. The source material's green staying at 0.5 shows
		// only the copy is changed.
		float blend = (Mathf.Sin(Time.time * 1.5f) + 1) / 2;
		Assert.Equal(blend * 0.5f, copy.GetColor("_EmissionColor").g, 4);
		Assert.Equal(0.5f, glow.GetColor("_EmissionColor").g);
	}

	[Fact]
	public void RotatorTurnsAboutItsUpAxis()
	{
		GameObject wheel = null;
		World.Load(() => wheel = World.Make("Wheel", Vector3.zero, typeof(Rotator)));
		Engine.Run(1);
		// Under Euler's convention a turn of a degrees about y moves forward to (sin a, 0, cos a),
		// so a 25-degree angle with negative x means −25 degrees in the first second.
		Assert.Equal(25, Vector3.Angle(wheel.transform.forward, Vector3.forward), 1);
		Assert.True(wheel.transform.forward.x < 0);
	}

	[Fact]
	public void HammerSwingsOnReleaseCrushesWhileHeldAndAContactEndsTheSwing()
	{
		Animator anim = null;
		World.Load(() =>
		{
			var hammer = World.Make("Hammer", new Vector3(0, 0, 5), typeof(Animator), typeof(Hammer), typeof(Hammerer), typeof(SphereCollider));
			anim = hammer.GetComponent<Animator>();
			Engine.State(anim, "Swing", 1, "swinging");
			World.Set(hammer.GetComponent<Hammer>(), "anim", anim);
			hammer.GetComponent<Hammerer>().anim = anim;
			hammer.GetComponent<SphereCollider>().isTrigger = true;
		});
		Engine.Hold("Fire2");
		Engine.Hold("Fire3");
		Engine.Step();
		// Holding both Fire2 and Fire3 sets only Crush; releasing them sets Swing and clears
		// Crush.
		Assert.True(anim.parameters["Crush"] && !anim.parameters.ContainsKey("Swing"));
		Engine.Release("Fire2");
		Engine.Release("Fire3");
		Engine.Step();
		Assert.True(anim.parameters["Swing"] && !anim.parameters["Crush"]);
		anim.Play("Swing");
		// The hammer's default 0.5 sphere at z 5 reaches to z 4.5, so walking the player there
		// makes the contact that must end the swing.
		World.Walk(new Vector3(0, 0, 4.5f));
		Assert.Equal("Idle", anim.state);
	}

	[Fact]
	public void MusicTurnsToBattleWhileAnyTokenIsHeldAndATokenEndsOnce()
	{
		World.Load(() => { });
		var music = Level.Current.GetComponent<BackgroundMusic>();
		var source = music.GetComponent<AudioSource>();
		Engine.Step();
		Assert.True(source.clip == music.music && source.isPlaying);
		BattleReference first = null, second = null;
		// Two tokens are taken, and the first is ended twice. The battle clip stays until the
		// second ends, so a repeated End must not release another holder's token.
		music.RequestBattleToken(ref first);
		music.RequestBattleToken(ref second);
		Engine.Step();
		Assert.Same(music.enemyMusic, source.clip);
		first.End();
		first.End();
		Engine.Step();
		Assert.Same(music.enemyMusic, source.clip);
		second.End();
		Engine.Step();
		Assert.Same(music.music, source.clip);
	}
}
