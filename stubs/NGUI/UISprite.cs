// Stand-in for NGUI's UISprite, written from this project's callers; not NGUI's code.
using UnityEngine;

public class UISprite : UIWidget
{
	// Name of the sprite in its atlas (set by the scene).
	public string spriteName = "";

	float mFillAmount = 1f;

	// How much of the sprite is shown, 0..1 (filled sprites).
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
