/*
 * During play, each frame casts a ray along the third-person camera's forward direction, aims the
 * muzzle at distant hits and records the hit transform as the target when its collider is tagged
 * Enemy. Other code reads the last hit through the static Instance, TargetEnemy and HitPosition.
 */
using UnityEngine;

public class Targeting : MonoBehaviour {

	/// <summary>
	/// Assigned in Start, so it is still null when other scripts run their Awake.
	/// </summary>
	public static Targeting Instance;
	public UISprite Crosshair;
	public Transform WeaponTransform;
	public Transform MuzzleTransform;

    public LayerMask EnemyLayers;
    public LayerMask VisibilityLayers;
    public Transform TargetEnemy
    {
        get { return targetEnemy; }
        set { targetEnemy = value; }
    }
    public Transform targetEnemy;

    /// <summary>
    /// Hits within 10 units are flattened to this object's height, e.g. a hit at (4, 0.2, 6) with
    /// this object at y 1.5 returns (4, 1.5, 6); farther hits are returned as they are.
    /// </summary>
    public Vector3 HitPosition
	{
		get
		{
            if (hit.distance > 10f)
            {
                return hit.point;
            }
            else
            {
                return new Vector3(hit.point.x, myTransform.position.y, hit.point.z);
            }
		}
	}

	public float Sensitivity = 200f;
	
	public float MinRotation = -20f;
	public float MaxRotation = 20f;

    private Ray ray;
    private RaycastHit hit;
    private Transform myTransform;

    public float targetingRecalcTime = 0.3f;
    private float _targetingRecalcTimer;

	// Use this for initialization
	void Awake () {
        myTransform = transform;
    }

    void Start()
    {
        Instance = this;
        targetEnemy = null;
        _targetingRecalcTimer = 0f;
    }
	
	// Update is called once per frame
	void Update () {

        // Outside the play state the crosshair is hidden, and the ray, hit and target keep their
        // last values.
        if (PlayerManager.state != PlayerManager.PlayerState.Play)
        {
            Crosshair.enabled = false;
            return;
        }

        // The timer counts down by frame time and refills to targetingRecalcTime once it drops
        // below zero.
        if (_targetingRecalcTimer < 0f)
        {
            _targetingRecalcTimer = targetingRecalcTime;
        }
        _targetingRecalcTimer -= Time.deltaTime;


        if (!Screen.lockCursor)
        {
            Screen.lockCursor = true;
        }

        // If the camera is missing or disabled, the previous frame's ray is cast again.
        if (TP_Camera.Instance != null && TP_Camera.Instance.camera.enabled)
        {
            ray = new Ray(TP_Camera.Instance.camera.transform.position, TP_Camera.Instance.camera.transform.forward);
        }

        if (Physics.Raycast(ray, out hit))
        {
            // This is the same 10-unit threshold that HitPosition uses; the muzzle is not turned
            // toward closer hits.
            if (hit.distance > 10f)
            {
                MuzzleTransform.LookAt(hit.point);
            }

            if (hit.collider.CompareTag("Enemy"))
            {
                targetEnemy = hit.transform;
            }
            else
            {
                targetEnemy = null;
            }
            
            // The crosshair is re-enabled only on a hit; a miss leaves it in its previous state.
            Crosshair.enabled = true;
		}
        else
        {
            targetEnemy = null;
        }
	}
	
	private void DrawCrosshair(Vector3 hitPoint)
	{
		Vector3 position = Camera.main.WorldToScreenPoint(hitPoint);
	}
}
