// Stand-in for NGUI's UITweener (base of TweenColor and TweenScale), written from this project's callers; not NGUI's code.
using UnityEngine;

// While enabled, moves its factor from 0 to 1 over `duration` seconds (or back, after Play(false)), by real
// time when ignoreTimeScale (the default) or by Time.deltaTime otherwise, and applies it with Sample.
// Style Once: at the end it calls onFinished, sends callWhenFinished to eventReceiver (with this tweener as
// argument, DontRequireReceiver) and disables itself, unless one of those calls changed the direction.
public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public delegate void OnFinished(UITweener tween);

	// The tweener whose end is being reported.
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	float mFactor = 0f;
	float mDirection = 1f;
	bool mStarted = false;
	float mDelayLeft = 0f;
	float mLastRealTime = 0f;

	// Change of the factor per second, negative when playing backwards.
	public float amountPerDelta
	{
		get { return (duration > 0f ? 1f / duration : 1000f) * mDirection; }
	}

	protected virtual void OnEnable()
	{
		mLastRealTime = Time.realtimeSinceStartup;
	}

	protected virtual void Update()
	{
		float delta;
		if (ignoreTimeScale)
		{
			float now = Time.realtimeSinceStartup;
			delta = Mathf.Clamp(now - mLastRealTime, 0f, 1f);
			mLastRealTime = now;
		}
		else delta = Time.deltaTime;

		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		float step = amountPerDelta;
		mFactor += step * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mDirection = -mDirection;
			}
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);

			current = this;
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			current = null;

			// Stop unless a callback sent it the other way (Play(false) from OnFinished, for example).
			if ((mFactor == 1f && mDirection > 0f) || (mFactor == 0f && mDirection < 0f)) enabled = false;
		}
		else Sample(mFactor, false);
	}

	// Applies the tween at factor (0..1) through the easing method.
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn: val = val * val; break;
			case Method.EaseOut: val = 1f - (1f - val) * (1f - val); break;
			case Method.EaseInOut: val = val * val * (3f - 2f * val); break;
			case Method.BounceIn: val = 1f - Bounce(1f - val); break;
			case Method.BounceOut: val = Bounce(val); break;
		}
		OnUpdate(val, isFinished);
	}

	static float Bounce(float t)
	{
		// Three shrinking parabolic hops reaching 1 at t = 1.
		if (t < 0.5f) return 4f * t * t;
		if (t < 0.85f) { float u = (t - 0.675f) / 0.175f; return 1f - 0.25f * (1f - u * u); }
		float v = (t - 0.925f) / 0.075f;
		return 1f - 0.06f * (1f - v * v);
	}

	// Plays forward (factor towards 1) or backwards (towards 0) from where it is.
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	// Back to the start of the current direction (0 forward, 1 backwards), applied at once.
	public void Reset()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
