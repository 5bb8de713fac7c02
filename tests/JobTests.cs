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
		// No frame is run, so every value below comes from building the scene alone.
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		Drivetrain dt = v.Drivetrain;
		Assert.Equal(0.3f, dt.shiftTime);
		Assert.Equal(6, dt.gearRatios.Length);
		Assert.Equal(3, dt.torqueCurve.Length);
		// The tank starts at 150 of a 200 capacity, and the HUD fuel test reads fill as level over
		// that 200.
		Assert.Equal(150f, v.GetFuelLevel());
		Assert.Equal(200f, v.FuelTank.tankCapacity);
		// Paint 0 goes to both targets: its main material to the first, its companion material to
		// the second, with dirt at 0.5 before any Dirt is set.
		Assert.Same(s.Properties.Paints[0].Mat, v.PaintTargets[0].sharedMaterials[0]);
		Assert.Same(s.Properties.Paints[0].CompMat, v.PaintTargets[1].sharedMaterials[0]);
		Assert.Equal(0.5f, s.Properties.Paints[0].Mat.GetFloat(Shader.PropertyToID("_DirtAmount")));
		Assert.Same(s.Properties.Wheels[0].FrontMesh, v.GetComponent<Axles>().frontAxle.wheels[0].model.GetComponent<MeshFilter>().mesh);
		// The exhaust chosen follows the engine: this default build gets Smoke1, while Customize,
		// with ActiveEngine 1, expects Smoke0.
		Assert.Equal("Smoke1", v.Exhausts[0].gameObject.name);
		Assert.False(v.AccessoryRoot.transform.GetChild(0).gameObject.activeSelf);
		Assert.True(s.Camera.GetComponent<CameraSmoothFollow>().enabled);
		Assert.Same(v.transform, s.Camera.GetComponent<CameraSmoothFollow>().Target);
		// Gearbox mode 1 leaves autoReverse and shifter off, and RuleTests shows mode 2 turning
		// shifter on.
		Assert.Equal(1, s.Input.Gearbox);
		Assert.False(dt.autoReverse);
		Assert.False(dt.shifter);
		Assert.Equal("1", s.Input.GearLabel.text);
		Assert.True(s.Hud.Fuel.transform.parent.gameObject.activeSelf);
	}

	[Fact]
	public void DriveAndShift()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		Drivetrain dt = v.Drivetrain;
		CameraSmoothFollow follow = s.Camera.GetComponent<CameraSmoothFollow>();
		s.Input.Throttle = 0.7f;
		// With this Drivetrain's numbering (firstReverse 0, neutral 1, first 2), dt.first + 1 is
		// gear 3, which is labelled "2".
		s.Input.OnGear(dt.first + 1);
		s.Frame(0.1f, 5f, 1500f);
		// The first frame already applies the throttle and the gear, but the label still shows the
		// old "1" and only catches up on the next frame.
		Assert.Equal(0.7f, v.throttle);
		Assert.Equal(dt.first + 1, dt.gear);
		Assert.Equal("1", s.Input.GearLabel.text);
		s.Frame(0.1f, 5f, 1500f);
		Assert.Equal("2", s.Input.GearLabel.text);
		// Asking for reverse at speed 5 is refused, so grindGears is set and gear 3 stays.
		s.Input.OnDirection(-1);
		s.Frame(0.1f, 5f, 1500f);
		Assert.True(dt.grindGears);
		Assert.Equal(dt.first + 1, dt.gear);
		s.Input.OnDirection(-1);
		// At speed 0 the same request goes through. Two frames are run because the label lags one
		// frame. Reversing also sets the follow camera's LockWhenOrbited, and going forward clears
		// it again.
		s.Frame(0.1f, 0f, 800f);
		s.Frame(0.1f, 0f, 800f);
		Assert.Equal("R", s.Input.GearLabel.text);
		Assert.True(follow.LockWhenOrbited);
		s.Input.OnDirection(1);
		s.Frame(0.1f, 0f, 800f);
		s.Frame(0.1f, 0f, 800f);
		Assert.Equal("1", s.Input.GearLabel.text);
		Assert.False(follow.LockWhenOrbited);
	}

	[Fact]
	public void CruiseControl()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		List<object> states = new List<object>();
		// One frame at 20 comes before engaging, well above the five that RuleTests shows
		// engagement needs.
		s.Frame(0.1f, 20f, 2000f);
		// states.Add receives each on/off change, and the list ends as true then false.
		v.SetCruiseControl(states.Add);
		s.Frame(0.1f, 18f, 2000f);
		Assert.Equal(0.55f, v.throttle, 3);
		// A full second of driver throttle does not cancel the cruise: once the throttle is
		// released, the cruise throttle is back at 0.55.
		s.Input.Throttle = 1f;
		s.Frame(1f, 20f, 2000f);
		s.Input.Throttle = 0f;
		s.Frame(0.1f, 19f, 2000f);
		Assert.Equal(0.55f, v.throttle, 3);
		// Braking for a full second at 19 leaves the cruise on, so after release at 15 it still
		// gives 0.55.
		s.Input.Brake = 1f;
		s.Frame(1f, 19f, 2000f);
		s.Input.Brake = 0f;
		s.Frame(0.1f, 15f, 2000f);
		Assert.Equal(0.55f, v.throttle, 3);
		// A second call toggles the cruise off, and throttle falls to 0 since the driver gives
		// none.
		v.SetCruiseControl(states.Add);
		s.Frame(0.1f, 15f, 2000f);
		Assert.Equal(0f, v.throttle);
		Assert.Equal(new List<object> { true, false }, states);
	}

	[Fact]
	public void TripMeterAndDirt()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		// The setter round-trips, and the value is then zeroed so the next frame's distance is
		// counted from nothing.
		v.TravelDistance = 6000;
		Assert.Equal(6000, v.TravelDistance);
		v.TravelDistance = 0;
		// The two expected distances keep one ratio: 10.8 here gives 600, and 100 in the later
		// frame adds 5556, both about 55.56 per unit passed, rounded to whole numbers.
		s.Frame(1f, 10.8f, 1500f);
		Assert.Equal(600, v.TravelDistance);
		v.Dirt = 0.8f;
		// Setting Dirt writes _DirtAmount into the companion material on the second paint target.
		Assert.Equal(0.8f, v.PaintTargets[1].sharedMaterials[0].GetFloat(Shader.PropertyToID("_DirtAmount")));
		// The truck jumps 500 along z before ResetDistancePosition, and the expected total adds
		// nothing for that jump, so only the later frame counts.
		v.transform.position = new Vector3(0f, 0f, 500f);
		v.ResetDistancePosition();
		s.Frame(1f, 100f, 1500f);
		Assert.Equal(600 + 5556, v.TravelDistance);
		// Dirt falls from 0.8 to 0.79 over this one-second frame.
		Assert.Equal(0.79f, v.Dirt, 4);
	}

	[Fact]
	public void ExhaustSmokesByRpmAndThrottleAndNotWithoutFuel()
	{
		// The test runs once with a fuel tank and once without, each on a fresh scene.
		foreach ( bool withTank in new bool[] { true, false } )
		{
			Scene s = Scene.Build(withTank);
			VehicleInputManager v = s.Truck;
			s.Input.Throttle = 1f;
			s.Frame(0.1f, 10f, 1000f);
			// Full throttle at 1000 rpm gives a rate of 12 at start speed 0.5, in black.
			Assert.Equal(12f, v.Exhausts[0].emissionRate, 3);
			Assert.Equal(0.5f, v.Exhausts[0].startSpeed, 3);
			Assert.Equal(Color.black, v.Exhausts[0].startColor);
			s.Input.Throttle = 0f;
			// Draining stops the smoke only when there is a tank. Without one, GetFuelLevel gives
			// 0, nothing is drained and the rate stays 12.
			v.AddFuel(-v.GetFuelLevel());
			s.Frame(0.1f, 10f, 1000f);
			Assert.Equal(withTank ? 0f : 12f, v.Exhausts[0].emissionRate, 3);
		}
	}

	[Fact]
	public void HudShowsFuelBandsAndSpeed()
	{
		Scene s = Scene.Build();
		// Each pair straddles a band edge on the 200 capacity: 100/98 around half, 60/58 around 30
		// per cent, 30/28 around 15 per cent. Each exact edge stays in the upper band.
		float[] levels = { 100f, 98f, 60f, 58f, 30f, 28f };
		Color[] colours = { SSTools.darkgreen, Color.yellow, Color.yellow, SSTools.orange, SSTools.orange, Color.red };
		for ( int i = 0; i < levels.Length; ++i )
		{
			// currentFuel is set directly, bypassing AddFuel.
			s.Truck.FuelTank.currentFuel = levels[i];
			s.Frame(0.1f, 10f, 1500f);
			Assert.Equal(levels[i] / 200f, s.Hud.Fuel.fillAmount);
			Assert.Equal(colours[i], s.Hud.Fuel.color);
		}
		// The 36 is velo 10 times 3.6, the factor FakeVeloKmh applies.
		Assert.Equal("36", s.Hud.Speed.text);
	}

	[Fact]
	public void Fuel()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		// AddFuel adds to the starting 150, giving 175.
		v.AddFuel(25f);
		Assert.Equal(175f, v.GetFuelLevel());
		// GetFuelConsumed reads the tank's FuelConsumed field, and ResetFuelConsumed sets it back
		// to 0.
		v.FuelTank.FuelConsumed = 12f;
		Assert.Equal(12f, v.GetFuelConsumed());
		v.ResetFuelConsumed();
		Assert.Equal(0f, v.GetFuelConsumed());
		// With no tank, AddFuel has no effect, the level reads 0 and the gauge's parent is hidden.
		Scene dry = Scene.Build(false);
		dry.Truck.AddFuel(25f);
		Assert.Equal(0f, dry.Truck.GetFuelLevel());
		Assert.False(dry.Hud.Fuel.transform.parent.gameObject.activeSelf);
	}

	[Fact]
	public void GripAboveThirtyKmh()
	{
		Scene s = Scene.Build();
		Wheel[] wheels = s.Truck.GetComponent<Axles>().allWheels;
		// Only wheels 0 and 2 get a slip, so wheels 1 and 3 keep 0.
		wheels[0].lateralSlip = -0.6f;
		wheels[2].lateralSlip = 0.2f;
		// At 25 km/h, below the thirty in the name, gripSlip stays 0. At 80 km/h wheel 3 reads 0.3
		// and wheel 1 a gripVelo of 0.05, so those values do not come from their own zero slip
		// alone.
		s.Frame(0.1f, 25f / 3.6f, 2000f);
		Assert.Equal(0f, wheels[3].gripSlip);
		s.Frame(0.1f, 80f / 3.6f, 2500f);
		Assert.Equal(0.3f, wheels[3].gripSlip, 4);
		Assert.Equal(0.05f, wheels[1].gripVelo, 4);
	}

	[Fact]
	public void SaveAndRestore()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		v.transform.position = new Vector3(1.234f, 2.5f, 12.34f);
		v.transform.eulerAngles = new Vector3(10f, 20.5f, 30.25f);
		IDictionary d = v.SerializeState();
		// Positions are rounded to two decimals, so 1.234 becomes 1.23, while these rotation
		// values already fit.
		Assert.Equal(new float[] { 1.23f, 2.5f, 12.34f }, (float[]) d["pos"]);
		Assert.Equal(new float[] { 10f, 20.5f, 30.25f }, (float[]) d["rot"]);
		// Each component may be a double, a long or a numeric string, held in an object array or a
		// List of object.
		v.DeserializeState(new Dictionary<string, object> { { "pos", new object[] { 4.5, 6L, "7.25" } }, { "rot", new List<object> { 0L, "90", 0.0 } } });
		Near(new Vector3(4.5f, 6f, 7.25f), v.transform.position);
		Near(new Vector3(0f, 90f, 0f), v.transform.eulerAngles);
	}

	[Fact]
	public void BoundsEncloseEveryRenderer()
	{
		Bounds b = Scene.Build().Truck.GetBounds();
		// A center of (0, 0.5, -2) with size (2, 3, 8) spans x -1..1, y -1..2 and z -6..2.
		Assert.Equal(new Vector3(0f, 0.5f, -2f), b.center);
		Assert.Equal(new Vector3(2f, 3f, 8f), b.size);
	}

	[Fact]
	public void RainAndWipers()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		Rain rain = v.GetComponentInChildren<Rain>();
		Assert.True(v.IsRainSystemAvailable());
		// With camera 0 active, rain starts on the outside effect only.
		v.StartRain(true);
		Assert.True(rain.Outside.activeSelf);
		Assert.False(rain.Inside.activeSelf);
		// PauseRain hides the rain. ResumeRain then follows the camera, and ChangeCamera moves to
		// first-person view 1, so the inside effect shows instead.
		v.PauseRain();
		Assert.False(rain.Outside.activeSelf);
		v.ResumeRain();
		v.ChangeCamera();
		Assert.True(rain.Inside.activeSelf);
		Assert.False(rain.Outside.activeSelf);
		// OnWipers toggles and returns the new state: on, then off.
		Assert.True(v.OnWipers());
		Assert.False(v.OnWipers());
		v.StartRain(false);
		Assert.False(rain.Inside.activeSelf);
	}

	[Fact]
	public void DrivingCameras()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		Transform cam = s.Camera.transform;
		CameraSmoothFollow follow = s.Camera.GetComponent<CameraSmoothFollow>();
		CameraFreeView free = s.Camera.GetComponent<CameraFreeView>();
		CameraTopFollow top = s.Camera.GetComponent<CameraTopFollow>();
		Assert.Equal(4, v.GetMaxCameras());
		// Camera 0 follows from (0, 3, -8) while the truck is at the origin.
		Near(new Vector3(0f, 3f, -8f), cam.position);
		Assert.Equal(0.3f, follow.TargetHeightRatio);
		// ChangeCamera returns the new index, cycling 0, 1, 2, 3 and back to 0.
		Assert.Equal(1, v.ChangeCamera());
		// View 1 is first-person: free view on and follow off, the camera at DrivingCameras[1],
		// interior objects and needles shown, exterior objects hidden and shadow casters off.
		Assert.True(v.IsFirstPersonCamera());
		Assert.True(free.enabled && !follow.enabled);
		Assert.Same(v, free.Controller);
		Near(v.DrivingCameras[1].position, cam.position);
		Assert.True(v.InteriorObjects[0].activeSelf && v.Dashboard.Needles[0].activeSelf);
		Assert.False(v.ExteriorObjects[0].activeSelf || v.ShadowCasters[0].enabled);
		// View 2 is the top view, looking straight down.
		Assert.Equal(2, v.ChangeCamera());
		Assert.True(top.enabled);
		Assert.False(v.IsFirstPersonCamera() || v.InteriorObjects[0].activeSelf);
		Near(new Vector3(0f, -1f, 0f), cam.forward);
		// View 3 runs no camera script and is parented to the truck. Going back to 0 unparents it
		// and re-enables follow.
		Assert.Equal(3, v.ChangeCamera());
		Assert.False(top.enabled || free.enabled || follow.enabled);
		Assert.Same(v.transform, cam.parent);
		Assert.Equal(0, v.ChangeCamera());
		Assert.Equal(0, v.GetActiveCamera());
		Assert.True(follow.enabled);
		Assert.Null(cam.parent);
		// The truck and the map shift both move 100 on x, so the follow camera lands at (100, 3,
		// -8).
		v.transform.position = new Vector3(100f, 0f, 0f);
		v.OnMapShift(new Vector3(100f, 0f, 0f));
		Near(new Vector3(100f, 3f, -8f), cam.position);
	}

	[Fact]
	public void LightsAndFlares()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		Light high = v.Headlamps[1].GetComponent<Light>();
		Flare flare = high.flare;
		// ChangeHeadlights returns the new on state. Beam 0 lights Headlamps[0], and ChangeBeam to
		// 1 swaps to Headlamps[1].
		Assert.True(v.ChangeHeadlights());
		Assert.True(v.Headlamps[0].activeSelf);
		Assert.Equal(1, v.ChangeBeam());
		Assert.False(v.Headlamps[0].activeSelf);
		Assert.True(v.Headlamps[1].activeSelf);
		// Two camera changes reach top view 2, where the high beam's flare is removed, and view 3
		// puts the same flare back.
		v.ChangeCamera();
		v.ChangeCamera();
		Assert.Null(high.flare);
		v.ChangeCamera();
		Assert.Same(flare, high.flare);
		Assert.False(v.ChangeHeadlights());
		Assert.Equal(0, v.ChangeBeam());
	}

	[Fact]
	public void HornAndTurnSignals()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		TurnSignals signals = v.GetComponent<TurnSignals>();
		// The horn plays looped for as long as it is held.
		s.Input.OnHorn(true);
		Assert.True(v.HornAudio.isPlaying && v.HornAudio.loop);
		s.Input.OnHorn(false);
		Assert.False(v.HornAudio.isPlaying);
		// A turn signal lights lamp and HUD arrow together. Over 0.5 s frames they go off, then
		// the arrow comes back on.
		s.Input.OnLeft();
		Assert.True(signals.LeftLamp.activeSelf && s.Input.LeftArrow.activeSelf);
		s.Frame(0.5f, 10f, 1500f);
		Assert.False(signals.LeftLamp.activeSelf || s.Input.LeftArrow.activeSelf);
		s.Frame(0.5f, 10f, 1500f);
		Assert.True(s.Input.LeftArrow.activeSelf);
		// Right cancels left, and pressing right again switches it off.
		s.Input.OnRight();
		Assert.False(signals.Left || s.Input.LeftArrow.activeSelf);
		Assert.True(signals.RightLamp.activeSelf && s.Input.RightArrow.activeSelf);
		s.Input.OnRight();
		Assert.False(signals.Right || s.Input.RightArrow.activeSelf);
	}

	[Fact]
	public void TrafficWaypointFacingWithinNinetyDegrees()
	{
		Scene s = Scene.Build();
		// Only a waypoint facing within ninety degrees is taken: a yaw of 100 leaves Waypoint
		// null, while 80 sets it.
		s.Waypoint.transform.eulerAngles = new Vector3(0f, 100f, 0f);
		s.Trigger(s.Truck, s.Waypoint);
		Assert.Null(s.Truck.Waypoint);
		s.Waypoint.transform.eulerAngles = new Vector3(0f, 80f, 0f);
		s.Trigger(s.Truck, s.Waypoint);
		Assert.Same(s.Waypoint, s.Truck.Waypoint);
	}

	[Fact]
	public void NavigationRouteAdvancesThenClears()
	{
		Scene s = Scene.Build();
		IWDestination[] targets = s.Navigation.Route.Targets;
		// Reaching target 1 before target 0 is ignored, and reaching the last target clears the
		// route.
		s.Trigger(targets[1], s.Truck);
		Assert.Equal(0, s.Navigation.Target);
		s.Trigger(targets[0], s.Truck);
		Assert.Equal(1, s.Navigation.Target);
		s.Trigger(targets[1], s.Truck);
		Assert.Null(s.Navigation.Route);
	}

	[Fact]
	public void Customize()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		VehicleProperties vp = s.Properties;
		// This is rear wheel 1's renderer, whose first material, the tyre, is kept across wheel
		// changes.
		Renderer wheel = v.GetComponent<Axles>().rearAxle.wheels[1].model.GetComponent<Renderer>();
		Material tyre = wheel.sharedMaterials[0];
		vp.ActiveEngine = 1;
		vp.ActiveWheel = 1;
		vp.Accessories = new int[] { 0 };
		vp.Dirt = 0.25f;
		// SetProperties applies engine 1 (8 gear ratios, shift time 0.5) and wheel 1, which adds
		// its SecondMaterial after the tyre. It also switches to exhaust Smoke0 and shows only
		// accessory 0.
		v.SetProperties(vp);
		Assert.Equal(8, v.Drivetrain.gearRatios.Length);
		Assert.Equal(0.5f, v.Drivetrain.shiftTime);
		Assert.Equal(new Material[] { tyre, vp.Wheels[1].SecondMaterial }, wheel.sharedMaterials);
		Assert.Equal("Smoke0", v.Exhausts[0].gameObject.name);
		Assert.True(v.AccessoryRoot.transform.GetChild(0).gameObject.activeSelf);
		Assert.False(v.AccessoryRoot.transform.GetChild(1).gameObject.activeSelf);
		// SetPaint carries the current dirt of 0.25 into the new paint's material.
		v.SetPaint(vp.Paints[1]);
		Assert.Same(vp.Paints[1].Mat, v.PaintTargets[0].sharedMaterials[0]);
		Assert.Same(vp.Paints[1].CompMat, v.PaintTargets[1].sharedMaterials[0]);
		Assert.Equal(0.25f, vp.Paints[1].Mat.GetFloat(Shader.PropertyToID("_DirtAmount")));
		// Going back to wheel 0 drops the second material from every wheel.
		v.SetWheels(vp.Wheels[0]);
		Assert.Equal(new Material[] { tyre }, wheel.sharedMaterials);
		foreach ( Wheel w in v.GetComponent<Axles>().allWheels )
		{
			Assert.Single(w.model.GetComponent<Renderer>().sharedMaterials);
		}
	}

	[Fact]
	public void LoadAContainer()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		Vector3 driving = s.Camera.transform.position;
		// Attaching parents the container to AttachPoint and switches to the two compactor
		// cameras, so the HUD shows index 0 as "1/2".
		v.AttachContainer(s.Trash);
		Assert.Same(v.AttachPoint, s.Trash.Container.parent);
		Near(v.CompactorCameras[0].position, s.Camera.transform.position);
		Assert.Equal("1/2", s.Hud.Camera.text);
		Assert.Equal(1, v.ChangeCamera());
		Near(v.CompactorCameras[1].position, s.Camera.transform.position);
		// The load runs as a chain of named events. The flipper opens with the beacon on, and its
		// down event starts press and hydraulics. The grab parents bag 1 to the press as
		// kinematic. Done counts the trash, releases the container and turns the beacon off.
		v.StartLoad();
		Assert.Equal(new List<string> { "Open" }, v.Flipper.triggers);
		Assert.True(v.GetComponent<BeaconLight>().Lights[0].activeSelf);
		// The flipper's state is set by hand before its open event is raised.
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
		// Ending the transition restores the driving camera position and script, and the HUD
		// returns to four views.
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
		// Bag 1's local position is saved here to check that it is restored after the unload.
		Vector3 bag = v.TrashParent.GetChild(1).localPosition;
		s.Game.TrashCount = 3;
		// Unloading makes the truck kinematic, switches to the unload cameras and sets the hatch's
		// Open flag.
		v.StartUnload();
		Assert.True(v.GetComponent<Rigidbody>().isKinematic);
		Near(v.UnloadCameras[0].position, s.Camera.transform.position);
		Assert.True(v.Hatch.GetBool("Open"));
		Assert.Equal(1, v.ChangeCamera());
		Near(v.UnloadCameras[1].position, s.Camera.transform.position);
		// Hatch open empties TrashParent and opens the container, and container closed clears the
		// hatch flag. Hatch closed returns two bags, bag 1 at its old place but inactive, and
		// zeroes the count of 3.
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

	/// <summary>
	/// Vectors count as equal when less than 0.01 apart, and the message shows both.
	/// </summary>
	public static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
	}
}
