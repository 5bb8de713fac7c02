/*
 * Engine asset: shift time, torque curve, fuel use, gears, tank.
 */
using UnityEngine;

public class EngineProperties : ScriptableObject
{
	public float ShiftTime;
	public float[] TorqueCurve;
	public float FuelConsumption;
	public float[] Gears;
	public float FinalDrive;
	public float Tank;
}
