/*
 * Shakes the camera's look-at target and fades a screen blur after explosions or other hits.
 * StartShake scales the shake by distance (BaseShakeAmount divided by distance, capped at
 * MaxShake) and sets the blur strength and duration from the same distance, while SimpleShake uses
 * a given amount with full blur. The Shake coroutine jitters TP_Camera's TargetLookAt every 0.05 s
 * while the amount decays at random, and Update fades the blur over the timer set by InitBlur.
 * Awake needs TP_Camera.Instance to exist already.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour {
	
	public static CameraShake Instance;
	
	private Transform myTransform;
	private Vector3 startPosition;
	
	//explosionShake settings:
	public float BaseShakeAmount = 40f;
	public float MinShake = 0.2f;
	public float MaxShake = 2.5f;
	public float MaxDistance = 35;
	public float AttenuationModifier = 0.3f;
	
	// blur:
	private bool m_isShaking;
	private float m_blurAmount;
	public float minBlurAmount = 0.1f;
	public float maxBlurAmount = 2.3f;
	private float m_explosionTimer;
	private float m_explosionTime = 1.2f;
	public float minBlurTime = 0.5f;
	public float maxBlurTime = 2f;
	
	void Awake()
	{
		Instance = this;
		myTransform = transform;
		// Captured once here; every shake step resets to this position, so overlapping shakes
		// cannot make the target drift.
		startPosition = TP_Camera.Instance.TargetLookAt.localPosition;
	}
	
	void Start()
	{
		m_isShaking = false;
		m_blurAmount = 0;
		Player_ScreenFX.instance.blurEffect.blurAmount = m_blurAmount;
	}
	
	void Update()
	{
		if(m_isShaking)
		{
			// check to see if we're out of time
			if(m_explosionTimer < 0)
			{
				m_isShaking = false;
				m_blurAmount = 0;
				Player_ScreenFX.instance.blurEffect.blurAmount = m_blurAmount;
				return;
			}
			
			// The factor 1 - timer/time rises from 0 to 1, so the blur falls to zero: with time
			// 1.2 and timer 0.6 it is half of m_blurAmount.
			Player_ScreenFX.instance.blurEffect.blurAmount = Mathf.Lerp(m_blurAmount, 0, 1 - m_explosionTimer/m_explosionTime);
			m_explosionTimer -= Time.deltaTime;	
		}
	}

	
	public void StartShake(Vector3 ExplosionPosition)
	{
		float distance = Vector3.Distance(ExplosionPosition, myTransform.position);
		
		// With the default 40, distance 20 gives 2 and distance 10 gives 4, which is capped to
		// 2.5; distance 0 gives infinity, also capped.
		float shakeAmount = BaseShakeAmount/distance;
		
		// Init blur:
		InitBlur(distance);

		
		if(shakeAmount > MaxShake)
			shakeAmount = MaxShake;
		
		// Blur has already started whatever the result here. With the defaults, distance 35 still
		// gives about 1.14, so MaxDistance is the check that usually stops far shakes.
		if(shakeAmount > MinShake && distance < MaxDistance)
			StartCoroutine(Shake(shakeAmount, 0.5f));
		
	}


	public void SimpleShake(float amount)
	{
		StartCoroutine(Shake(amount, AttenuationModifier));
		InitBlur();
	}
		
	IEnumerator Shake(float startShakeAmount, float attenuation)
	{
		float shakeAmount = startShakeAmount;
		while(shakeAmount > MinShake)
		{
			TP_Camera.Instance.TargetLookAt.position = TP_Camera.Instance.TargetLookAt.position + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount)*0.8f, 0);
			// Each step subtracts a random fraction of attenuation; with 0.5 the average drop is
			// 0.25, so 2.5 takes about nine steps to fall below 0.2.
			shakeAmount -=  Random.value * attenuation;
			yield return new WaitForSeconds(0.05f);
			TP_Camera.Instance.TargetLookAt.localPosition = startPosition;
		}
		TP_Camera.Instance.TargetLookAt.localPosition = startPosition;
	}
	
	// Simple blur init:
	private void InitBlur()
	{
		m_blurAmount = maxBlurAmount;
		m_explosionTime = maxBlurTime;
		m_explosionTimer = m_explosionTime;
		m_isShaking = true;
	}
	
	// Simple blur init, with distance:
	private void InitBlur(float distance)
	{
		// The clamped distance maps 0 to MaxDistance onto full to minimum blur: at 17.5 of 35 the
		// blur is 1.2 and the time is 1.25 s.
		m_blurAmount = Mathf.Lerp(maxBlurAmount, minBlurAmount, Mathf.Clamp(distance, 0, MaxDistance)/MaxDistance);
		m_explosionTime = Mathf.Lerp(maxBlurTime, minBlurTime, Mathf.Clamp(distance, 0, MaxDistance)/MaxDistance);
		m_explosionTimer = m_explosionTime;
		m_isShaking = true;
	}
	
}
