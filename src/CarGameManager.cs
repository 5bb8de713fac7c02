/*
 * Game manager that also holds the main camera object.
 */
using UnityEngine;

public class CarGameManager : GameManager
{
	public GameObject MainCamera;
}
