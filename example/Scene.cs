// The host's part: builds the truck's scene in code as the engine would load it, sends Awake
// and Start, runs frames and delivers triggers and animation events. Public, so the tests
// build the same scene.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fields are the handles Program and the tests read, and Build sets all of them.
/// </summary>
public class Scene
{
	/// <summary>
	/// Every object made through Make, in creation order. Send walks only this list, so an object
	/// made any other way never receives Awake, Start or frame messages.
	/// </summary>
	public List<GameObject> Objects = new List<GameObject>();
	public GTSGameManager Game;
	public VehicleInputManager Truck;
	public VehicleProperties Properties;
	public PlayerInput Input;
	public GameMenuHelper Hud;
	public IWManager Navigation;
	public IWTrashContainer Trash;
	public TrafficWaypoint Waypoint;
	public GameObject Camera;

	public GameObject Make(string name, GameObject parent)
	{
		GameObject g = new GameObject(name);
		if ( parent ) g.transform.parent = parent.transform;
		Objects.Add(g);
		return g;
	}

	private Transform Point(string name, GameObject parent, string tag, float y, float z)
	{
		// The local position is set after parenting, so y and z are relative to the parent.
		GameObject g = Make(name, parent);
		g.tag = tag;
		g.transform.localPosition = new Vector3(0f, y, z);
		return g.transform;
	}

	private Renderer Paint(GameObject g, Vector3 size)
	{
		Renderer r = g.AddComponent<Renderer>();
		r.sharedMaterials = new Material[] { new Material() };
		// The box is fixed at the object's world position at this moment; later moves of the
		// object leave it where it was.
		r.bounds = new Bounds(g.transform.position, size);
		return r;
	}

	/// <summary>
	/// Gears holds zero ratios, so only the array length carries meaning: engine 0 gets 6 gears and
	/// engine 1 gets 8.
	/// </summary>
	private static EngineProperties Engine(float shiftTime, int gears)
	{
		EngineProperties e = new EngineProperties();
		e.ShiftTime = shiftTime;
		e.TorqueCurve = new float[] { 100f, 300f, 250f };
		e.FuelConsumption = 0.2f;
		e.Gears = new float[gears];
		e.FinalDrive = 4f;
		e.Tank = 200f;
		return e;
	}

	private static PaintProperties Colour()
	{
		PaintProperties p = new PaintProperties();
		p.Mat = new Material();
		p.CompMat = new Material();
		return p;
	}

