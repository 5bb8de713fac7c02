using UnityEngine;

public class GameMenuHelper : MonoBehaviour
{
	public static GameMenuHelper Instance;

	// The fuel gauge; its parent is the fuel panel.
	public UISprite Fuel;
	public UILabel Speed;
	public UILabel Camera;

	private void Awake()
	{
		Instance = this;
	}
}
