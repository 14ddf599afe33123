/*
 * Shows the floating score-change label. Positive amounts get a plus sign and the add colour as
 * the tween's start colour, and zero or negative amounts get the sub colour; the colour tween then
 * restarts. For example, 50 shows "+50" and -20 shows "-20".
 */
using UnityEngine;

public class HUD_AddScoreText : MonoBehaviour {
	
	public UILabel textLabel;
	
	public Color addColor;
	public Color subColor;
	
	TweenColor _colorTween;
	
	void Awake ()
	{
		_colorTween = textLabel.GetComponent<TweenColor>();
	}
	
	// Use this for initialization
	void Start () {
		HideGUI();
	}
	
	
	public void ShowGUI(int scoreAmount)
	{
		string text = scoreAmount.ToString();

		// Zero takes the subtract colour.
		if (scoreAmount > 0)
        {
            text = "+" + text;
            _colorTween.from = addColor;
        }
        else
        {
            _colorTween.from = subColor;
        }

        textLabel.text = text;
		
		_colorTween.Reset();
        _colorTween.enabled = true;
		textLabel.enabled = true;
	}
	
	void HideGUI()
	{
		textLabel.enabled = false;
	}
}