	/// <summary>
	/// Builds every object and sets every field before sending Awake and then Start, so those
	/// methods find the wiring complete. When withTank is false, Drivetrain.fuelTanks stays unset.
	/// </summary>
	public static Scene Build(bool withTank = true)
	{
		Scene s = new Scene();
		// LocalPlayer is one shared instance, so these choices apply to every scene built in the
		// process; GTSGameManager.Start passes them on to Vehicle.Initialize.
		LocalPlayer.Instance().Camera = 0;
		LocalPlayer.Instance().Gearbox = 2;
		// Made first, so Send reaches the game manager before the truck, and Vehicle.Initialize
		// runs inside its Start before any Start of the truck's scripts.
		s.Game = s.Make("GameManager", null).AddComponent<GTSGameManager>();
		s.Camera = s.Game.MainCamera = s.Make("MainCamera", null);
		s.Camera.AddComponent<CameraSmoothFollow>();
		s.Camera.AddComponent<CameraFreeView>();
		s.Camera.AddComponent<CameraTopFollow>();

		GameObject hud = s.Make("HUD", null);
		s.Hud = hud.AddComponent<GameMenuHelper>();
		// The gauge sits under its own FuelPanel object, whose active flag Program reads as the
		// panel's visibility.
		s.Hud.Fuel = s.Make("Fuel", s.Make("FuelPanel", hud)).AddComponent<UISprite>();
		s.Hud.Speed = s.Make("Speed", hud).AddComponent<UILabel>();
		s.Hud.Camera = s.Make("Camera", hud).AddComponent<UILabel>();
		s.Input = s.Game.Input = hud.AddComponent<PlayerInput>();
		s.Input.GearLabel = s.Make("Gear", hud).AddComponent<UILabel>();
		s.Input.LeftArrow = s.Make("LeftArrow", hud);
		s.Input.RightArrow = s.Make("RightArrow", hud);

		s.Navigation = s.Make("IWManager", null).AddComponent<IWManager>();
		s.Navigation.Route = new IWManager.IWRouteData();
		// Two destinations, each with a collider. Target 0 is chosen before Awake, which only sets
		// the static instance.
		s.Navigation.Route.Targets = new IWDestination[2];
		for ( int i = 0; i < 2; ++i )
		{
			s.Navigation.Route.Targets[i] = s.Make("Destination" + i, null).AddComponent<IWDestination>();
			s.Navigation.Route.Targets[i].gameObject.AddComponent<Collider>();
		}
		s.Navigation.SetRouteTarget(0);

		GameObject t = s.Make("Truck", null);
		VehicleInputManager v = s.Truck = s.Game.Vehicle = t.AddComponent<VehicleInputManager>();
		Drivetrain dt = t.AddComponent<Drivetrain>();
		if ( withTank )
		{
			dt.fuelTanks = new FuelTank[] { t.AddComponent<FuelTank>() };
		}
		t.AddComponent<Rigidbody>();
		t.AddComponent<Collider>();
		TurnSignals signals = t.AddComponent<TurnSignals>();
		signals.LeftLamp = s.Make("LeftLamp", t);
		signals.RightLamp = s.Make("RightLamp", t);
		t.AddComponent<BeaconLight>().Lights = new GameObject[] { s.Make("Beacon", t) };
		Rain rain = s.Make("Rain", t).AddComponent<Rain>();
		rain.Outside = s.Make("RainOutside", rain.gameObject);
		rain.Inside = s.Make("RainInside", rain.gameObject);
		s.Make("SteeringWheel", t).AddComponent<SteeringWheel>();
		Flare flare = new Flare();
		v.Headlamps = new GameObject[] { s.Make("LowBeam", t), s.Make("HighBeam", t) };
		foreach ( GameObject lamp in v.Headlamps )
		{
			lamp.AddComponent<Light>().flare = flare;
			lamp.SetActive(false);
		}
		GameObject body = s.Make("Body", t);
		GameObject compactor = s.Make("Compactor", t);
		compactor.transform.localPosition = new Vector3(0f, 1f, -4f);
		// The body box spans x and y -1..1 and z -2..2. The compactor's box, centred at local (0,
		// 1, -4), spans y 0..2 and z -6..-2, so together they reach z -6..2.
		v.PaintTargets = new Renderer[] { s.Paint(body, new Vector3(2f, 2f, 4f)), s.Paint(compactor, new Vector3(2f, 2f, 4f)) };
		v.ShadowCasters = new Renderer[] { s.Paint(s.Make("Shadow", body), Vector3.zero) };
		v.InteriorObjects = new GameObject[] { s.Make("Interior", t) };
		v.ExteriorObjects = new GameObject[] { s.Make("Exterior", t) };
		v.Dashboard = s.Make("Dashboard", t).AddComponent<VehicleDashboard>();
		v.Dashboard.Needles = new GameObject[] { s.Make("Needle", v.Dashboard.gameObject) };
		// Four driving mounts: the tags mark the follow, cab and top views, and the side mount
		// stays untagged.
		v.DrivingCameras = new Transform[] { s.Point("Follow", t, "FollowCamera", 3f, -8f), s.Point("Cab", t, "FirstPersonCamera", 2f, 1f), s.Point("Top", t, "TopCamera", 20f, 0f), s.Point("Side", t, "Untagged", 2f, 3f) };
		// Only the follow mount carries CameraSettings, with HeightRatio 0.3 instead of the
		// default 0.5.
		v.DrivingCameras[0].gameObject.AddComponent<CameraSettings>().HeightRatio = 0.3f;
		v.CompactorCameras = new Transform[] { s.Point("CompactorA", t, "Untagged", 3f, -7f), s.Point("CompactorB", t, "Untagged", 4f, -6f) };
		v.UnloadCameras = new Transform[] { s.Point("UnloadA", t, "Untagged", 3f, -9f), s.Point("UnloadB", t, "Untagged", 5f, -10f) };
		v.Hatch = s.Make("Hatch", t).AddComponent<Animator>();
		v.Press = s.Make("Press", t).AddComponent<Animator>();
		v.Flipper = s.Make("Flipper", t).AddComponent<Animator>();
		v.Container = s.Make("ContainerArm", t).AddComponent<Animator>();
		v.TrashParent = s.Make("TrashParent", t).transform;
		for ( int i = 0; i < 2; ++i )
		{
			s.Point("Bag" + i, v.TrashParent.gameObject, "Untagged", 1f, -3f - i).gameObject.AddComponent<Rigidbody>().isKinematic = true;
		}
		v.HornAudio = t.AddComponent<AudioSource>();
		v.FlipperAudio = t.AddComponent<AudioSource>();
		v.HydraulicsAudio = t.AddComponent<AudioSource>();
		v.UnloadingAudio = t.AddComponent<AudioSource>();
		v.Exhausts = new ParticleSystem[] { s.Make("Exhaust", t).AddComponent<ParticleSystem>() };
		v.AccessoryRoot = s.Make("Accessories", t);
		for ( int i = 0; i < 2; ++i )
		{
			// Two exhaust accessories with IDs 0 and 1, each with its own smoke particle system in
			// a child.
			AccessoryProperties ap = s.Make("ExhaustPipe" + i, v.AccessoryRoot).AddComponent<AccessoryProperties>();
			ap.Type = AccessoryProperties.AccessoryType.EXHAUST;
			ap.ID = i;
			s.Make("Smoke" + i, ap.gameObject).AddComponent<ParticleSystem>();
		}
		Axles axles = t.AddComponent<Axles>();
		axles.allWheels = new Wheel[4];
		for ( int i = 0; i < 4; ++i )
		{
			Wheel w = axles.allWheels[i] = s.Make("Wheel" + i, t).AddComponent<Wheel>();
			w.model = s.Make("Model" + i, w.gameObject);
			w.model.AddComponent<MeshFilter>();
			s.Paint(w.model, Vector3.zero);
		}
		axles.frontAxle.wheels = new Wheel[] { axles.allWheels[0], axles.allWheels[1] };
		axles.rearAxle.wheels = new Wheel[] { axles.allWheels[2], axles.allWheels[3] };
		v.AttachPoint = s.Point("AttachPoint", t, "Untagged", 1f, 3f);

		VehicleProperties vp = s.Properties = s.Game.Properties = new VehicleProperties();
		vp.ID = 20;
		vp.Engines = new EngineProperties[] { Engine(0.3f, 6), Engine(0.5f, 8) };
		// Wheel set 0 has front and rear meshes only; set 1 has only a second material.
		vp.Wheels = new WheelProperties[] { new WheelProperties(), new WheelProperties() };
		vp.Wheels[0].FrontMesh = new Mesh();
		vp.Wheels[0].RearMesh = new Mesh();
		vp.Wheels[1].SecondMaterial = new Material();
		vp.Paints = new PaintProperties[] { Colour(), Colour() };
		vp.Fuel = 150f;
		vp.Dirt = 0.5f;
		// Slot 0 is the exhaust type, so ID 1 is the chosen exhaust at start.
		vp.Accessories = new int[] { 1 };

		GameObject c = s.Make("TrashContainer", null);
		c.transform.localPosition = new Vector3(3f, 0f, 5f);
		s.Trash = c.AddComponent<IWTrashContainer>();
		s.Trash.Effect = s.Make("Effect", c);
		s.Trash.Container = s.Make("Container", c).transform;
		s.Trash.ContainerLid = s.Make("Lid", s.Trash.Container.gameObject).AddComponent<Rigidbody>();
		s.Trash.TrashBags = new Rigidbody[2];
		for ( int i = 0; i < 2; ++i )
		{
			s.Trash.TrashBags[i] = s.Make("ContainerBag" + i, s.Trash.Container.gameObject).AddComponent<Rigidbody>();
			s.Trash.TrashBags[i].gameObject.AddComponent<Collider>();
		}
		s.Waypoint = s.Make("Waypoint", null).AddComponent<TrafficWaypoint>();
		s.Waypoint.gameObject.AddComponent<Collider>();

		s.Send("Awake");
		s.Send("Start");
		return s;
	}

