/*
 * Per-mount camera setting: a height ratio, 0.5 unless set.
 */
using UnityEngine;

public class CameraSettings : MonoBehaviour
{
	public float HeightRatio = 0.5f;
}
