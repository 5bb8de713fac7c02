/*
 * Keeps the most recently awoken game manager as a static instance.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	private static GameManager _instance;

	public static GameManager Instance()
	{
		return _instance;
	}

	protected virtual void Awake()
	{
		_instance = this;
	}
}
