// Stand-in for NGUI's UISlider, written from this project's callers; not NGUI's code.
using UnityEngine;

// A value 0..1 (snapped to numberOfSteps when > 1). Each change updates the foreground (a UISprite's
// fillAmount, or the x scale of the foreground transform), sends functionName to eventReceiver with the
// value (float) and calls onValueChange.
public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	// The slider whose change is being reported.
	public static UISlider current;

	public Transform foreground;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps = 0;
	public OnValueChange onValueChange;
	// Value as the scene stores it (before steps).
	public float rawValue = 1f;

	bool mInitDone = false;
	float mFullScaleX = 1f;
	float mShown = -1f;

	public float sliderValue
	{
		get { return Stepped(rawValue); }
		set { Set(value, false); }
	}

	void Awake()
	{
		Init();
	}

	void Start()
	{
		Set(rawValue, true);
	}

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (foreground != null && foreground.GetComponent<UISprite>() == null) mFullScaleX = foreground.localScale.x;
	}

	float Stepped(float val)
	{
		val = Mathf.Clamp01(val);
		if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
		return val;
	}

	void Set(float input, bool force)
	{
		Init();
		float before = Stepped(rawValue);
		rawValue = Mathf.Clamp01(input);
		float val = Stepped(rawValue);
		if (!force && val == before && val == mShown) return;
		mShown = val;

		if (foreground != null)
		{
			UISprite sprite = foreground.GetComponent<UISprite>();
			if (sprite != null) sprite.fillAmount = val;
			else
			{
				Vector3 s = foreground.localScale;
				foreground.localScale = new Vector3(mFullScaleX * val, s.y, s.z);
			}
		}

		current = this;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
		if (onValueChange != null) onValueChange(val);
		current = null;
	}
}
