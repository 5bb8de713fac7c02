/*
 * Tags an accessory object with its type and ID, and Show switches the object on or off.
 */
using UnityEngine;

public class AccessoryProperties : MonoBehaviour
{
	public enum AccessoryType
	{
		EXHAUST
	}

	public AccessoryType Type;
	public int ID;

	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}
}
