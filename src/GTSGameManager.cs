/*
 * Truck game manager: Start hands the vehicle its properties, input and the local player's camera
 * and gearbox choices, and it counts completed containers until an unload resets the count.
 */
using UnityEngine;

public class GTSGameManager : CarGameManager
{
	public VehicleInputManager Vehicle;
	public VehicleProperties Properties;
	public PlayerInput Input;
	public int TrashCount;

	public LocalPlayer Local
	{
		get { return LocalPlayer.Instance(); }
	}

	private void Start()
	{
		Vehicle.Initialize(Properties, Input, Local.Camera, Local.Gearbox);
	}

	public void OnTrashCompleted(IWTrashContainer trash)
	{
		++TrashCount;
		trash.Container.parent = null;
	}

	public void OnUnloadDone()
	{
		TrashCount = 0;
	}

	public void UpdateUICamera()
	{
		// Shows the active camera counted from one, so index 0 of 4 cameras reads 1/4.
		GameMenuHelper.Instance.Camera.text = (Vehicle.GetActiveCamera() + 1) + "/" + Vehicle.GetMaxCameras();
	}
}
