/*
 * Animates a label that counts from 0 up to the deaths in the level. Init sets the target and the
 * duration, and each UpdateLabel call closes the gap until the timer ends and done is set.
 */
using UnityEngine;

public class LevelStats_Deaths : MonoBehaviour {
	
	public UILabel textLabel;
	
	private float _deaths;
	private float _deathsCounter;
	private float _timer;
	
	private bool _enabled;
	private bool _done;
	
	public bool done { get { return _done; }}
	// Use this for initialization
	void Start () {
		textLabel.enabled = false;
	}
	
	public void Init(float targetDeaths, float time)
	{
		textLabel.enabled = true;
		_deaths = targetDeaths;
		_deathsCounter = 0;
		_timer = time;
		_done = false;
		textLabel.text = _deathsCounter.ToString();
	}
	
	public void UpdateLabel()
	{
		if(!_done)
		{
			_enabled = true;
			
			if(_timer > 0)
			{
				// Each frame this gives target minus the gap times the remaining timer. For 4
				// deaths over 0.2 s, the first frame shows ceil(4 - 4×0.2) = 4.
				_deathsCounter = Mathf.CeilToInt(Mathf.Lerp(_deaths, _deathsCounter, _timer));
				textLabel.text = _deathsCounter.ToString();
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
