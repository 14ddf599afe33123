// Stand-in for NGUI's UIButton, written from this project's callers; not NGUI's code.
using UnityEngine;

// A clickable widget. Clicks reach the GameObject as the "OnClick" message (the host sends it, as NGUI's
// camera does when the collider is hit); UIEventListener and the game's own OnClick() methods receive it.
public class UIButton : MonoBehaviour
{
	// Used only when the object has no collider.
	bool mEnabledWithoutCollider = true;

	// A button can be clicked while its collider is enabled: this reads and switches the collider
	// (`collider.enabled`). Without a collider the value is simply kept.
	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			if (col != null) return col.enabled;
			return mEnabledWithoutCollider;
		}
		set
		{
			Collider col = collider;
			if (col != null) col.enabled = value;
			else mEnabledWithoutCollider = value;
		}
	}
}
