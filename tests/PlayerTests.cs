/*
 * Tests the player's health, damage feedback, death and respawn, checkpoint progress, crossbow and
 * HUD. Each test starts with World.Load, moves time forward with Engine.Step or Engine.Run, and
 * then reads components on the player, the main camera and the tagged canvas. Controller is a
 * property, not a stored field, so each read asks Player.Get again and never holds an earlier
 * result after a scene reload.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class PlayerTests
{
	static PlayerController Controller => Player.Get<PlayerController>();

	[Fact]
	public void DamageFlashesTheHudPlaysTheHurtClipAndGradesColourAndTheBarMoves()
	{
		World.Load(() => { });
		var canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<GUICanvas>();
		// At full health the bar's texture offset reads 0 after one step.
		Engine.Step();
		Assert.Equal(0, canvas.HealthBar.material.mainTextureOffset.y);
		// A 0.3 hit leaves 1 - 0.3 = 0.7 health. The expected bar offset of 0.15 is half of the
		// 0.3 lost, and the expected saturation of 0.85 is 1 - 0.15.
		Controller.TakeDamage(0.3f);
		Engine.Step();
		Assert.Equal(0.7f, Controller.currentHealth, 4);
		Assert.True(canvas.HurtTop.color.a > 0.9f && canvas.HurtLeft.color.a > 0.9f);
		Assert.Same(Controller.hurtClips[0], World.Sound(Controller.hurtClips[0]).clip);
		Assert.Equal(0.85f, Camera.main.GetComponent<ColorCorrectionCurves>().saturation, 4);
		Assert.Equal(0.15f, canvas.HealthBar.material.mainTextureOffset.y, 4);
		// After 1.1 s the edge flashes have faded back to zero alpha.
		Engine.Run(1.1f);
		Assert.Equal(0, canvas.HurtRight.color.a);
		// The player stands at (20,0,20) and the hit comes from (25,0,20), which is on +x and so
		// on the right for the default facing. Only the right edge should light.
		World.Walk(new Vector3(20, 0, 20));
		Controller.TakeDamage(0.1f, new Vector3(25, 0, 20));
		Engine.Step();
		Assert.True(canvas.HurtRight.color.a > 0.9f);
		Assert.Equal(0, canvas.HurtLeft.color.a + canvas.HurtTop.color.a);
	}

	[Fact]
	public void HealthFloorsAtZeroAndHitsAreIgnoredOnceDead()
	{
		World.Load(() => { });
		// A hit of 2 is more than the full health of 1, and health floors at 0 instead of going
		// negative.
		Controller.TakeDamage(2);
		Assert.Equal(0, Controller.currentHealth);
		Assert.True(Player.Get<FirstPersonController>().m_dead);
		// The death clip lasts 1 s, so at 0.5 s it is still playing. A later hit must not replace
		// it.
		Engine.Run(0.5f);
		Controller.TakeDamage(0.1f);
		Assert.Same(Controller.deathClip, World.Sound(Controller.deathClip).clip);
	}

	[Fact]
	public void AddHealthIsCappedAtOne()
	{
		World.Load(() => { });
		Controller.TakeDamage(0.3f);
		// Healing takes 0.7 + 0.5 = 1.2, which is capped to 1.
		Controller.AddHealth(0.5f);
		Assert.Equal(1, Controller.currentHealth);
	}

	[Fact]
	public void FallingBelowTheWorldKills()
	{
		World.Load(() => { });
		// Walk moves the player and steps once, so the fall check must act within that single
		// step.
		World.Walk(new Vector3(0, -21, 0));
		Assert.Equal(0, Controller.currentHealth);
	}

	[Fact]
	public void DeathDarkensReloadsTheLevelAndReturnsToTheCheckpoint()
	{
		World.Load(() => { });
		Engine.Step();
		// Changing the bolts and keys before dying shows that respawn puts back 200 bolts and zero
		// keys. Dying at (5,0,5) shows that the player returns to the origin, not to where it
		// died.
		Controller.crossBowBolts = 150;
		Player.Get<Keys>().count = 2;
		World.Walk(new Vector3(5, 0, 5));
		Controller.TakeDamage(1);
		Assert.Same(Controller.deathClip, World.Sound(Controller.deathClip).clip);
		// One second into death the vignette is near 0.5. About 2.05 s in total is enough for the
		// reload to finish.
		Engine.Run(1);
		Assert.Equal(0.5f, Camera.main.GetComponent<VignetteAndChromaticAberration>().intensity, 1);
		Engine.Run(1.05f);
		Assert.Equal(Vector3.zero, Player.P);
		Assert.False(Player.Get<FirstPersonController>().m_dead);
		Assert.Equal(200, Controller.crossBowBolts);
		Assert.Equal(1, Controller.currentHealth);
		Assert.Equal(0, Player.Get<Keys>().count);
	}

	[Fact]
	public void TheFifthDeathRaisesTheCheckpoint()
	{
		World.Load(() => { });
		// Six deaths in a row, each given 2.05 s to reload. The first four restore 200 bolts, and
		// every death from the fifth on restores 300.
		for (int death = 1; death <= 6; death++)
		{
			Engine.Step();
			Controller.TakeDamage(1);
			Engine.Run(2.05f);
			Assert.Equal(death < 5 ? 200 : 300, Controller.crossBowBolts);
		}
		Assert.Equal(1, Player.Get<Keys>().count);
		Assert.Equal(1, Controller.currentHealth);
		// Loading another scene built by World.Scene and dying there still gives 300, so the
		// raised checkpoint lasts across the scene change.
		UnityEngine.SceneManagement.SceneManager.LoadScene(World.Scene(() => { }));
		Engine.Step();
		Controller.TakeDamage(1);
		Engine.Run(2.05f);
		Assert.Equal(300, Controller.crossBowBolts);
	}

	[Fact]
	public void CrossbowShootsABoltAlongTheCameraAndTheHudCountsIt()
	{
		World.Load(() => { });
		// Aiming at (10,0,10) from the origin, the bolt's position must lie along the (1,0,1)
		// diagonal, with its angle rounding to 0 at two decimals.
		Player.T.LookAt(new Vector3(10, 0, 10));
		Engine.Hold("Fire1");
		Engine.Run(0.3f);
		GameObject bolt = Engine.objects.Find(o => o.name == "Bolt(Clone)");
		Assert.Equal(0, Vector3.Angle(bolt.transform.position, new Vector3(1, 0, 1)), 2);
		// Text [0] is the Bolts label because World.Hud adds it before Keys. 199 is 200 minus the
		// one shot.
		Assert.Equal("199", GameObject.FindGameObjectWithTag("Canvas").GetComponentsInChildren<UnityEngine.UI.Text>()[0].text);
	}

	[Fact]
	public void CrossbowShootsOncePerCooldownWhileBoltsLast()
	{
		World.Load(() => { });
		// Holding fire for 1 s gives three shots (200 to 197). With one bolt left, a further
		// second ends at 0 and not below.
		Engine.Hold("Fire1");
		Engine.Run(1);
		Assert.Equal(197, Controller.crossBowBolts);
		Controller.crossBowBolts = 1;
		Engine.Run(1);
		Assert.Equal(0, Controller.crossBowBolts);
	}

	[Theory]
	[InlineData(true, "HUD")]
	[InlineData(false, "HUD(Clone)")]
	public void PlayerFindsTheLevelsHudOrMakesOneAndItsTextsShowBoltsAndKeys(bool hud, string name)
	{
		// With hud true the scene already has an object named HUD. Without it, the player creates
		// one from CanvasPrefab, which is named HUD(Clone).
		World.Load(() => { }, hud);
		Engine.Run(0.05f);
		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		Assert.Equal(name, canvas.name);
		Player.Get<Keys>().count = 3;
		var texts = canvas.GetComponentsInChildren<UnityEngine.UI.Text>();
		Assert.Equal("200", texts[0].text);
		Assert.Equal("3", texts[1].text);
	}
}
