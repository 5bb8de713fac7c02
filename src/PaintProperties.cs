/*
 * Paint asset holding the two materials Mat and CompMat.
 */
using UnityEngine;

public class PaintProperties : ScriptableObject
{
	public Material Mat;
	public Material CompMat;
}
