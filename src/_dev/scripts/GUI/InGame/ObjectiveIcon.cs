/*
 * Places the objective marker on the HUD each LateUpdate. The objective's screen position is
 * scaled into UI units by the UIRoot's manual height over the screen height. If the objective lies
 * within 0.6 of the camera's field of view from its forward axis, the sprite sits over it;
 * otherwise it is pinned to the right or left edge at its current height. While there is no active
 * objective, LateUpdate logs a warning and does nothing.
 */
using UnityEngine;

public class ObjectiveIcon : MonoBehaviour
{
	public static ObjectiveIcon Instance;
	
	UIRoot _root;
	float _rootOffset;
	
	public UISprite objectiveSprite;
	Color startColor;
    Vector2 startSize;
	
	bool isVisible = true;

	void Awake ()
	{
		Instance = this;
		
		_root = transform.root.GetComponent<UIRoot>();
		// Computed once: a manualHeight of 720 on a 1080-pixel screen gives about 0.667. Later
		// screen-size changes are not picked up.
		_rootOffset = (float)_root.manualHeight / (float)Screen.height;
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		if(PlayerManager.Instance.activeObjective == null)
		{
			Debug.LogWarning("No active objective, t:" + Time.time);
			return;
		}
		
		
		Vector3 pos = TP_Camera.Instance.camera.WorldToScreenPoint(PlayerManager.Instance.activeObjective.transform.position);
		pos *= _rootOffset;
		
		float angle = Vector3.Angle(TP_Camera.Instance.transform.forward, 
			PlayerManager.Instance.activeObjective.transform.position - TP_Camera.Instance.transform.position);
		
		
		// fieldOfView is Unity's vertical angle, so at 60 degrees the marker follows objectives
		// within 36 degrees of forward. Points behind the camera fall to the edge branch, so
		// WorldToScreenPoint's mirrored result for them is not used.
		if(angle < (TP_Camera.Instance.camera.fieldOfView*0.6f))
		{
			objectiveSprite.transform.localPosition = new Vector3(pos.x, pos.y, objectiveSprite.transform.position.z);
		}
		else
		{
			float dotRight = Vector3.Dot(TP_Camera.Instance.transform.right, 
				(PlayerManager.Instance.activeObjective.transform.position - TP_Camera.Instance.transform.position).normalized);
			// A positive dot with the camera's right pins the sprite at the scaled screen width;
			// otherwise it sits at x = 0.
			if(dotRight > 0)
			{
				objectiveSprite.transform.localPosition = new Vector3(Screen.width * _rootOffset, objectiveSprite.transform.localPosition.y, objectiveSprite.transform.position.z);
			}
			else
			{
				objectiveSprite.transform.localPosition = new Vector3(0, objectiveSprite.transform.localPosition.y, objectiveSprite.transform.position.z);
			}
		}

	}
}
