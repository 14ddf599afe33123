/*
 * Animates a dollar label that counts from 0 up to the money spent in the level. Each UpdateLabel
 * call moves it toward the target until the timer from Init runs out, then sets done.
 */
using UnityEngine;

public class LevelStats_MoneySpent : MonoBehaviour {
	
	public UILabel textLabel;
	
	private float _moneySpent;
	private float _moneySpentCounter;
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
		_moneySpent = targetMoney;
		_moneySpentCounter = 0;
		_timer = time;
		_done = false;
		textLabel.text = _moneySpentCounter.ToString() + " $";
	}
	
	public void UpdateLabel()
	{		
		if(!_done)
		{
			_enabled = true;
			
			if(_timer > 0)
			{
				// With 500 spent over 0.3 s, the first frame shows ceil(500 - 500×0.3) = 350, and
				// later frames close the rest as the timer shrinks.
				_moneySpentCounter = Mathf.CeilToInt(Mathf.Lerp(_moneySpent, _moneySpentCounter, _timer));
				textLabel.text = _moneySpentCounter.ToString() + " $";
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
