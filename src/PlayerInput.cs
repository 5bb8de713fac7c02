/*
 * Holds the player's control values and routes button presses to callbacks the vehicle binds: gear
 * and direction requests go through GearboxAction, signals and the horn through BindCallbacks.
 * SetGearbox must come before SetGear, because SetGear reads the drivetrain's gear indices to
 * label the gear.
 */
using UnityEngine;
using System;

public class PlayerInput : MonoBehaviour
{
	public float Throttle;
	public float Brake;
	public float Steer;
	public float Handbrake;
	public int Gear = -1;
	public int Gearbox;
	public UILabel GearLabel;
	public GameObject LeftArrow;
	public GameObject RightArrow;
	public SSTools.CallbackArg GearboxAction;

	private Drivetrain _drivetrain;
	private Action _left;
	private Action _right;
	private SSTools.CallbackArg _horn;

	public void GetInput(out float throttle, out float brake, out float steer, out float handbrake)
	{
		throttle = Throttle;
		brake = Brake;
		steer = Steer;
		handbrake = Handbrake;
	}

	public void SetGearbox(int gearbox, Drivetrain dt)
	{
		Gearbox = gearbox;
		_drivetrain = dt;
	}

	public void SetGear(int gear)
	{
		Gear = gear;
		if ( gear == _drivetrain.firstReverse )
		{
			GearLabel.text = "R";
		}
		else if ( gear == _drivetrain.neutral )
		{
			GearLabel.text = "N";
		}
		else
		{
			// Forward gears count from first, so gear first + 1 reads "2".
			GearLabel.text = (gear - _drivetrain.first + 1).ToString();
		}
	}

	public void BindCallbacks(Action left, Action right, SSTools.CallbackArg horn)
	{
		_left = left;
		_right = right;
		_horn = horn;
	}

	public void OnLeft()
	{
		_left();
	}

	public void OnRight()
	{
		_right();
	}

	public void OnHorn(bool pressed)
	{
		_horn(pressed);
	}

	public void OnGear(int gear)
	{
		// The payload {true, gear} picks a gear and {false, dir} a direction; with GearboxAction
		// unset, the call throws NullReferenceException.
		GearboxAction(new object[] { true, gear });
	}

	public void OnDirection(int dir)
	{
		GearboxAction(new object[] { false, dir });
	}

	public void SetDirLights(bool left, bool right, bool lit)
	{
		// An arrow shows only while its side is on and the lamp is lit.
		LeftArrow.SetActive(left && lit);
		RightArrow.SetActive(right && lit);
	}
}
