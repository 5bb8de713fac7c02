// Stand-in for the vehicle physics package the truck derives from (not the package): its
// fields and calls only, with no simulation. The host sets velo and rpm as the physics would.
using UnityEngine;

public abstract class CarController : MonoBehaviour
{
	protected Drivetrain drivetrain;
	public float throttle;

	protected virtual void Awake()
	{
		drivetrain = GetComponent<Drivetrain>();
	}

	protected virtual void Start()
	{
	}

	// Asks for the input each frame, keeps the throttle and puts the drivetrain in the gear asked.
	protected virtual void Update()
	{
		int targetGear;
		GetInput(out throttle, out _, out _, out _, out _, out _, out targetGear);
		drivetrain.gear = targetGear;
	}

	protected virtual void FixedUpdate()
	{
	}

	protected abstract void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear);
}

public class Drivetrain : MonoBehaviour
{
	public float velo;
	public float rpm;
	public int gear = 1;
	public int firstReverse = 0;
	public int neutral = 1;
	public int first = 2;
	public bool grindGears;
	public FuelTank[] fuelTanks = new FuelTank[0];
	public bool autoReverse = true;
	public bool shifter;
	public bool automatic = true;
	public float shiftTime;
	public float fuelConsumptionAtConstantSpeed;
	public float[] gearRatios = new float[0];
	public float finalDriveRatio;
	public float[] torqueCurve;

	public float FakeVeloKmh
	{
		get { return velo * 3.6f; }
	}

	public void SetTorqueCurve(float[] curve, bool recalculate)
	{
		torqueCurve = curve;
	}

	public void CalcValues(float factor, bool recalculate)
	{
	}
}

public class FuelTank : MonoBehaviour
{
	public float tankCapacity;
	public float currentFuel;
	public float FuelConsumed;
}

public class Axle
{
	public Wheel[] wheels = new Wheel[0];
}

public class Axles : MonoBehaviour
{
	public Axle frontAxle = new Axle();
	public Axle rearAxle = new Axle();
	public Axle[] otherAxles = new Axle[0];
	public Wheel[] allWheels = new Wheel[0];
}

public class Wheel : MonoBehaviour
{
	public float lateralSlip;
	public float gripSlip;
	public float gripVelo;
	public GameObject model;
}

public class SteeringWheel : MonoBehaviour
{
	public CarController carController;
}
