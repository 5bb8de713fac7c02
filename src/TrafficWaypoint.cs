/*
 * Waypoint marker exposing its transform as Transf.
 */
using UnityEngine;

public class TrafficWaypoint : MonoBehaviour
{
	public Transform Transf
	{
		get { return transform; }
	}
}
