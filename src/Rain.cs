/*
 * Tracks rain, pause, camera place and wipers. Each setter except SwitchWipers redraws: Outside
 * shows only while it is raining, not paused and the camera is outside, and Inside shows under the
 * same rain and pause rule with the camera inside. The wipers only toggle a flag.
 */
using UnityEngine;

public class Rain : MonoBehaviour
{
	public GameObject Outside;
	public GameObject Inside;

	private bool _raining;
	private bool _inside;
	private bool _paused;
	private bool _wipers;

	public void SetRaining(bool rain, bool inside)
	{
		_raining = rain;
		_inside = inside;
		ShowEffect();
	}

	public void SetCamraLocation(bool inside)
	{
		_inside = inside;
		ShowEffect();
	}

	public void Pause()
	{
		_paused = true;
		ShowEffect();
	}

	public void Resume()
	{
		_paused = false;
		ShowEffect();
	}

	public bool SwitchWipers()
	{
		_wipers = !_wipers;
		return _wipers;
	}

	private void ShowEffect()
	{
		bool _on = _raining && !_paused;
		Outside.SetActive(_on && !_inside);
		Inside.SetActive(_on && _inside);
	}
}
