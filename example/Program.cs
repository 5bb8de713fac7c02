// The start: builds the scene, wakes it and calls each job of the truck once, printing one
// line a job with what came back.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs each check in turn on one scene, so later checks start from the state earlier ones left:
/// position, gear, fuel, cameras and lights carry over.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scene s = Scene.Build();
		VehicleInputManager v = s.Truck;
		Drivetrain dt = v.Drivetrain;
		CameraSmoothFollow follow = s.Camera.GetComponent<CameraSmoothFollow>();
		Console.WriteLine("start: shift time " + dt.shiftTime + ", " + dt.gearRatios.Length + " gears, fuel " + v.GetFuelLevel() + "/" + v.FuelTank.tankCapacity
			+ ", gearbox mode " + s.Input.Gearbox + ", gear " + s.Input.GearLabel.text + ", follow camera " + follow.enabled + ", fuel panel " + s.Hud.Fuel.transform.parent.gameObject.activeSelf);

		s.Input.Throttle = 1f;
		// PlayerInput.SetGear labels gear first + 1 as "2".
		s.Input.OnGear(dt.first + 1);
		s.Frame(0.1f, 5f, 1500f);
		s.Frame(0.1f, 5f, 1500f);
		string shifted = s.Input.GearLabel.text;
		// Direction -1 is requested while frames still report speed 5, grindGears is read one
		// frame later, and then the request is repeated at speed 0.
		s.Input.OnDirection(-1);
		s.Frame(0.1f, 5f, 1500f);
		bool ground = dt.grindGears;
		s.Input.OnDirection(-1);
		s.Frame(0.1f, 0f, 800f);
		s.Frame(0.1f, 0f, 800f);
		Console.WriteLine("drive and shift: gear " + shifted + ", reverse at speed 5 ground " + ground + ", then gear " + s.Input.GearLabel.text + ", follow camera locked " + follow.LockWhenOrbited);

		s.Input.OnDirection(1);
		s.Frame(0.1f, 20f, 2000f);
		s.Input.Throttle = 0f;
		object cruise = null;
		// The lambda writes into cruise whenever the truck calls it back, so engaged holds only
		// what a call made before SetCruiseControl returned, or null if none came.
		v.SetCruiseControl(on => cruise = on);
		object engaged = cruise;
		s.Frame(0.1f, 18f, 2000f);
		float cruiseThrottle = v.throttle;
		s.Frame(0.1f, 2f, 900f);
		Console.WriteLine("cruise control: engaged " + engaged + ", throttle at 18 of 20 " + cruiseThrottle + ", after auto cancel " + cruise + " throttle " + v.throttle);

		v.TravelDistance = 0;
		v.ResetDistancePosition();
		v.Dirt = 0.8f;
		// With the trip meter reset, one frame of 1 s at speed 10.8 moves the truck 10.8 x 1 =
		// 10.8 units along its heading.
		s.Frame(1f, 10.8f, 1500f);
		// Reads the body renderer's first material, where a float never set reads 0.
		Console.WriteLine("trip meter and dirt: " + v.TravelDistance + " after 10.8 units, dirt in paint " + v.PaintTargets[0].sharedMaterials[0].GetFloat(Shader.PropertyToID("_DirtAmount")));

		s.Frame(0.1f, 10f, 1500f);
		Console.WriteLine("HUD: fuel fill " + s.Hud.Fuel.fillAmount + " colour green " + s.Hud.Fuel.color.g + ", speed " + s.Hud.Speed.text);

		v.AddFuel(-50f);
		// Set directly to 12 just before it is read, so the value before the reset is known.
		v.FuelTank.FuelConsumed = 12f;
		float consumed = v.GetFuelConsumed();
		v.ResetFuelConsumed();
		Console.WriteLine("fuel: level " + v.GetFuelLevel() + ", consumed " + consumed + ", after reset " + v.GetFuelConsumed());

		s.Input.Throttle = 1f;
		s.Frame(0.1f, 10f, 1000f);
		float smoke = v.Exhausts[0].emissionRate;
		// The drain falls between two frames with the same speed and rpm, so the two emission
		// readings differ only in fuel; fuel is added back after the print.
		v.AddFuel(-v.GetFuelLevel());
		s.Frame(0.1f, 10f, 1000f);
		Console.WriteLine("exhaust: " + smoke + " particles/s at 1000 rpm, colour " + v.Exhausts[0].startColor.r + ", without fuel " + v.Exhausts[0].emissionRate);
		v.AddFuel(100f);

		Wheel[] wheels = v.GetComponent<Axles>().allWheels;
		wheels[0].lateralSlip = -0.6f;
		// 80 / 3.6 turns 80 km/h into about 22.2 units per second; the slip is set on front wheel
		// 0 but read from rear wheel 3.
		s.Frame(0.1f, 80f / 3.6f, 2500f);
		Console.WriteLine("grip at 80 km/h: slip " + wheels[3].gripSlip + ", velo " + wheels[3].gripVelo);

		// The first save is kept, the truck is dropped to y -200 and saved again to count that
		// save's entries, and then the first save is restored.
		IDictionary state = v.SerializeState();
		float[] pos = (float[]) state["pos"];
		v.transform.position = new Vector3(0f, -200f, 0f);
		int lost = v.SerializeState().Count;
		v.DeserializeState(state);
		Console.WriteLine("save and restore: saved " + string.Join(", ", pos) + ", restored at " + v.transform.position + ", lost truck saves " + lost + " entries");

		Bounds b = v.GetBounds();
		Console.WriteLine("bounds: center " + b.center + ", size " + b.size);

		v.StartRain(true);
		// GetComponentInChildren skips inactive objects, but the Rain object itself stays active;
		// only its Outside and Inside children toggle.
		bool outside = v.GetComponentInChildren<Rain>().Outside.activeSelf;
		v.PauseRain();
		bool paused = v.GetComponentInChildren<Rain>().Outside.activeSelf;
		v.ResumeRain();
		Console.WriteLine("rain: outside " + outside + ", paused " + paused + ", wipers on " + v.OnWipers() + ", available " + v.IsRainSystemAvailable());

		int firstPerson = v.ChangeCamera();
		bool interior = v.InteriorObjects[0].activeSelf && v.IsFirstPersonCamera();
		v.OnMapShift(Vector3.zero);
		Console.WriteLine("cameras: changed to " + firstPerson + " first person " + interior + ", active " + v.GetActiveCamera() + " of " + v.GetMaxCameras());

		bool lit = v.ChangeHeadlights();
		int beam = v.ChangeBeam();
		v.ChangeCamera();
		bool topFlare = v.Headlamps[beam].GetComponent<Light>().flare != null;
		v.ChangeCamera();
		v.ChangeCamera();
		Console.WriteLine("lights: on " + lit + ", beam " + beam + ", flare under top camera " + topFlare + ", flare back " + (v.Headlamps[beam].GetComponent<Light>().flare != null));

		s.Input.OnHorn(true);
		bool horn = v.HornAudio.isPlaying;
		s.Input.OnHorn(false);
		s.Input.OnLeft();
		bool arrow = s.Input.LeftArrow.activeSelf;
		// Half a second is exactly TurnSignals' blink step, so one frame of 0.5 s flips the lamps
		// once.
		s.Frame(0.5f, 10f, 1500f);
		Console.WriteLine("horn and signals: horn " + horn + ", left arrow " + arrow + ", after half a second " + s.Input.LeftArrow.activeSelf);

		// Sends OnTriggerEnter to the truck's scripts with the waypoint's collider.
		s.Trigger(v, s.Waypoint);
		Console.WriteLine("waypoint: accepted " + (v.Waypoint == s.Waypoint));

		IWDestination[] targets = s.Navigation.Route.Targets;
		// Target starts at 0 from Build, so targets[0] matches; targets[1] counts only if the
		// target index has moved to 1 by then.
		s.Trigger(targets[0], v);
		int next = s.Navigation.Target;
		s.Trigger(targets[1], v);
		Console.WriteLine("route: next target " + next + ", route cleared " + (s.Navigation.Route == null));

		// Engine 1 has 8 gears and wheel set 1 carries a second material; accessory slot 0 is the
		// exhaust type, so it picks ID 0.
		s.Properties.ActiveEngine = 1;
		s.Properties.ActiveWheel = 1;
		s.Properties.Accessories = new int[] { 0 };
		v.SetProperties(s.Properties);
		v.SetPaint(s.Properties.Paints[1]);
		Console.WriteLine("customize: " + dt.gearRatios.Length + " gears, wheel materials " + wheels[0].model.GetComponent<Renderer>().sharedMaterials.Length
			+ ", exhaust " + v.Exhausts[0].gameObject.name + ", paint " + (v.PaintTargets[0].sharedMaterials[0] == s.Properties.Paints[1].Mat));

		v.AttachContainer(s.Trash);
		string loadCamera = s.Hud.Camera.text;
		v.StartLoad();
		// The animator reports only the state set on it, so Flipper is put in Open before the
		// flipper events and back in Default after them.
		v.Flipper.state = "Open";
		s.Event("OnFlipperOpen");
		s.Event("OnFlipperDown");
		v.Flipper.state = "Default";
		s.Event("OnPressGrabbed");
		s.Event("OnPressDone");
		s.Event("OnCompactorEndTransition");
		Console.WriteLine("load: camera " + loadCamera + ", press " + string.Join(",", v.Press.triggers) + ", containers " + s.Game.TrashCount + ", camera back " + s.Hud.Camera.text);

		v.StartUnload();
		string unloadCamera = s.Hud.Camera.text;
		s.Event("OnHatchOpen");
		s.Event("OnContainerClosed");
		s.Event("OnHatchClosed");
		s.Event("OnUnloadEndTransition");
		Console.WriteLine("unload: camera " + unloadCamera + ", bags back " + v.TrashParent.childCount + ", containers " + s.Game.TrashCount + ", camera back " + s.Hud.Camera.text);
	}
}
