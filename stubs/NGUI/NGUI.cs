// Stand-in for the HUD widget library (not the library): the sprite and label fields the
// game sets. Nothing is drawn.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public float fillAmount;
	public Color color;
}

public class UILabel : MonoBehaviour
{
	public string text;
	public Color color;
}
