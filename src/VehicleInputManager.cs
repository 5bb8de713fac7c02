/*
 * Runs a drivable vehicle on top of a CarController base. It passes player input to the
 * drivetrain, adding a pending gear request, gear grinding when direction is changed while moving,
 * and a cruise-control throttle. Each frame it updates the exhaust particles and the fuel gauge.
 * Each physics step it adds to the travel distance, wears dirt off the paint and changes wheel
 * grip above 30 km/h. Initialize relies on the transform, game manager and camera cached in Awake.
 * Loading (AttachContainer, StartLoad, then OnFlipperOpen, OnFlipperDown and the press callbacks)
 * and unloading (StartUnload, then the hatch and container callbacks) each take over the main
 * camera and save its pose for their end-transition method to restore, while _trash and _unloading
 * choose the camera set that the camera methods use.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class VehicleInputManager : CarController
{
	[Header("References")]
	public GameObject[] Headlamps;
	/// <summary>
	/// Start turns off shadow receiving on these. ActivateFirstPersonObjects hides them in
	/// first-person views and flips shadow receiving on each one's parent, so each needs a parent
	/// that has a Renderer.
	/// </summary>
	public Renderer[] ShadowCasters;
	/// <summary>
	/// Material slot 0 of the first entry takes the body paint and slot 0 of every other entry
	/// takes the second paint material. Slot 0 of each one carries the dirt value.
	/// </summary>
	public Renderer[] PaintTargets;
	/// <summary>
	/// SetCamera chooses the view mode from each transform's tag.
	/// </summary>
	public Transform[] DrivingCameras;
	public Transform[] CompactorCameras;
	public Transform[] UnloadCameras;
    public GameObject[] InteriorObjects;
	public GameObject[] ExteriorObjects;
	public VehicleDashboard Dashboard;
    public Animator Hatch;
    public Animator Press;
    public Animator Flipper;
    public Animator Container;
    /// <summary>
    /// Awake hides the children of this transform and records their local poses, so that
    /// OnHatchClosed can put the bags back exactly where they started.
    /// </summary>
    public Transform TrashParent;
    public AudioSource HornAudio;
    public AudioSource FlipperAudio;
    public AudioSource HydraulicsAudio;
    public AudioSource UnloadingAudio;
    public ParticleSystem[] Exhausts;
	/// <summary>
	/// Searched for AccessoryProperties, inactive children included, by the Accessories property.
	/// </summary>
	public GameObject AccessoryRoot;

	protected PlayerInput _input;
	protected Transform _transf;
	protected MonoBehaviour MainCamera;
	protected Vector3 _prevPos;
	protected CarGameManager _gm;
	protected TrafficWaypoint _currentWaypoint = null;
	protected IWManager _iw;
	protected UISprite _fuelui;
	protected UILabel _speedui;
	protected AccessoryProperties[] _accessories;
	/// <summary>
	/// Raw world units travelled; the TravelDistance property converts this value both ways.
	/// </summary>
	protected float _travelDistance;
	protected FuelTank _fuelTank = null;
	protected Rain _rain;
	protected Axles _axles;
	/// <summary>
	/// Shader property ID for "_DirtAmount", looked up once in Awake so each dirt update skips the
	/// string lookup.
	/// </summary>
	protected int _dirtid;
    /// <summary>
    /// Dirt amount written into the paint materials; FixedUpdate clamps it to 0..1.
    /// </summary>
    protected float _dirt;
    protected int _compactorcam = 0;
    /// <summary>
    /// Pending gear request; -1 means none. PerformGearboxAction sets it and GetInput uses it and
    /// then resets it to -1.
    /// </summary>
    protected int _gear = -1;
    protected GTSGameManager _ggm;

    /// <summary>
    /// Parallel to _tbags, index for index: the starting local pose of each trash bag.
    /// </summary>
    protected Vector3[] _trashPositions;
    protected Quaternion[] _trashRotations;
    protected Transform[] _tbags;

    protected int _cam;
    /// <summary>
    /// Flare taken from the lit headlamps when the top camera is chosen; SetCamera gives it back to
    /// lit lamps in the other views.
    /// </summary>
    private Flare _flare;
    protected int _beam;

    /// <summary>
    /// Cruise target speed in drivetrain velocity units; 0 means cruise control is off.
    /// </summary>
    private float _cruiseVelo = 0;
    private SSTools.CallbackArg _cruiseStatusCallback;
    /// <summary>
    /// Throttle worked out in FixedUpdate from the gap to the target speed; GetInput uses it in
    /// place of the player's throttle.
    /// </summary>
    private float _cruiseThrottle = 0;

    //GTS
    public Transform AttachPoint;
    /// <summary>
    /// Set by OnFlipperOpen; OnFlipperDown starts the press only once this is true, and
    /// _pressAvailable allows OnPress to run.
    /// </summary>
    private bool _containerEmpty = false;
    private bool _pressAvailable = false;
    /// <summary>
    /// Not null while a container is attached and being emptied; while set, the camera methods use
    /// CompactorCameras.
    /// </summary>
    private IWTrashContainer _trash;
    /// <summary>
    /// Main camera pose saved before a loading or unloading view takes over, restored by the
    /// matching end-transition method.
    /// </summary>
    private Vector3 _mainCameraPos;
    private Quaternion _mainCameraRot;
    private int _unloadcam;
    private bool _unloading = false;

	/// <summary>
	/// Writes position and Euler rotation as three-float arrays under "pos" and "rot".
	/// </summary>
	public virtual IDictionary SerializeState()
	{
        Dictionary<string, object> d = new Dictionary<string, object>();

        // A vehicle below y = -100 yields an empty dictionary, so no pose is saved for it.
        if (_transf.position.y < -100f)
        {
            return d;
        }

        // X, Y and Z are rounded to two decimals.
        d.Add("pos", new float[]
        {
            (float) Math.Round ( _transf.position.x, 2 ),
            (float) Math.Round ( _transf.position.y, 2 ),
            (float) Math.Round ( _transf.position.z, 2 )
        });

        // Rotation uses the same rounding: two decimals for X, Y and Z.
        d.Add("rot", new float[]
        {
            (float) Math.Round ( _transf.eulerAngles.x, 2 ),
            (float) Math.Round ( _transf.eulerAngles.y, 2 ),
            (float) Math.Round ( _transf.eulerAngles.z, 2 )
        });

        return d;
    }

    /// <summary>
    /// Reverses SerializeState; an entry that is missing leaves that part of the transform as it
    /// is.
    /// </summary>
    public virtual void DeserializeState(IDictionary d)
	{
        if (d == null)
        {
            return;
        }

        if (d.Contains("pos"))
        {
            // Expects a list of at least three values convertible by ToFloat, in x, y, z order.
            IList _pos = d["pos"] as IList;
            // A stored height below -100 ends the restore: any "trailer" entry is removed from the
            // passed dictionary and the rotation is not applied.
            if (_pos[1].ToFloat() < -100f)
            {
                d.Remove("trailer");
                return;
            }
            else
            {
                _transf.position = new Vector3(_pos[0].ToFloat(), _pos[1].ToFloat(), _pos[2].ToFloat());
            }
        }

        if (d.Contains("rot"))
        {
            IList _rot = d["rot"] as IList;

            _transf.eulerAngles = new Vector3(_rot[0].ToFloat(), _rot[1].ToFloat(), _rot[2].ToFloat());
        }
    }

    public virtual Bounds GetBounds()
    {
        return SSTools.CalculateBounds(gameObject);
    }

    /// <summary>
    /// Passes whether the current view is first-person, so the rain effect matches the camera; like
    /// the other rain methods, it does nothing when no Rain child was found.
    /// </summary>
    public void StartRain(bool rain)
	{
		if ( !_rain )
		{
			return;
		}
		_rain.SetRaining(rain, IsFirstPersonCamera());
	}

	public void PauseRain()
	{
		if ( !_rain )
		{
			return;
		}
		_rain.Pause();
	}

	public void ResumeRain()
	{
		if ( !_rain )
		{
			return;
		}
		_rain.Resume();
	}

	/// <summary>
	/// Returns false when there is no rain system, otherwise whatever SwitchWipers reports.
	/// </summary>
	public bool OnWipers()
	{
		if ( !_rain )
		{
			return false;
		}
		return _rain.SwitchWipers();
	}

	public bool IsRainSystemAvailable()
	{
		return _rain != null;
	}

	public int TravelDistance
	{
		get 
		{ 
			// Scales raw travelled units by 6000/108 and rounds, so 108 units read as 6000 and 54
			// units as 3000; the setter undoes that scale, so a value set reads back the same.
			return Mathf.RoundToInt(_travelDistance * 6000f/108f); 
		}
		set { _travelDistance = value * 108f/6000f; }
	}

	/// <summary>
	/// Moves the reference point used by FixedUpdate, so a position jump made before this call adds
	/// nothing to the travel distance.
	/// </summary>
	public void ResetDistancePosition()
	{
		_prevPos = _transf.position;
	}

	public TrafficWaypoint Waypoint
	{
		get { return _currentWaypoint; }
		set { _currentWaypoint = value; }
	}

	public Drivetrain Drivetrain
	{
		get { return drivetrain; }
	}

	public float Dirt
	{
		get { return _dirt; }
		// Writes the value to the materials at once without clamping it; the next FixedUpdate
		// clamps it to 0..1.
		set { _dirt = value; ApplyDirt(); }
	}

	public FuelTank FuelTank
	{
		get
		{
			// Caches the first drivetrain tank on first use; while none exists it keeps returning
			// null and tries again on each access.
			if ( _fuelTank == null && drivetrain.fuelTanks.Length > 0 )
			{
				_fuelTank = drivetrain.fuelTanks[0];
			}
			return _fuelTank;
		}
	}

	public MonoBehaviour CameraScript
	{
		get {return MainCamera; }
	}

	public float Velocity
	{
		get 
		{
			if ( drivetrain )
			{
				return drivetrain.velo; 
			}
			return 0f;
		}
	}
    
	public AccessoryProperties[] Accessories
	{
		get 
		{ 
			if ( AccessoryRoot )
			{
				// Searches again while the cache is empty, so an empty result is not kept; without
				// a root the value is an empty array, not null.
				if ( _accessories == null || _accessories.Length == 0 ) 
					_accessories = AccessoryRoot.GetComponentsInChildren<AccessoryProperties>(true);
			} 
			else if ( _accessories == null )
			{
				_accessories = new AccessoryProperties[0];
			}
			return _accessories; 
		}
	}

	protected override void Awake() 
	{
		base.Awake();
		_transf = transform;
		// Null when the game manager is not a CarGameManager, and MainCamera then stays unset.
		_gm = GameManager.Instance() as CarGameManager;
		if ( _gm )
		{
			MainCamera = _gm.MainCamera.GetComponent<CameraSmoothFollow>();
		}
        // Null unless the manager is a GTSGameManager; the loading and unloading callbacks use it
        // without a check.
        _ggm = _gm as GTSGameManager;
		_rain = GetComponentInChildren<Rain>();
		_axles = GetComponent<Axles>();

		_dirtid = Shader.PropertyToID("_DirtAmount");

        // Each bag starts hidden; its recorded local pose lets OnHatchClosed reset it after an
        // unload.
        if ( TrashParent && TrashParent.childCount > 0 )
        {
            _trashPositions = new Vector3[TrashParent.childCount];
            _trashRotations = new Quaternion[TrashParent.childCount];
            _tbags = new Transform[TrashParent.childCount];
            for ( int i = 0; i < TrashParent.childCount; ++i )
            {
                _tbags[i] = TrashParent.GetChild(i);
                _tbags[i].gameObject.SetActive(false);
                _trashPositions[i] = _tbags[i].localPosition;
                _trashRotations[i] = _tbags[i].localRotation;
            }
        }
	}

	protected override void Start()
	{
		base.Start();
		if ( GameMenuHelper.Instance )
		{
			_fuelui = GameMenuHelper.Instance.Fuel;
			// The fuel gauge panel is shown only when the vehicle has a fuel tank.
			_fuelui.transform.parent.gameObject.SetActive(FuelTank != null);
			_speedui = GameMenuHelper.Instance.Speed;
		}

		foreach ( Renderer r in ShadowCasters )
		{
			r.receiveShadows = false;
		}
        
        _prevPos = _transf.position;
	}

	protected override void Update() 
	{
		base.Update();

        if ( Exhausts != null )
        {
            foreach ( ParticleSystem p in Exhausts )
            {
                // A truck without a fuel tank is not short of fuel. Exhaust emission scales with
                // rpm, so 1000 rpm gives 12 particles per second. Exhaust colour goes from white to
                // black as throttle rises.
                if ( FuelTank == null || FuelTank.currentFuel > 0f )
                {
                    p.emissionRate = drivetrain.rpm * 0.012f;
                    p.startSpeed = drivetrain.rpm * 0.0005f;
                    p.startColor = Color.Lerp(Color.white, Color.black, throttle);
                }
                else
                {
                    p.emissionRate = 0f;
                }
            }
        }

        // Gauge fill is current fuel over capacity, for example 40 of 100 gives 0.4, which is
        // yellow. Thresholds 0.5, 0.3 and 0.15 pick green, yellow, orange and then red. This uses
        // the sprite found in Start.
        if ( FuelTank != null )
		{
			_fuelui.fillAmount = FuelTank.currentFuel / FuelTank.tankCapacity;
			if ( _fuelui.fillAmount >= 0.5f )
			{
				_fuelui.color = SSTools.darkgreen;
			}
			else if ( _fuelui.fillAmount >= 0.3f )
			{
				_fuelui.color = Color.yellow;
			}
			else if ( _fuelui.fillAmount >= 0.15f )
			{
				_fuelui.color = SSTools.orange;
			}
			else
			{
				_fuelui.color = Color.red;
			}
		}
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		if ( _speedui != null )
		{
            _speedui.text = Mathf.RoundToInt(drivetrain.FakeVeloKmh).ToString();
		}

        // Below speed 3 cruise cancels and reports false, and the return also skips distance, dirt
        // and grip for this step. Otherwise the gap to the target sets the throttle: a gap of 2
        // gives Lerp(0.1, 1, 0.5) = 0.55, a gap of 0 or less gives 0.1, and 4 or more gives 1.
        if ( _cruiseVelo > 0f )
        {
            if ( drivetrain.velo < 3f )
            {
                _cruiseVelo = 0f;
                if ( _cruiseStatusCallback != null )
                {
                    _cruiseStatusCallback(false);
                }
                return;
            }
            else
            {
                float dif = _cruiseVelo - drivetrain.velo;
                _cruiseThrottle = Mathf.Lerp(0.1f, 1f, dif / 4f);
            }
        }

		// Distance since the last step, also used to wipe dirt off below.
		float distance = (_transf.position - _prevPos).magnitude;
		_travelDistance += distance;
        _prevPos = _transf.position;
		
		// Each unit travelled removes 0.0001 dirt, so 1000 units take 0.1 off.
		_dirt -= distance * 0.0001f;
		_dirt = Mathf.Clamp01(_dirt);

		ApplyDirt();

		// Above 30 km/h the largest lateral slip of any wheel, clamped to 1 and halved, is applied
		// to every wheel. gripVelo grows with the excess speed: 80 km/h gives (80 - 30) * 0.001 =
		// 0.05.
		if ( drivetrain.FakeVeloKmh > 30f )
		{
			float _maxSlip = 0f;
			foreach ( Wheel w in _axles.allWheels )
			{
				float _lateralSlip = Mathf.Abs(w.lateralSlip);
				if ( _lateralSlip > _maxSlip ) 
				{ 
					_maxSlip = _lateralSlip;
				}
			}
			foreach ( Wheel w in _axles.allWheels )
			{
				w.gripSlip = Mathf.Clamp01(_maxSlip) * 0.5f;
				w.gripVelo = (drivetrain.FakeVeloKmh - 30f) * 0.001f;
			}
		}
	}

	/// <summary>
	/// Reads the player's raw input and then changes the gear and throttle outputs, using state set
	/// by PerformGearboxAction and SetCruiseControl.
	/// </summary>
	protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		_input.GetInput( out throttleInput, out brakeInput, out steerInput, out handbrakeInput);
        if ( _gear >= 0 )
        {
            // Changing between reverse and a forward gear above speed 1 grinds the gears and keeps
            // the current gear. For example, asking for first while reversing at speed 2 leaves
            // the vehicle in reverse.
            if ( drivetrain.gear == drivetrain.firstReverse )
            {
                if ( _gear >= drivetrain.first  && drivetrain.velo > 1f )
                {
                    drivetrain.grindGears = true;
                    targetGear = drivetrain.gear;
                }
                else
                {
                    targetGear = _gear;
                }
            }
            else if ( drivetrain.gear >= drivetrain.first )
            {
                if ( _gear == drivetrain.firstReverse && drivetrain.velo > 1f )
                {
                    drivetrain.grindGears = true;
                    targetGear = drivetrain.gear;
                }
                else
                {
                    targetGear = _gear;
                }
            }
            else
            {
                targetGear = _gear;
            }
            _gear = -1;
        }
        else
        {
            targetGear = drivetrain.gear;
        }

        // Once the drivetrain is in the target gear, the input's gear display is brought in line,
        // and the follow camera locks when orbited only while in reverse.
        if ( drivetrain.gear == targetGear && _input.Gear != drivetrain.gear )
        {
            _input.SetGear(drivetrain.gear);
            if ( drivetrain.gear == drivetrain.firstReverse )
            {
                CameraSmoothFollow camScript = CameraScript as CameraSmoothFollow;
                if ( camScript )
                {
                    camScript.LockWhenOrbited = true;
                }
            }
            else
            {
                CameraSmoothFollow camScript = CameraScript as CameraSmoothFollow;
                if ( camScript )
                {
                    camScript.LockWhenOrbited = false;
                }
            }
        }

        // With cruise on, braking above 0.2 lowers the target by 4 per second and turns cruise off
        // below 5; throttle above 0.9 raises it by 1 per second. The player's throttle is then
        // replaced by the cruise throttle.
        if ( _cruiseVelo > 0f )
        {
            if ( brakeInput > 0.2f )
            {
                _cruiseVelo -= 4f * Time.deltaTime;
                if ( _cruiseVelo < 5f )
                {
                    _cruiseVelo = 0f;
                    if ( _cruiseStatusCallback != null )
                    {
                        _cruiseStatusCallback(false);
                    }
                }
            }
            else if ( throttleInput > 0.9f )
            {
                _cruiseVelo += Time.deltaTime;
            }
            throttleInput = _cruiseThrottle;
        }
            
        // Clutch and engine start are not taken from the player; they are set to zero and false
        // here.
        clutchInput = 0f;
		startEngineInput = false;
	}

	/// <summary>
	/// Needs MainCamera from Awake, as it reads camera components from it before SetCamera and the
	/// gearbox setup run.
	/// </summary>
	public virtual void Initialize(VehicleProperties vp, PlayerInput input, int Cam, int gearbox)
	{
		_input = input;

		SteeringWheel wheel = GetComponentInChildren<SteeringWheel>();
		if ( wheel != null ) wheel.carController = this;

		TurnSignals signals = GetComponent<TurnSignals>();
		if ( signals )
		{
			signals.SetSignalsCallback(OnTurnSignals);
		}

		CameraFreeView c = MainCamera.GetComponent<CameraFreeView>();
		if ( c != null ) c.Controller = this;

		// A saved camera index past the end of DrivingCameras falls back to the first camera.
		if ( Cam >= DrivingCameras.Length )
		{
			Cam = 0;
		}

		_cam = SetCamera(Cam);
        Drivetrain _dt = GetComponent<Drivetrain>();

        SetProperties(vp);

        if ( vp.ID == 20 && gearbox > 1 )
        {
            gearbox = 1;
        }

        // Gearbox 0 keeps the drivetrain defaults, 1 turns off auto reverse, and 2 or more also
        // turns on the shifter and turns off automatic; vehicle ID 20 is capped at 1.
        if ( gearbox > 0 )
        {
            _dt.autoReverse = false;
        }
        if ( gearbox > 1 )
        {
            _dt.shifter = true;
        }
        if ( gearbox > 1 )
        {
            _dt.automatic = false;
        }

        // Starts in first gear and tells the input about the gearbox mode and gear so its display
        // matches.
        _dt.gear = _dt.first;
        _input.SetGearbox(gearbox, _dt);
        _input.SetGear(_dt.gear);
        // Binds the gearbox handler only when none is set, so an existing handler is kept.
        if ( input.GearboxAction == null )
        {
            input.GearboxAction = PerformGearboxAction;
        }

        _input.BindCallbacks(PerformDirLeftAction, PerformDirRightAction, PerformHornAction);

        _iw = IWManager.Instance;
        // On each reached route target, OnIWTargetReached moves the route on to the next target or
        // clears it.
        _iw.OnTargetReached += OnIWTargetReached;

        GetComponent<Rigidbody>().velocity = _transf.forward * 1f; // fix getting stuck
    }

    /// <summary>
    /// Copies engine, fuel, dirt, paint, wheel and accessory settings from the vehicle properties
    /// onto the drivetrain and renderers.
    /// </summary>
    public void SetProperties(VehicleProperties vp)
    {
        EngineProperties ep = vp.GetEngine(vp.ActiveEngine);
        WheelProperties wp = vp.GetWheel(vp.ActiveWheel);
        PaintProperties pp = vp.GetPaint();
        Drivetrain dt = GetComponent<Drivetrain>();

        dt.shiftTime = ep.ShiftTime;
        dt.SetTorqueCurve(ep.TorqueCurve, true);
        dt.fuelConsumptionAtConstantSpeed = ep.FuelConsumption;
        dt.CalcValues(1f, true);
        // The gear ratio array is reused when its length matches and is reallocated otherwise, so
        // CopyTo always has room.
        if ( dt.gearRatios.Length != ep.Gears.Length )
        {
            dt.gearRatios = new float[ep.Gears.Length];
        }
        ep.Gears.CopyTo(dt.gearRatios, 0);
        dt.finalDriveRatio = ep.FinalDrive;

        FuelTank ft = GetComponent<FuelTank>();
        if ( ft )
        {
            ft.tankCapacity = ep.Tank;
            ft.currentFuel = vp.Fuel;
        }

		// Set before SetPaint, because SetPaint writes _dirt into each new material.
		_dirt = vp.Dirt;

        SetPaint(pp);
        SetWheels(wp);
        SetAccessories(vp.Accessories);
    }

    /// <summary>
    /// args is an object array. If [0] is true, [1] is the gear index to select. If [0] is false, a
    /// positive [1] selects first from reverse or neutral, and any other value selects reverse from
    /// neutral or a forward gear. Other cases leave no request.
    /// </summary>
    protected void PerformGearboxAction(object args)
    {
        object[] _args = args as object[];
        if ( (bool)_args[0] )
        {
            _gear = (int) _args[1];
        }
        else
        {
            int _dir = (int) _args[1];
            if ( _dir > 0 )
            {
                if ( drivetrain.gear == drivetrain.firstReverse || drivetrain.gear == drivetrain.neutral )
                {
                    _gear = drivetrain.first;
                }
            }
            else if ( drivetrain.gear >= drivetrain.first || drivetrain.gear == drivetrain.neutral )
            {
                _gear = drivetrain.firstReverse;
            }
        }
    }

    /// <summary>
    /// Reads the reached index from [2] and the route length from [3]. For example, target 1 of 3
    /// moves on to target 2, while target 2 of 3 clears the route.
    /// </summary>
    private void OnIWTargetReached(object arg)
    {
        object[] _arg = arg as object[];
        int target = (int) _arg[2];
        int count = (int) _arg[3];
        Debug.Log("OnIWTargetReached: " + target + ", " + count);
        if ( target + 1 < count )
        {
            _iw.SetRouteTarget(target + 1);
        }
        else
        {
            _iw.ClearRoute();
        }
    }

    /// <summary>
    /// Passes three flags, [0] to [2], on to the input's turn light display.
    /// </summary>
    private void OnTurnSignals(object arg)
    {
        object[] _arg = arg as object[];
        _input.SetDirLights((bool) _arg[0], (bool) _arg[1], (bool) _arg[2]);
    }

	/// <summary>
	/// The horn loops while the button is held and stops on release; without a horn source nothing
	/// happens.
	/// </summary>
	private void PerformHornAction(object args)
	{
		bool _horn = (bool) args;

		if ( HornAudio )
		{
			if ( _horn )
			{
				HornAudio.loop = true;
				HornAudio.Play();
			}
			else
			{
				HornAudio.Stop();
			}
		}
	}

    /// <summary>
    /// Toggles the left signal and turns the right one off; the right-hand method below does the
    /// reverse.
    /// </summary>
    private void PerformDirLeftAction()
    {
        TurnSignals signals = GetComponent<TurnSignals>();
        if ( signals )
        {
            signals.SetDirLights(!signals.Left, false);
        }
    }

    private void PerformDirRightAction()
    {
        TurnSignals signals = GetComponent<TurnSignals>();
        if ( signals )
        {
            signals.SetDirLights(false, !signals.Right);
        }
    }

	/// <summary>
	/// Adds the amount as it is to the current fuel; with no tank nothing happens.
	/// </summary>
	public void AddFuel(float f)
	{
		if ( FuelTank != null )
		{
			FuelTank.currentFuel += f;
		}
	}

	/// <summary>
	/// Returns 0 when the vehicle has no fuel tank.
	/// </summary>
	public float GetFuelLevel()
	{
		if ( FuelTank != null )
		{
			return FuelTank.currentFuel;
		}
		return 0f;
	}

	public float GetFuelConsumed()
	{
		if ( FuelTank != null )
		{
			return FuelTank.FuelConsumed;
		}
		return 0f;
	}

	public void ResetFuelConsumed()
	{
		if ( FuelTank != null )
		{
			FuelTank.FuelConsumed = 0f;
		}
	}
	
	public int ActiveCamera
	{
		get { return _cam; }
	}

	/// <summary>
	/// The cycle used depends on the mode. Unloading cycles the unload cameras and a container in
	/// progress cycles the compactor cameras; both put the main camera at the chosen point.
	/// Otherwise the driving camera is applied through SetCamera.
	/// </summary>
	public virtual int ChangeCamera()
	{
        if ( _unloading )
        {
            if ( UnloadCameras == null || UnloadCameras.Length == 0 )
            {
                return 0;
            }
            // Wraps with modulo, so with three unload cameras, index 2 moves to 0.
            _unloadcam++;
            _unloadcam = _unloadcam % UnloadCameras.Length;
            MainCamera.transform.position = UnloadCameras[_unloadcam].position;
            MainCamera.transform.rotation = UnloadCameras[_unloadcam].rotation;
            if ( _rain )
            {
                _rain.SetCamraLocation(false);
            }
            return _unloadcam;
        }
        if ( _trash != null )
        {
            if ( CompactorCameras == null || CompactorCameras.Length == 0 )
            {
                return 0;
            }
            _compactorcam++;
            _compactorcam = _compactorcam % CompactorCameras.Length;
            MainCamera.transform.position = CompactorCameras[_compactorcam].position;
            MainCamera.transform.rotation = CompactorCameras[_compactorcam].rotation;
            if ( _rain )
            {
                _rain.SetCamraLocation(false);
            }
            return _compactorcam;
        }
        // With one driving camera or none, nothing changes and 0 is returned.
        if ( DrivingCameras.Length <= 1 )  
		{
			return 0;
		}
		_cam++;
		_cam = _cam % DrivingCameras.Length;
		SetCamera(_cam);
		if ( _rain )
		{
			_rain.SetCamraLocation(IsFirstPersonCamera());
		}
		return _cam;
	}

	/// <summary>
	/// Counts the camera set that ChangeCamera would cycle in the current mode.
	/// </summary>
	public virtual int GetMaxCameras() 
	{
        if ( _unloading )
        {
            return UnloadCameras.Length;
        }
        if ( _trash != null )
        {
            return CompactorCameras.Length;
        }
        return DrivingCameras.Length; 
    }

	/// <summary>
	/// Checks only the "FirstPersonCamera" tag, the free-view mode in SetCamera; loading and
	/// unloading views count as not first-person.
	/// </summary>
	public virtual bool IsFirstPersonCamera() 
	{ 
        if ( _trash != null || _unloading )
        {
            return false;
        }
        return DrivingCameras[_cam].tag == "FirstPersonCamera"; 
    }

    public virtual int GetActiveCamera() 
    { 
        if ( _unloading )
        {
            return _unloadcam;
        }
        if ( _trash != null )
        {
            return _compactorcam;
        }
        return _cam; 
    }

	/// <summary>
	/// Chooses the mode from the tag. "FirstPersonCamera" gives a free view parented to the
	/// vehicle, "FollowCamera" a follow camera with no parent, and any other tag a fixed mount,
	/// where "TopCamera" turns on the top follow. Interior objects appear for the free view and for
	/// "FirstPersonObjects". Returns Cam.
	/// </summary>
	public int SetCamera(int Cam)
	{
		CameraSmoothFollow followCamera = MainCamera.GetComponent<CameraSmoothFollow>();
		CameraFreeView freeViewCamera = MainCamera.GetComponent<CameraFreeView>();
		CameraTopFollow topCamera = MainCamera.GetComponent<CameraTopFollow>();

		bool _firstPerson = DrivingCameras[Cam].tag == "FirstPersonObjects";
		bool _freeView = DrivingCameras[Cam].tag == "FirstPersonCamera";
		bool _follow = !_freeView && DrivingCameras[Cam].tag == "FollowCamera";
		ActivateFirstPersonObjects(_freeView || _firstPerson);
		// Gives the flare that the top view removed back to each lit lamp.
		foreach ( GameObject g in Headlamps )
		{
			if ( g.activeSelf && _flare )
			{
				g.GetComponent<Light>().flare = _flare;
			}
		}

		
		if ( _freeView )
		{
			MainCamera = freeViewCamera;
			MainCamera.transform.parent = _transf;
			freeViewCamera.Target = DrivingCameras[Cam];
			freeViewCamera.enabled = true;
			followCamera.enabled = false;
			topCamera.enabled = false;
			freeViewCamera.Reset();
            return Cam;
		}
		else if ( _follow )
		{
			followCamera.enabled = true;
			freeViewCamera.enabled = false;
			topCamera.enabled = false;
			
			MainCamera = followCamera;
			MainCamera.transform.parent = null;
			CameraSettings s = DrivingCameras[Cam].GetComponent<CameraSettings>();
			followCamera.Target = _transf;
			// Follow distance and height come from the mount's local offset: localPosition (0, 3,
			// -8) gives distance 8 and height 3. The height ratio is 0.5 unless CameraSettings
			// gives one.
			followCamera.Distance = Mathf.Abs(DrivingCameras[Cam].localPosition.z);
			followCamera.Height = Mathf.Abs(DrivingCameras[Cam].localPosition.y);
			if ( s != null )
			{
				followCamera.TargetHeightRatio = s.HeightRatio;
			}
			else
			{
				followCamera.TargetHeightRatio = 0.5f;
			}
			followCamera.Reset();
            return Cam;
		}
		else
		{
			freeViewCamera.enabled = false;
			followCamera.enabled = false;
			
			// Copies the mount pose and parents the camera to the vehicle so it moves with it.
			MainCamera.transform.position = DrivingCameras[Cam].position;
			MainCamera.transform.rotation = DrivingCameras[Cam].rotation;
			MainCamera.transform.parent = _transf;
			if ( DrivingCameras[Cam].tag == "TopCamera" )
			{
				topCamera.enabled = true;
				// Keeps the first flare found and strips flares from every lit lamp while the top
				// view is active.
				foreach ( GameObject g in Headlamps )
				{
					if ( g.activeSelf )
					{
						if ( _flare == null )
						{
							_flare = g.GetComponent<Light>().flare;
						}
						g.GetComponent<Light>().flare = null;
					}
				}
				topCamera.Reset();
				MainCamera = topCamera;
			}
			else
			{
				topCamera.enabled = false;
			}
			return Cam;
		}
	}

	/// <summary>
	/// Interior objects are shown and exterior ones hidden when active, and the other way round
	/// when not; the dashboard needles follow the same flag.
	/// </summary>
	protected void ActivateFirstPersonObjects(bool active) 
    {
        foreach ( GameObject g in InteriorObjects )
        {
            g.SetActive(active);
        }
        foreach ( GameObject g in ExteriorObjects )
        {
            g.SetActive(!active);
        }
        if ( Dashboard )
        {
			Dashboard.ShowNeedles(active);
		}
		
		foreach ( Renderer r in ShadowCasters )
		{
			// Each shadow caster's parent must have a Renderer; the parent stops receiving shadows
			// while the interior view is active.
			Renderer pr = r.transform.parent.GetComponent<Renderer>();
			pr.receiveShadows = !active;
			r.enabled = !active;
		}
	}

	/// <summary>
	/// Rejects null, the current waypoint, or one facing 90 degrees or more away from the vehicle;
	/// for example, a waypoint pointing opposite, at 180 degrees, is rejected. Accepting one makes
	/// it the current waypoint.
	/// </summary>
	protected bool CheckValidWaypoint(TrafficWaypoint tw)
	{
		if ( tw == null ) return false;

		if ( tw == _currentWaypoint ) return false;

		float angle = Vector3.Angle(_transf.forward, tw.Transf.forward);
		if ( angle >= 90f ) return false;

		_currentWaypoint = tw;

		return true;
	}

	/// <summary>
	/// The only effect is the waypoint update inside CheckValidWaypoint.
	/// </summary>
	private void OnTriggerEnter(Collider col)
	{
		TrafficWaypoint _tw = col.GetComponent<TrafficWaypoint>();

		if ( !CheckValidWaypoint(_tw) ) return;
	}

	public void OnMapShift(Vector3 shift)
	{
		CameraSmoothFollow followCamera = MainCamera as CameraSmoothFollow;
		if ( followCamera )
		{
			followCamera.Reset();
		}
	}

	/// <summary>
	/// Flips the lamp at _beam and switches off every other lamp. The result is true only if a lamp
	/// ends up lit, so pressing it twice turns the lights on and then off.
	/// </summary>
	public bool ChangeHeadlights()
	{
		bool _on = false;
		for ( int i = 0; i < Headlamps.Length; ++i )
		{
			Headlamps[i].SetActive(!Headlamps[i].activeSelf && i == _beam);
			_on = _on || Headlamps[i].activeSelf;
		}
		return _on;
	}

	/// <summary>
	/// Turns the current beam off and the next one on, wrapping: with two lamps, index 1 moves to
	/// 0. The new beam is lit even if the lights were off.
	/// </summary>
	public int ChangeBeam()
	{
		Headlamps[_beam].SetActive(false);
		_beam = (_beam + 1) % Headlamps.Length;
		Headlamps[_beam].SetActive(true);
		return _beam;
	}

	/// <summary>
	/// Acts as a toggle. Cruise turns on only above speed 5, with the current speed as the target.
	/// The callback is kept so that later cancels in FixedUpdate and GetInput can report false.
	/// </summary>
	public void SetCruiseControl(SSTools.CallbackArg stateCallback)
    {
        if ( _cruiseVelo == 0f )
        {
            if ( drivetrain.velo > 5f )
            {
                _cruiseStatusCallback = stateCallback;
                _cruiseVelo = drivetrain.velo;
                if ( _cruiseStatusCallback != null )
                {
                    _cruiseStatusCallback(true);
                }
            }
        }
        else
        {
            _cruiseVelo = 0f;
            _cruiseThrottle = 0f;
            if ( _cruiseStatusCallback != null )
            {
                _cruiseStatusCallback(false);
            }
        }
    }

	/// <summary>
	/// Front wheels get the front mesh, rear and other axles the rear mesh. A second material fills
	/// slot 1, growing a one-slot list to two; without one, a two-slot list is cut to its first
	/// material.
	/// </summary>
	public void SetWheels(WheelProperties p)
	{
		if ( !p ) return;
		foreach ( Wheel wheel in _axles.frontAxle.wheels )
		{
			MeshFilter mf = wheel.model.GetComponentInChildren<MeshFilter>();
			mf.mesh = p.FrontMesh;
			if ( p.SecondMaterial != null )
			{
				Renderer rend = mf.GetComponent<Renderer>();
				Material[] old = rend.sharedMaterials;
				// The changed array is assigned back to sharedMaterials, because editing the
				// returned array alone does not reach the renderer.
				Material[] mats = old;
				if ( old.Length == 1 )
				{
					mats = new Material[2];
					mats[0] = old[0];
				}
				mats[1] = p.SecondMaterial;
				rend.sharedMaterials = mats;
			}
			else
			{
				Renderer rend = mf.GetComponent<Renderer>();
				Material[] old = rend.sharedMaterials;
				Material[] mats = old;
				if ( old.Length == 2 )
				{
					mats = new Material[1];
					mats[0] = old[0];
					rend.sharedMaterials = mats;
				}
			}
		}
		foreach ( Wheel wheel in _axles.rearAxle.wheels )
		{
			MeshFilter mf = wheel.model.GetComponentInChildren<MeshFilter>();
			mf.mesh = p.RearMesh;
			if ( p.SecondMaterial != null )
			{
				Renderer rend = mf.GetComponent<Renderer>();
				Material[] old = rend.sharedMaterials;
				Material[] mats = old;
				if ( old.Length == 1 )
				{
					mats = new Material[2];
					mats[0] = old[0];
				}
				mats[1] = p.SecondMaterial;
				rend.sharedMaterials = mats;
			}
			else
			{
				Renderer rend = mf.GetComponent<Renderer>();
				Material[] old = rend.sharedMaterials;
				Material[] mats = old;
				if ( old.Length == 2 )
				{
					mats = new Material[1];
					mats[0] = old[0];
					rend.sharedMaterials = mats;
				}
			}
		}
		foreach ( Axle axle in _axles.otherAxles )
		{
			foreach ( Wheel wheel in axle.wheels )
			{
				MeshFilter mf = wheel.model.GetComponentInChildren<MeshFilter>();
				mf.mesh = p.RearMesh;
				if ( p.SecondMaterial != null )
				{
					Renderer rend = mf.GetComponent<Renderer>();
					Material[] old = rend.sharedMaterials;
					Material[] mats = old;
					if ( old.Length == 1 )
					{
						mats = new Material[2];
						mats[0] = old[0];
					}
					mats[1] = p.SecondMaterial;
					rend.sharedMaterials = mats;
				}
				else
				{
					Renderer rend = mf.GetComponent<Renderer>();
					Material[] old = rend.sharedMaterials;
					Material[] mats = old;
					if ( old.Length == 2 )
					{
						mats = new Material[1];
						mats[0] = old[0];
						rend.sharedMaterials = mats;
					}
				}
			}
		}
	}

	/// <summary>
	/// The first paint target gets p.Mat and the rest get p.CompMat, each with the current dirt
	/// value written in.
	/// </summary>
	public void SetPaint(PaintProperties p)
	{
		if ( !p ) return;
		for ( int i = 0; i < PaintTargets.Length; ++i )
		{
            Renderer rend = PaintTargets[i];
			if ( rend )
			{
                Material [] mats = rend.sharedMaterials;
				mats[0] = i == 0 ? p.Mat : p.CompMat;
				mats[0].SetFloat(_dirtid, _dirt);
				rend.sharedMaterials = mats;
			}
		}
	}

	/// <summary>
	/// Writes _dirt into slot 0 of each paint target. These are shared materials, so other
	/// renderers using the same material show the same dirt.
	/// </summary>
	private void ApplyDirt()
	{
		for ( int i = 0; i < PaintTargets.Length; ++i )
		{
			Renderer rend = PaintTargets[i];
			if ( rend )
			{
				Material[] mats = rend.sharedMaterials;
				mats[0].SetFloat(_dirtid, _dirt);
				rend.sharedMaterials = mats;
			}
		}
	}

	/// <summary>
	/// The accessories array is indexed by the accessory type as an int, and an accessory is shown
	/// when its ID equals that entry. A shown exhaust accessory replaces Exhausts with its particle
	/// systems, inactive ones included.
	/// </summary>
	public void SetAccessories(int[] accessories)
	{
		foreach ( AccessoryProperties ap in Accessories )
		{
			bool _show = accessories[(int) ap.Type] == ap.ID;
			ap.Show(_show);
			if ( ap.Type == AccessoryProperties.AccessoryType.EXHAUST && _show )
			{
				ParticleSystem[] _exhausts = ap.gameObject.GetComponentsInChildren<ParticleSystem>(true);
				Exhausts = new ParticleSystem[_exhausts.Length];
                for ( int i = 0; i < _exhausts.Length; ++i )
                {
                    Exhausts[i] = _exhausts[i];
                }
			}
		}
	}

    /// <summary>
    /// Acts only when the flipper is idle in "Default": it triggers opening and turns on the beacon
    /// light.
    /// </summary>
    private void OnFlipper(object args)
    {
        AnimatorStateInfo si = Flipper.GetCurrentAnimatorStateInfo(0);
        if ( si.IsName("Default") )
        {
            Flipper.SetTrigger("Open");
            BeaconLight _bl = GetComponent<BeaconLight>();
            _bl.Activate(true);
        }
    }

    /// <summary>
    /// Runs only after OnFlipperDown has allowed it, and only from the idle state, so repeat calls
    /// do not restart the press.
    /// </summary>
    private void OnPress(object args)
    {
        if ( !_pressAvailable ) return;
        AnimatorStateInfo si = Press.GetCurrentAnimatorStateInfo(0);
        if ( si.IsName("Default") )
        {
            Press.SetTrigger("Open");
            HydraulicsAudio.volume = _ggm.Local.SoundFxVolume;
            HydraulicsAudio.Play();
        }
    }

    /// <summary>
    /// Marks the container as emptied, so the next OnFlipperDown starts the press; the sound uses
    /// the player's effects volume.
    /// </summary>
    public void OnFlipperOpen()
    {
        Debug.Log("OnFlipperOpen");
        _containerEmpty = true;
        FlipperAudio.volume = _ggm.Local.SoundFxVolume;
        FlipperAudio.Play();
    }

    /// <summary>
    /// With no attached container this does nothing; before the flipper has opened it only logs.
    /// </summary>
    public void OnFlipperDown()
    {
        if ( _trash == null ) return;

        if ( _containerEmpty)
        {
            Debug.Log("OnFlipperDown DONE");
            _pressAvailable = true;
            OnPress(null);
        }
        else
        {
            Debug.Log("OnFlipperDown");
        }
    }

    /// <summary>
    /// Bags are parented to the press, made kinematic and lose their colliders, so they move with
    /// it and do not collide on the way.
    /// </summary>
    public void OnPressGrabbed()
    {
        for ( int i = 0; i < _trash.TrashBags.Length; ++i )
        {
            _trash.TrashBags[i].transform.parent = Press.transform;
            _trash.TrashBags[i].isKinematic = true;
            _trash.TrashBags[i].GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// Clearing _trash returns camera selection to the driving cameras; the beacon and hydraulics
    /// stop.
    /// </summary>
    public void OnPressDone()
    {
        _ggm.OnTrashCompleted(_trash);
        _trash = null;
        BeaconLight _bl = GetComponent<BeaconLight>();
        _bl.Activate(false);
        HydraulicsAudio.Stop();
    }

    /// <summary>
    /// Restores the pose saved in AttachContainer and turns the camera script back on.
    /// </summary>
    public void OnCompactorEndTransition()
    {
        MainCamera.transform.position = _mainCameraPos;
        MainCamera.transform.rotation = _mainCameraRot;
        MainCamera.enabled = true;
        _ggm.UpdateUICamera();
    }

    /// <summary>
    /// Attaches the container at AttachPoint and hands its bags to physics. The camera pose is
    /// saved before the view moves to the current compactor camera, and the camera script is
    /// disabled so it does not move the camera back.
    /// </summary>
    public void AttachContainer(IWTrashContainer trash)
    {
        _trash = trash;
        _trash.Effect.SetActive(false);
        _containerEmpty = false;
        _pressAvailable = false;
        trash.Container.parent = AttachPoint;
        trash.Container.localPosition = Vector3.zero;
        trash.Container.localRotation = Quaternion.identity;
        trash.ContainerLid.isKinematic = false;
        for ( int i = 0; i < trash.TrashBags.Length; ++i )
        {
            trash.TrashBags[i].transform.parent = null;
            trash.TrashBags[i].isKinematic = false;
        }
        MainCamera.enabled = false;
        _mainCameraPos = MainCamera.transform.position;
        _mainCameraRot = MainCamera.transform.rotation;
        MainCamera.transform.position = CompactorCameras[_compactorcam].position;
        MainCamera.transform.rotation = CompactorCameras[_compactorcam].rotation;
        _ggm.UpdateUICamera();
    }

    public void StartLoad()
    {
        OnFlipper(null);
    }

    public void StartUnload()
    {
        // The rigidbody is made kinematic to hold the vehicle still, and the camera pose is saved
        // for OnUnloadEndTransition.
        if ( _unloading ) return; // already doing it

        _unloading = true;
        GetComponent<Rigidbody>().isKinematic = true;
        MainCamera.enabled = false;
        _mainCameraPos = MainCamera.transform.position;
        _mainCameraRot = MainCamera.transform.rotation;
        MainCamera.transform.position = UnloadCameras[_unloadcam].position;
        MainCamera.transform.rotation = UnloadCameras[_unloadcam].rotation;
        for ( int i = 0; i < _tbags.Length; ++i )
        {
            Transform tf = _tbags[i];
            tf.gameObject.SetActive(true);
        }
        Hatch.SetBool("Open", true);
        HydraulicsAudio.volume = LocalPlayer.Instance().SoundFxVolume;
        HydraulicsAudio.Play();
        _ggm.UpdateUICamera();
    }

    /// <summary>
    /// Bags are detached and made dynamic so they fall out of the opened container.
    /// </summary>
    public void OnHatchOpen()
    {
        Container.SetTrigger("Open");
        for ( int i = 0; i < _tbags.Length; ++i )
        {
            Transform tf = _tbags[i];
            tf.parent = null;
            tf.gameObject.SetActive(true);
            Rigidbody rb = tf.GetComponent<Rigidbody>();
            rb.isKinematic = false;
        }
        UnloadingAudio.volume = LocalPlayer.Instance().SoundFxVolume;
        UnloadingAudio.Play();
    }

    /// <summary>
    /// Starts closing the hatch; OnHatchClosed finishes the unload.
    /// </summary>
    public void OnContainerClosed()
    {
        Hatch.SetBool("Open", false);
    }

    /// <summary>
    /// Ends unloading. Each bag becomes kinematic, is parented back, hidden and returned to the
    /// pose recorded in Awake. The vehicle then becomes dynamic again.
    /// </summary>
    public void OnHatchClosed()
    {
        _unloading = false;
        HydraulicsAudio.Stop();
        GetComponent<Rigidbody>().isKinematic = false;
        for ( int i = 0; i < _tbags.Length; ++i )
        {
            Transform tf = _tbags[i];
            Rigidbody rb = tf.GetComponent<Rigidbody>();
            rb.isKinematic = true;
            tf.parent = TrashParent;
            tf.gameObject.SetActive(false);
            tf.localPosition = _trashPositions[i];
            tf.localRotation = _trashRotations[i];
        }
        _ggm.OnUnloadDone();
    }

    /// <summary>
    /// Restores the camera pose saved by StartUnload.
    /// </summary>
    public void OnUnloadEndTransition()
    {
        MainCamera.transform.position = _mainCameraPos;
        MainCamera.transform.rotation = _mainCameraRot;
        MainCamera.enabled = true;
        _ggm.UpdateUICamera();
    }
}
