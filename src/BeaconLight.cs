/*
 * Switches every beacon light object on or off together.
 */
using UnityEngine;

public class BeaconLight : MonoBehaviour
{
	public GameObject[] Lights;

	public void Activate(bool active)
	{
		foreach ( GameObject g in Lights )
		{
			g.SetActive(active);
		}
	}
}
