/*
 * Loads levelToLoad when the close button is clicked, hooked through UIEventListener in Start.
 */
using UnityEngine;

public class IntroController : MonoBehaviour 
{
	public UIButton		closeButton;
	public int			levelToLoad			= 1;
	
	void Start()
	{
		UIEventListener.Get(closeButton.gameObject).onClick += ChangeScene;
	}

    void ChangeScene(GameObject go)
    {
        Application.LoadLevel(levelToLoad);
    }
}
