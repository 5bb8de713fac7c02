using UnityEngine;

public class CameraTopFollow : MonoBehaviour
{
	// Turns the camera to look straight down, keeping its heading.
	public void Reset()
	{
		transform.rotation = Quaternion.Euler(90f, transform.eulerAngles.y, 0f);
	}
}
