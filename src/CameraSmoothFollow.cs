using UnityEngine;

public class CameraSmoothFollow : MonoBehaviour
{
	public bool LockWhenOrbited;
	public Transform Target;
	public float Distance;
	public float Height;
	public float TargetHeightRatio;

	// Puts the camera Distance behind and Height above the target at once.
	public void Reset()
	{
		transform.position = Target.position - Target.forward * Distance + new Vector3(0f, Height, 0f);
		transform.rotation = Target.rotation;
	}

	private void LateUpdate()
	{
		if ( Target )
		{
			Reset();
		}
	}
}
