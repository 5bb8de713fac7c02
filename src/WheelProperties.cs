/*
 * Wheel set asset: front and rear meshes and a second material.
 */
using UnityEngine;

public class WheelProperties : ScriptableObject
{
	public Mesh FrontMesh;
	public Mesh RearMesh;
	public Material SecondMaterial;
}
