/*
 * Holds the current route and target index, and raises OnTargetReached when the targeted
 * destination is entered. It never moves Target itself; only SetRouteTarget and ClearRoute do.
 */
using UnityEngine;

public class IWManager : MonoBehaviour
{
	public class IWRouteData
	{
		public IWDestination[] Targets;
	}

	public static IWManager Instance;

	public IWRouteData Route;
	public int Target = -1;

	// Raised with {destination, route, target index, target count}.
	public event SSTools.CallbackArg OnTargetReached;

	private void Awake()
	{
		Instance = this;
	}

	public void SetRouteTarget(int i)
	{
		Target = i;
	}

	public void ClearRoute()
	{
		Route = null;
		Target = -1;
	}

	public void OnDestinationReached(IWDestination destination)
	{
		// Nothing happens with no route, a target below zero, or another destination: with Target
		// 0, only Targets[0] counts.
		if ( Route == null || Target < 0 || Route.Targets[Target] != destination ) return;
		if ( OnTargetReached != null )
		{
			OnTargetReached(new object[] { destination, Route, Target, Route.Targets.Length });
		}
	}
}
