// Stand-in for NGUI's TweenColor, written from this project's callers; not NGUI's code.
using UnityEngine;

// Tweens the color of the UIWidget on the same object (else its Light, else its renderer's material).
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	// The color of the target.
	public Color color
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) return widget.color;
			Light lt = GetComponent<Light>();
			if (lt != null) return lt.color;
			Renderer ren = GetComponent<Renderer>();
			if (ren != null) return ren.material.color;
			return Color.black;
		}
		set
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) { widget.color = value; return; }
			Light lt = GetComponent<Light>();
			if (lt != null) { lt.color = value; return; }
			Renderer ren = GetComponent<Renderer>();
			if (ren != null) ren.material.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		color = Color.Lerp(from, to, factor);
	}
}
