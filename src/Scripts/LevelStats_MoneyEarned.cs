/*
 * Animates a dollar label that counts from 0 up to the money earned in the level. Each UpdateLabel
 * call moves it toward the target until the timer from Init runs out, then sets done.
 */
using UnityEngine;

public class LevelStats_MoneyEarned : MonoBehaviour {
	
	public UILabel textLabel;
	
	private float _moneyEarned;
	private float _moneyEarnedCounter;
	private float _timer;
	private bool _enabled;
	private bool _done;
	
	public bool done { get { return _done; }}
	
	// Use this for initialization
	void Start () {
		textLabel.enabled = false;
	}
	
	public void Init(float targetMoney, float time)
	{
		textLabel.enabled = true;
		_moneyEarned = targetMoney;
		_moneyEarnedCounter = 0;
		_timer = time;
		_done = false;
		textLabel.text = _moneyEarnedCounter.ToString() + " $";
	}
	
	public void UpdateLabel()
	{		
		if(!_done)
		{
			_enabled = true;
			
			if(_timer > 0)
			{
				// With 200 earned over 0.3 s, the first frame shows ceil(200 - 200×0.3) = 140, and
				// later frames close the rest as the timer shrinks.
				_moneyEarnedCounter = Mathf.CeilToInt(Mathf.Lerp(_moneyEarned, _moneyEarnedCounter, _timer));
				textLabel.text = _moneyEarnedCounter.ToString() + " $";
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
