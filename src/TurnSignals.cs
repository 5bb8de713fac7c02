/*
 * Blinks the side lamps. SetDirLights picks the sides, lights them and restarts the timer; Update
 * flips the lit state once half a second has built up while a side is on. Each redraw passes
 * {left, right, lit} to the callback.
 */
using UnityEngine;

public class TurnSignals : MonoBehaviour
{
	public bool Left;
	public bool Right;
	public GameObject LeftLamp;
	public GameObject RightLamp;

	private SSTools.CallbackArg _callback;
	private bool _lit;
	private float _time;

	public void SetSignalsCallback(SSTools.CallbackArg cb)
	{
		_callback = cb;
	}

	public void SetDirLights(bool left, bool right)
	{
		Left = left;
		Right = right;
		_lit = true;
		_time = 0f;
		ShowLamps();
	}

	// The lamps of the sides that are on blink every half second.
	private void Update()
	{
		if ( !Left && !Right ) return;
		_time += Time.deltaTime;
		if ( _time >= 0.5f )
		{
			// Subtracting keeps the leftover time, so a 0.7 s frame leaves 0.2 toward the next
			// flip.
			_time -= 0.5f;
			_lit = !_lit;
			ShowLamps();
		}
	}

	private void ShowLamps()
	{
		LeftLamp.SetActive(Left && _lit);
		RightLamp.SetActive(Right && _lit);
		if ( _callback != null )
		{
			_callback(new object[] { Left, Right, _lit });
		}
	}
}
