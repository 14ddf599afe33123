/*
 * Animates a label that counts from 0 up to the kills in the level. Init sets the target and the
 * duration, and each UpdateLabel call closes the gap until the timer ends and done is set.
 */
using UnityEngine;

public class LevelStats_Kills: MonoBehaviour {
	
	public UILabel textLabel;
	
	private float _kills;
	private float _killsCounter;
	private float _timer;
	
	private bool _enabled;
	private bool _done;
	
	public bool done { get { return _done; }}
	// Use this for initialization
	void Start () {
		textLabel.enabled = false;
	}
	
	public void Init(float targetKills, float time)
	{
		textLabel.enabled = true;
		_kills = targetKills;
		_killsCounter = 0;
		_timer = time;
		_done = false;
		textLabel.text = _killsCounter.ToString();
	}
	
	public void UpdateLabel()
	{
		if(!_done)
		{
			_enabled = true;
			
			if(_timer > 0)
			{
				// The remaining timer is the share of the gap kept each frame. For 10 kills over
				// 0.2 s, the first frame shows ceil(10 - 10×0.2) = 8.
				_killsCounter = Mathf.CeilToInt(Mathf.Lerp(_kills, _killsCounter, _timer));
				textLabel.text = _killsCounter.ToString();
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
