// Stand-in for NGUI's UICheckbox, written from this project's callers; not NGUI's code.
using UnityEngine;

// A toggle. A click (the "OnClick" message) flips it. Each change shows or hides checkSprite, sends
// functionName to eventReceiver with the new state (bool) and calls onStateChange.
public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	// The checkbox whose change is being reported.
	public static UICheckbox current;

	public UISprite checkSprite;
	public bool startsChecked = true;
	// Checkboxes under the same root form a radio group: checking one unchecks the others.
	public Transform radioButtonRoot;
	// In a radio group, whether the checked one may be unchecked by a click.
	public bool optionCanBeNone = false;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	bool mChecked = true;
	bool mStarted = false;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value);
		}
	}

	void Start()
	{
		// A value set before Start (the scene or another Awake/Start) wins: it was stored in startsChecked.
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mChecked == state) return;

		if (radioButtonRoot != null && state)
		{
			UICheckbox[] group = radioButtonRoot.GetComponentsInChildren<UICheckbox>(true);
			foreach (UICheckbox other in group)
			{
				if (other != this && other.radioButtonRoot == radioButtonRoot) other.Set(false);
			}
		}

		mChecked = state;
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;

		current = this;
		if (onStateChange != null) onStateChange(mChecked);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		current = null;
	}
}
