/*
 * Shows and hides a UIButton one frame after it is asked to, through named coroutines, and exposes
 * a static Instance. The E key and OnClick forward to EventManager.OnActionButton. Enable and
 * Disable each stop the other's pending coroutine, so the last request made before the delayed
 * frame wins.
 */
using UnityEngine;
using System.Collections;

public class ActionButton : MonoBehaviour {
	
	public static ActionButton Instance;
	public bool EnabledByDefault = false;
    public UIButton button;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		DisableButton();
	}

	void Update()
	{
		// E fires the action even while the button is hidden.
		if(Input.GetKeyDown(KeyCode.E))
		{
			OnClick();
		}
	}

    public void EnableButton()
    {
        StopCoroutine("DisableButtonDelayed");    // a disable from this frame
        // The state is checked now, not when the delayed change runs. An already-enabled button
        // schedules nothing.
        if(button.isEnabled) {
            return;
        }
        // Started by name so that DisableButton can stop it with StopCoroutine.
        StartCoroutine("EnableButtonDelayed");
    }

    IEnumerator EnableButtonDelayed()
    {
        yield return null;
        // The object is activated before it is enabled. The disable path runs in the reverse
        // order.
        button.gameObject.SetActive(true);
        button.isEnabled = true;
    }

    public void DisableButton()
    {
        StopCoroutine("EnableButtonDelayed");    // an enable from this frame
        if(!button.isEnabled) {
            return;
        }
        StartCoroutine("DisableButtonDelayed");
    }

    IEnumerator DisableButtonDelayed()
    {
        yield return null;
        button.isEnabled = false;
        button.gameObject.SetActive(false);
    }

	void OnClick()
	{
		EventManager.OnActionButton();
	}
}
