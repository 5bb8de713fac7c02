/*
 * Holds a target whose pose Reset copies onto the camera at once.
 */
using UnityEngine;

public class CameraFreeView : MonoBehaviour
{
	public CarController Controller;
	public Transform Target;

	public void Reset()
	{
		transform.position = Target.position;
		transform.rotation = Target.rotation;
	}
}
