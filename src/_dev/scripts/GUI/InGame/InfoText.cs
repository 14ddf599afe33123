/*
 * Shows one notification at a time. The first message plays the scale tween forward, and when that
 * tween finishes it plays it back in reverse. A coroutine waits delayBetweenMessages seconds,
 * clears IsActive and shows the next queued message. Messages that arrive while one is active are
 * queued in arrival order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class InfoText : MonoBehaviour {

	public static InfoText Instance;

	public UILabel textLabel;
	TweenScale _tweenScale;
	
	public float delayBetweenMessages = 2.0f;
	
	public bool IsActive {get;set;}
	
	List<string> queue;
	
	void Awake ()
	{
		Instance = this;
		
		queue = new List<string>();
		
		
		_tweenScale = textLabel.GetComponent<TweenScale>();
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void ShowNotification(string text)
	{
		if(!IsActive)
		{
			_tweenScale.Play(true);
			// The tween calls the method with this name when it finishes, which reverses the
			// scale.
			_tweenScale.callWhenFinished = "OnTweenScaleFinished";
			
			textLabel.text = text;
			IsActive = true;
			StartCoroutine(StartFade(delayBetweenMessages));
		}
		else
		{
			queue.Add(text);
		}
	}
	
	void OnTweenScaleFinished ()
	{
		_tweenScale.Play(false);
	}
	
	IEnumerator StartFade(float delay)
	{
		yield return new WaitForSeconds(delay);
		_tweenScale.enabled = false;
		IsActive = false;
		
		if(queue.Count > 0)
		{
			// IsActive was just cleared, so ShowNotification displays queue[0] instead of queueing
			// it again; only then is the entry removed.
			ShowNotification(queue[0]);
			queue.RemoveAt(0);
		}
	}
	
	
	
	public void EnableLabel()
	{
		textLabel.enabled = true;	
	}
	
	public void DisableLabel()
	{
		textLabel.enabled = false;
	}

}
