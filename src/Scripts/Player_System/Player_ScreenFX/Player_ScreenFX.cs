/*
 * Switches all five post-processing effects on together when the saved visual-effects setting is
 * 1, and off for any other value, including a missing key, which reads as 0.
 */
using UnityEngine;

public class Player_ScreenFX : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and exposed through the lowercase instance property.
	/// </summary>
	private static Player_ScreenFX _instance;
	
	public MotionBlur blurEffect;
	public SSAOEffect ssaoEffect;
	public AntialiasingAsPostEffect aaEffect;
	public SunShafts sunEffects;
	public BloomAndFlares bloomEffect;
	
	//******************************
	//		INSTANCE PROPERTY
	//******************************
	public static Player_ScreenFX instance
	{
	    get {return _instance;}
	}
	
	void Awake()
	{
		_instance = this;
	}
	
	void Start()
	{
		if(PlayerPrefs.GetInt("Settings_VisualFX") == 1)
		{
			blurEffect.enabled = true;
			ssaoEffect.enabled = true;
			aaEffect.enabled = true;
			sunEffects.enabled = true;
			bloomEffect.enabled = true;
		}
		else
		{
			blurEffect.enabled = false;
			ssaoEffect.enabled = false;
			aaEffect.enabled = false;
			sunEffects.enabled = false;
			bloomEffect.enabled = false;
		}
	}
}
