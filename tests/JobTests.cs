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

	[Fact]
	public void TripMeterAndDirt()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		v.TravelDistance = 6000;
		Assert.Equal(6000, v.TravelDistance);
		v.TravelDistance = 0;
		s.Frame(1f, 10.8f, 1500f);
		Assert.Equal(600, v.TravelDistance);
		v.Dirt = 0.8f;
		Assert.Equal(0.8f, v.PaintTargets[1].sharedMaterials[0].GetFloat(Shader.PropertyToID("_DirtAmount")));
		v.transform.position = new Vector3(0f, 0f, 500f);
		v.ResetDistancePosition();
		s.Frame(1f, 100f, 1500f);
		Assert.Equal(600 + 5556, v.TravelDistance);
		Assert.Equal(0.79f, v.Dirt, 4);
	}

	[Fact]
	public void ExhaustSmokesByRpmAndThrottleAndNotWithoutFuel()
	{
		foreach ( bool withTank in new bool[] { true, false } )
		{
			Scene s = Scene.Build(withTank);
			VehicleInputManager v = s.Truck;
			s.Input.Throttle = 1f;
			s.Frame(0.1f, 10f, 1000f);
			Assert.Equal(12f, v.Exhausts[0].emissionRate, 3);
			Assert.Equal(0.5f, v.Exhausts[0].startSpeed, 3);
			Assert.Equal(Color.black, v.Exhausts[0].startColor);
			s.Input.Throttle = 0f;
			v.AddFuel(-v.GetFuelLevel());
			s.Frame(0.1f, 10f, 1000f);
			Assert.Equal(withTank ? 0f : 12f, v.Exhausts[0].emissionRate, 3);
		}
	}

	[Fact]
	public void SaveAndRestore()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		v.transform.position = new Vector3(1.234f, 2.5f, 12.34f);
		v.transform.eulerAngles = new Vector3(10f, 20.5f, 30.25f);
		IDictionary d = v.SerializeState();
		Assert.Equal(new float[] { 1.23f, 2.5f, 12.34f }, (float[]) d["pos"]);
		Assert.Equal(new float[] { 10f, 20.5f, 30.25f }, (float[]) d["rot"]);
		v.DeserializeState(new Dictionary<string, object> { { "pos", new object[] { 4.5, 6L, "7.25" } }, { "rot", new List<object> { 0L, "90", 0.0 } } });
		Near(new Vector3(4.5f, 6f, 7.25f), v.transform.position);
		Near(new Vector3(0f, 90f, 0f), v.transform.eulerAngles);
	}

	[Fact]
	public void LoadAContainer()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		Vector3 driving = s.Camera.transform.position;
		v.AttachContainer(s.Trash);
		Assert.Same(v.AttachPoint, s.Trash.Container.parent);
		Near(v.CompactorCameras[0].position, s.Camera.transform.position);
		Assert.Equal("1/2", s.Hud.Camera.text);
		Assert.Equal(1, v.ChangeCamera());
		Near(v.CompactorCameras[1].position, s.Camera.transform.position);
		v.StartLoad();
		Assert.Equal(new List<string> { "Open" }, v.Flipper.triggers);
		Assert.True(v.GetComponent<BeaconLight>().Lights[0].activeSelf);
		v.Flipper.state = "Open";
		s.Event("OnFlipperOpen");
		Assert.True(v.FlipperAudio.isPlaying);
		s.Event("OnFlipperDown");
		Assert.Equal(new List<string> { "Open" }, v.Press.triggers);
		Assert.True(v.HydraulicsAudio.isPlaying);
		s.Event("OnPressGrabbed");
		Assert.Same(v.Press.transform, s.Trash.TrashBags[1].transform.parent);
		Assert.True(s.Trash.TrashBags[1].isKinematic);
		s.Event("OnPressDone");
		Assert.Equal(1, s.Game.TrashCount);
		Assert.Null(s.Trash.Container.parent);
		Assert.False(v.GetComponent<BeaconLight>().Lights[0].activeSelf);
		s.Event("OnCompactorEndTransition");
		Assert.Equal(driving, s.Camera.transform.position);
		Assert.True(v.CameraScript.enabled);
		Assert.Equal("1/4", s.Hud.Camera.text);
	}

	[Fact]
	public void Unload()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		Vector3 driving = s.Camera.transform.position;
		Vector3 bag = v.TrashParent.GetChild(1).localPosition;
		s.Game.TrashCount = 3;
		v.StartUnload();
		Assert.True(v.GetComponent<Rigidbody>().isKinematic);
		Near(v.UnloadCameras[0].position, s.Camera.transform.position);
		Assert.True(v.Hatch.GetBool("Open"));
		Assert.Equal(1, v.ChangeCamera());
		Near(v.UnloadCameras[1].position, s.Camera.transform.position);
		s.Event("OnHatchOpen");
		Assert.Equal(0, v.TrashParent.childCount);
		Assert.Equal(new List<string> { "Open" }, v.Container.triggers);
		s.Event("OnContainerClosed");
		Assert.False(v.Hatch.GetBool("Open"));
		s.Event("OnHatchClosed");
		Assert.Equal(2, v.TrashParent.childCount);
		Assert.Equal(bag, v.TrashParent.GetChild(1).localPosition);
		Assert.False(v.TrashParent.GetChild(1).gameObject.activeSelf);
		Assert.Equal(0, s.Game.TrashCount);
		s.Event("OnUnloadEndTransition");
		Assert.Equal(driving, s.Camera.transform.position);
	}

	private static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
	}
}
