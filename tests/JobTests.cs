// One test a job, through the example's scene as the host wakes it.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The game keeps its managers in statics, as the engine's scripts do.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
	[Fact]
	public void StartInitializesTheTruck()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		Drivetrain dt = v.Drivetrain;
		Assert.Equal(0.3f, dt.shiftTime);
		Assert.Equal(6, dt.gearRatios.Length);
		Assert.Equal(3, dt.torqueCurve.Length);
		Assert.Equal(150f, v.GetFuelLevel());
		Assert.Equal(200f, v.FuelTank.tankCapacity);
		Assert.Same(s.Properties.Paints[0].Mat, v.PaintTargets[0].sharedMaterials[0]);
		Assert.Same(s.Properties.Paints[0].CompMat, v.PaintTargets[1].sharedMaterials[0]);
		Assert.Equal(0.5f, s.Properties.Paints[0].Mat.GetFloat(Shader.PropertyToID("_DirtAmount")));
		Assert.Same(s.Properties.Wheels[0].FrontMesh, v.GetComponent<Axles>().frontAxle.wheels[0].model.GetComponent<MeshFilter>().mesh);
		Assert.Equal("Smoke1", v.Exhausts[0].gameObject.name);
		Assert.False(v.AccessoryRoot.transform.GetChild(0).gameObject.activeSelf);
		Assert.True(s.Camera.GetComponent<CameraSmoothFollow>().enabled);
		Assert.Same(v.transform, s.Camera.GetComponent<CameraSmoothFollow>().Target);
		Assert.Equal(1, s.Input.Gearbox);
		Assert.False(dt.autoReverse);
		Assert.False(dt.shifter);
		Assert.Equal("1", s.Input.GearLabel.text);
		Assert.True(s.Hud.Fuel.transform.parent.gameObject.activeSelf);
	}
}
