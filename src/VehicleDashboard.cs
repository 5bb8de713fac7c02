/*
 * Shows or hides every dashboard needle together.
 */
using UnityEngine;

public class VehicleDashboard : MonoBehaviour
{
	public GameObject[] Needles;

	public void ShowNeedles(bool show)
	{
		foreach ( GameObject g in Needles )
		{
			g.SetActive(show);
		}
	}
}
