/*
 * Animates the on-screen money counter. Awake subscribes SetScore to the player manager's
 * onScoreAdded. Each score change resets the shown value to the previous score, records the new
 * target, restarts a one-second timer and the colour tween, and passes any nonzero difference to
 * the add-score label. Update then eases the displayed value toward the target while the timer is
 * at least zero, showing six zero-padded digits after "$ ". Awake needs PlayerManager.Instance
 * already set.
 */
using UnityEngine;

public class HUD_ScoreText : MonoBehaviour
{
	private static HUD_ScoreText _instance;
    public static HUD_ScoreText Instance
    {
        get { return _instance; }
    }

	
	public UILabel scoreText;
	
	public Color addScoreColor;
	public Color subScoreColor;
	
	public HUD_AddScoreText  addScoreText;
	
	TweenColor _colorTween;
	
	PlayerManager _playerManager;
	
	int _previousScore;
	int _targetScore;
	int _score;
	
	Transform _transform;

	
	float _timer;

	
	void Awake ()
	{
		_instance = this;
		
		_colorTween = scoreText.GetComponent<TweenColor>();
		
		_transform = transform;

		_playerManager = PlayerManager.Instance;
		
		_playerManager.onScoreAdded += SetScore;
	}
	
	void Start ()
	{
		_previousScore = _playerManager.CurrentScore;
		_targetScore = _playerManager.CurrentScore;
		_score = _playerManager.CurrentScore;
		
		scoreText.text = "$ " + _score.ToString("000000");
        // -1 keeps Update idle until the first SetScore.
        _timer = -1;
	}
	
	void Update ()
	{
		if (_timer >= 0)
        {
            // With t near 1 the result stays near the current value, and it moves toward the
            // target as t falls. For target 200, current 100 and t 0.5, it gives 150. Feeding
            // _score back in each frame speeds the approach, and CeilToInt rounds up.
            _score = Mathf.CeilToInt(Mathf.Lerp(_targetScore, _score, _timer - Time.deltaTime));
            scoreText.text = "$ " + _score.ToString("000000");

            _timer -= Time.deltaTime;
        }
	}
	
	public void SetScore()
	{
        _timer = 1;

        _targetScore = _playerManager.CurrentScore;
        _previousScore = _playerManager.previousScore;
        
		// The count restarts from the previous score, so the change is replayed from there.
		_score = _previousScore;
        scoreText.text = _score.ToString();

        int add = _targetScore - _previousScore;
         
        if(add > 0)
        {
            _colorTween.from = addScoreColor;
        }
        else
        {
            _colorTween.from = subScoreColor;
        }
		
		_colorTween.Reset();
        _colorTween.enabled = true;
		
		// A change of zero still flashes the colour but shows no add-score text.
		if(add != 0)
		{
			addScoreText.ShowGUI(add);
		}
		
	}
	
	public void EnableLabel()
	{
		scoreText.enabled = true;	
	}
	
	public void DisableLabel()
	{
		scoreText.enabled = false;
	}
}
