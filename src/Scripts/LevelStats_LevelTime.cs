/*
 * Animates a label that shows the level time as hours:minutes:seconds. Init shows the full time at
 * once. UpdateLabel then counts from 0 back up to it, and sets done when the timer ends.
 */
using UnityEngine;
using System;

public class LevelStats_LevelTime : MonoBehaviour {
	
	public UILabel textLabel;
	
	private float _levelTime;
	private float _levelTimeCounter;
	private float _timer;
	
	private bool _enabled;
	private bool _done;
	public bool done { get { return _done; }}
	
	// convert to time:
	TimeSpan _shownTime;

	// Use this for initialization
	void Start () {
		textLabel.enabled = false;
	}
	
	public void Init(float targetTime, float time)
	{
		textLabel.enabled = true;
		_levelTime = targetTime;
		_levelTimeCounter = 0;
		_timer = time;
		_done = false;

		_shownTime = TimeSpan.FromSeconds(_levelTime);
		// D2 pads each part to two digits: 125.4 s shows as 00:02:05. Hours over a day wrap,
		// because Days is not shown.
		textLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", _shownTime.Hours, _shownTime.Minutes, _shownTime.Seconds );
	}
	
	public void UpdateLabel()
	{
		if(!_done)
		{
			_enabled = true;
			
			if(_timer > 0)
			{
				// Rounding up can end one second above the Init display: 125.4 counts toward 126
				// and shows 00:02:06.
				_levelTimeCounter = Mathf.CeilToInt(Mathf.Lerp(_levelTime, _levelTimeCounter, _timer));
				_shownTime = TimeSpan.FromSeconds(_levelTimeCounter);
				textLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", _shownTime.Hours, _shownTime.Minutes, _shownTime.Seconds );
			}
			else
			{
				_enabled = false;
				_done = true;
			}
			
			_timer-=Time.deltaTime;
		}
	}

}
