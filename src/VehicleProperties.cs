/*
 * Vehicle setup asset: the engines, wheel sets and paints on offer, the active index of each,
 * starting fuel, dirt and accessory picks.
 */
using UnityEngine;

public class VehicleProperties : ScriptableObject
{
	public int ID;
	public EngineProperties[] Engines;
	public WheelProperties[] Wheels;
	public PaintProperties[] Paints;
	public int ActiveEngine;
	public int ActiveWheel;
	public int ActivePaint;
	public float Fuel;
	public float Dirt;
	// The chosen accessory ID, indexed by accessory type.
	public int[] Accessories;

	/// <summary>
	/// Indices are not checked, so an index out of range throws.
	/// </summary>
	public EngineProperties GetEngine(int i)
	{
		return Engines[i];
	}

	public WheelProperties GetWheel(int i)
	{
		return Wheels[i];
	}

	public PaintProperties GetPaint()
	{
		return Paints[ActivePaint];
	}
}
