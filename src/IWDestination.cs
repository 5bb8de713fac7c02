/*
 * Reports any trigger entry to the route manager's static instance.
 */
using UnityEngine;

public class IWDestination : MonoBehaviour
{
	private void OnTriggerEnter(Collider col)
	{
		IWManager.Instance.OnDestinationReached(this);
	}
}
