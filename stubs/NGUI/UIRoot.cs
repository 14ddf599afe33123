// Stand-in for NGUI's UIRoot, written from this project's callers; not NGUI's code.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	// true: the UI height follows Screen.height (clamped); false: it is manualHeight.
	public bool automatic = true;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	// The virtual height the UI is laid out for.
	public int activeHeight
	{
		get
		{
			if (!automatic) return manualHeight;
			return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
		}
	}
}
