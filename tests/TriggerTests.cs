using UnityEngine;
using Xunit;

public class TriggerTests
{
	[Fact]
	public void CameraInRangeTurnsTheTargetOnAndLeavingTurnsItOff()
	{
		TriggerTest lamp = null;
		Material shared = Engine.NewMaterial("Lamp");
		World.Load(() =>
		{
			var pad = new GameObject("Pad", typeof(Base)).GetComponent<Base>();
			pad.transform.position = new Vector3(10, 0, 0);
			pad.ProximityRange = 2;
			pad.TriggerTargets = new[] { "lamp" };
			lamp = new GameObject("Lamp", typeof(MeshRenderer), typeof(TriggerTest)).GetComponent<TriggerTest>();
			lamp.Tag = "lamp";
			lamp.GetComponent<MeshRenderer>().sharedMaterial = shared;
		});
		Player.T.position = new Vector3(9, 0, 0);
		Engine.Step();
		Material own = lamp.GetComponent<MeshRenderer>().sharedMaterial;
		Assert.Equal(Color.red, own.color);
		Assert.Equal(default(Color), shared.color);
		Player.T.position = Vector3.zero;
		Engine.Step();
		Assert.Equal(Color.white, own.color);
	}
}
