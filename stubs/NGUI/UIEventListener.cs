// Stand-in for NGUI's UIEventListener, written from this project's callers; not NGUI's code.
using UnityEngine;

// Turns the NGUI messages a GameObject receives (OnClick, OnPress, ...) into delegate calls.
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	/// <summary>
	/// Fewer delegates than NGUI's UIEventListener, which also offers onSubmit, onDrop and more.
	/// </summary>
	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public BoolDelegate onHover;
	public BoolDelegate onSelect;
	public VectorDelegate onDrag;

	// The listener of the object, added on first use.
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null) onPress(gameObject, isPressed);
	}

	void OnHover(bool isOver)
	{
		if (onHover != null) onHover(gameObject, isOver);
	}

	void OnSelect(bool selected)
	{
		if (onSelect != null) onSelect(gameObject, selected);
	}

	void OnDrag(Vector2 delta)
	{
		if (onDrag != null) onDrag(gameObject, delta);
	}
}
