// The rules and branches the jobs rest on, related cases grouped.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests
{
	[Fact]
	public void GearRequestsAreRefusedAcrossDirectionsAboveSpeedOneAndConsumedOnce()
	{
		Scene s = Scene.Build();
		Drivetrain dt = s.Truck.Drivetrain;
		// Speed 1 still allows a change of direction, so reverse is taken.
		s.Input.OnGear(dt.firstReverse);
		s.Frame(0.1f, 1f, 800f);
		Assert.Equal(dt.firstReverse, dt.gear);
		// At speed 2 forward is refused: grindGears is set and reverse is kept.
		s.Input.OnGear(dt.first);
		s.Frame(0.1f, 2f, 800f);
		Assert.True(dt.grindGears);
		Assert.Equal(dt.firstReverse, dt.gear);
		// grindGears is cleared by hand so the last check sees only what later requests set.
		dt.grindGears = false;
		s.Input.OnDirection(1);
		s.Frame(0.1f, 0f, 800f);
		Assert.Equal(dt.first, dt.gear);
		// With the gear forced to neutral, the next frame leaves it there, so the earlier
		// direction request is not applied again.
		dt.gear = dt.neutral;
		s.Frame(0.1f, 0f, 800f);
		Assert.Equal(dt.neutral, dt.gear);
		s.Input.OnDirection(-1);
		s.Frame(0.1f, 0f, 800f);
		Assert.Equal(dt.firstReverse, dt.gear);
		Assert.False(dt.grindGears);
	}

	[Fact]
	public void GearboxModeTwoIsKeptForVehiclesOtherThanTwenty()
	{
		Scene s = Scene.Build();
		// Re-initializing in mode 2 with ID 7 keeps the manual shifter: Gearbox 2, shifter on,
		// automatic off.
		s.Properties.ID = 7;
		s.Truck.Initialize(s.Properties, s.Input, 0, 2);
		Assert.Equal(2, s.Input.Gearbox);
		Assert.True(s.Truck.Drivetrain.shifter);
		Assert.False(s.Truck.Drivetrain.automatic);
	}

	[Fact]
	public void CruiseEngagesAboveFiveAndCancelsBelowThreeOrBelowFiveWhileBraking()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		List<object> states = new List<object>();
		// At exactly 5 the call does nothing, not even a callback, whereas 6 engages the cruise.
		s.Frame(0.1f, 5f, 1000f);
		v.SetCruiseControl(states.Add);
		Assert.Empty(states);
		s.Frame(0.1f, 6f, 1000f);
		v.SetCruiseControl(states.Add);
		// Driver throttle of 0.3 at 2.9, below three, cancels the cruise and passes the driver's
		// throttle through.
		s.Input.Throttle = 0.3f;
		s.Frame(0.1f, 2.9f, 1000f);
		Assert.Equal(new List<object> { true, false }, states);
		Assert.Equal(0.3f, v.throttle);
		s.Frame(0.1f, 6f, 1000f);
		v.SetCruiseControl(states.Add);
		// The brake stays at 1 from here. The 0.2 s frame at 6 records no change, and only the
		// next frame, still at 6, records the cancel.
		s.Input.Brake = 1f;
		s.Frame(0.2f, 6f, 1000f);
		Assert.Equal(3, states.Count);
		s.Frame(0.1f, 6f, 1000f);
		Assert.Equal(new List<object> { true, false, true, false }, states);
	}

	[Fact]
	public void LostTruckSavesNothingAndALostSaveKeepsThePoseAndDropsTheTrailer()
	{
		VehicleInputManager v = Scene.Build().Truck;
		// A truck at y -100.5 saves nothing, returning an empty dictionary.
		v.transform.position = new Vector3(0f, -100.5f, 0f);
		Assert.Empty(v.SerializeState());
		v.transform.position = new Vector3(1f, 2f, 3f);
		// A saved y of -150 is rejected, so the current pose (1, 2, 3) and zero rotation stay, and
		// the trailer key is removed from the caller's dictionary.
		Dictionary<string, object> d = new Dictionary<string, object> { { "pos", new object[] { 0.0, -150.0, 0.0 } }, { "rot", new object[] { 0.0, 90.0, 0.0 } }, { "trailer", "x" } };
		v.DeserializeState(d);
		Assert.False(d.ContainsKey("trailer"));
		JobTests.Near(new Vector3(1f, 2f, 3f), v.transform.position);
		JobTests.Near(Vector3.zero, v.transform.eulerAngles);
	}

	[Fact]
	public void CameraKindsByTagAndTheCameraListOfEachMode()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		// Tagging camera 2 FirstPersonObjects shows interior objects there, without making it
		// first-person or enabling free view.
		v.DrivingCameras[2].gameObject.tag = "FirstPersonObjects";
		v.ChangeCamera();
		v.ChangeCamera();
		Assert.True(v.InteriorObjects[0].activeSelf);
		Assert.False(v.IsFirstPersonCamera() || s.Camera.GetComponent<CameraFreeView>().enabled);
		// Three more calls go 3, 0, 1, back to the first-person view.
		v.ChangeCamera();
		v.ChangeCamera();
		v.ChangeCamera();
		Assert.True(v.IsFirstPersonCamera());
		// An attached container switches to its two compactor cameras, which are not first-person.
		v.AttachContainer(s.Trash);
		Assert.False(v.IsFirstPersonCamera());
		Assert.Equal(2, v.GetMaxCameras());
		Assert.Equal(1, v.ChangeCamera());
		Assert.Equal(0, v.ChangeCamera());
		// With one unload camera the cycle stays at 0. Hatch closed returns to the two compactor
		// cameras, and OnPressDone to the four driving ones at view 1, the one active before
		// attaching.
		v.UnloadCameras = new Transform[] { v.UnloadCameras[0] };
		v.StartUnload();
		Assert.Equal(1, v.GetMaxCameras());
		Assert.Equal(0, v.ChangeCamera());
		s.Event("OnHatchClosed");
		Assert.Equal(2, v.GetMaxCameras());
		s.Event("OnPressDone");
		Assert.Equal(4, v.GetMaxCameras());
		Assert.Equal(1, v.GetActiveCamera());
	}

	[Fact]
	public void LoadAndUnloadIgnoreRepeatsAndThePressWaitsForTheEmptyContainer()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		v.AttachContainer(s.Trash);
		v.StartLoad();
		// The second StartLoad, made while the flipper is Open, adds no trigger.
		v.Flipper.state = "Open";
		v.StartLoad();
		Assert.Single(v.Flipper.triggers);
		// A down event before OnFlipperOpen starts nothing, while one after it starts the press.
		s.Event("OnFlipperDown");
		Assert.Empty(v.Press.triggers);
		s.Event("OnFlipperOpen");
		s.Event("OnFlipperDown");
		Assert.Single(v.Press.triggers);

		Scene u = Scene.Build();
		Vector3 driving = u.Camera.transform.position;
		// A repeated StartUnload is ignored, and the camera still returns to the driving position
		// after the two events.
		u.Truck.StartUnload();
		u.Truck.StartUnload();
		u.Event("OnHatchClosed");
		u.Event("OnUnloadEndTransition");
		Assert.Equal(driving, u.Camera.transform.position);
	}
}
