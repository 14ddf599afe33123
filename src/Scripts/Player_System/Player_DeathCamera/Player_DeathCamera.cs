/*
 * Runs the camera shown while the player is dead: it takes the main camera's pose, keeps looking
 * at its target every frame and fades the view to grayscale over respawnDelay seconds.
 */
using UnityEngine;

public class Player_DeathCamera : MonoBehaviour
{
	public Transform target;
	
	private Camera _cam;
	private Transform _transform;
	private AudioListener _audioListener;
	
	private ImageEffect_Grayscale m_grayscaleEffect;
	private float m_respawnTimer;
	public float respawnDelay = 5f;
	
	void Awake()
	{
		_transform = transform;
		_cam = camera;
		_audioListener = GetComponent<AudioListener>();
		m_grayscaleEffect = GetComponent<ImageEffect_Grayscale>();
		
	}
	
	public void EnableCamera(Transform mainCamTransform)
	{
		_transform.position = mainCamTransform.position;
		_transform.rotation = mainCamTransform.rotation;
		_cam.enabled = true;
		_audioListener.enabled = true;
		
		// Restarting the timer restarts the grayscale ramp from full colour.
		m_respawnTimer = respawnDelay;
		m_grayscaleEffect.grayScaleAmount = 0f;
		m_grayscaleEffect.enabled = true;
	}
	
	public void DisableCamera()
	{
		_cam.enabled = false;
		_audioListener.enabled = false;
		m_grayscaleEffect.enabled = false;
	}
	
	void Update()
	{
		_transform.LookAt(target);
		
		if(m_respawnTimer > 0f)
		{
			// With respawnDelay 5 and 2.5 seconds left, the grayscale amount is 0.5; once the
			// timer passes zero, the last value stays.
			m_grayscaleEffect.grayScaleAmount = Mathf.Lerp(0, 1,  1f - (m_respawnTimer / respawnDelay));
		}
		m_respawnTimer -= Time.deltaTime;
	}
}