	// Sends a message to every object that is active with all its parents.
	public void Send(string message)
	{
		// Iterates a copy, so an object made while a message runs does not disturb the loop and
		// gets messages only from the next Send.
		foreach ( GameObject g in Objects.ToArray() )
		{
			Transform p = g.transform;
			while ( p && p.gameObject.activeSelf ) p = p.parent;
			if ( !p ) g.SendMessage(message, null);
		}
	}

	// One frame: the physics moves the truck at velo along its heading, then the scripts run.
	public void Frame(float deltaTime, float velo, float rpm)
	{
		// Time.deltaTime is a global static and keeps this value until the next frame.
		Time.deltaTime = deltaTime;
		Drivetrain dt = Truck.Drivetrain;
		dt.velo = velo;
		dt.rpm = rpm;
		// Moves the truck by forward x velo x deltaTime before any script runs: velo 10.8 for 1 s
		// gives 10.8 units.
		Truck.transform.position = Truck.transform.position + Truck.transform.forward * (velo * deltaTime);
		// FixedUpdate, Update, then LateUpdate run once each, so LateUpdate scripts such as the
		// follow camera see the moved truck.
		Send("FixedUpdate");
		Send("Update");
		Send("LateUpdate");
	}

	public void Trigger(Component receiver, Component other)
	{
		receiver.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
	}

	// An animation event of the truck, sent as the animator would.
	public void Event(string name)
	{
		// Reaches only scripts on the truck's own object, not on its children.
		Truck.gameObject.SendMessage(name, null);
	}
}
