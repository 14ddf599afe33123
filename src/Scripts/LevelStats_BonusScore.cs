/*
 * Animates a label that counts up to a bonus amount shown with a dollar suffix. Init sets the
 * target and the duration. Each UpdateLabel call moves the value toward the target until the timer
 * runs out, then sets done.
 */
using UnityEngine;

public class LevelStats_BonusScore: MonoBehaviour {
	
	public UILabel textLabel;
	
	private float _score;
	private float _scoreCounter;
	private float _timer;
	
	private bool _enabled;
	private bool _done;
	
	public bool done { get { return _done; }}
	// Use this for initialization
	void Start () {
		textLabel.enabled = false;
	}
	
	public void Init(float targetScore, float time)
	{
		textLabel.enabled = true;
		_score = targetScore;
		_scoreCounter = 0;
		_timer = time;
		_done = false;
		textLabel.text = _scoreCounter.ToString() + " $";
	}
	
	public void UpdateLabel()
	{
		if(!_done)
		{
			_enabled = true;
			
			if(_timer > 0)
			{
				// Lerp from target to counter by the remaining timer: with target 900, counter 0
				// and timer 0.5, the first frame shows 450, and the value nears 900 as the timer
				// nears 0.
				_scoreCounter = Mathf.CeilToInt(Mathf.Lerp(_score, _scoreCounter, _timer));
				textLabel.text = _scoreCounter.ToString() + " $";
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
