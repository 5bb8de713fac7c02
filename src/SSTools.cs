/*
 * Shared helpers: a one-argument callback type, two colours, a bounding box over renderers and a
 * culture-independent float conversion.
 */
using UnityEngine;
using System;
using System.Globalization;

public static class SSTools
{
	public delegate void CallbackArg(object arg);

	public static Color darkgreen = new Color(0f, 0.5f, 0f);
	public static Color orange = new Color(1f, 0.5f, 0f);

	public static Bounds CalculateBounds(GameObject go)
	{
		// Inactive children count too, so hidden parts still widen the box.
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
		if ( renderers.Length == 0 )
		{
			// With no renderers, the result is an empty box at the object's position.
			return new Bounds(go.transform.position, Vector3.zero);
		}
		Bounds b = renderers[0].bounds;
		for ( int i = 1; i < renderers.Length; ++i )
		{
			b.Encapsulate(renderers[i].bounds);
		}
		return b;
	}

	// Saved state comes back as double, long or string.
	public static float ToFloat(this object o)
	{
		// The invariant culture makes a string like "1.5" read the same in any locale.
		return Convert.ToSingle(o, CultureInfo.InvariantCulture);
	}
}
