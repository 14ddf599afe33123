/*
 * Runs a generator that shuts down a set of turrets. When the player stands in the zone, looks at
 * GeneratorTransform and presses the action button, each turret is disabled, the handle's
 * iTweenEvent is enabled and the state is saved. The PlayerPrefs key is "object" plus this
 * object's index in PlayerManager's SaveableEntityList, where 1 means untriggered and 0 means
 * triggered.
 */
using UnityEngine;

public class Street3TurretGenerator : MonoBehaviour
{
	public Transform Handle;
    public Transform[] Turrets;
    public Transform GeneratorTransform;
    public bool Objective;
 
    private Transform player;
    private Turret[] turretScripts;
    private iTweenEvent rotateHandle;
    private bool triggered;

    void Awake()
    {
        // Registering in Awake puts the object in the list before Start reads its index.
        PlayerManager.Instance.SaveableEntityList.Add(gameObject);
        player = GameObject.FindWithTag("Player").transform;
        rotateHandle = Handle.GetComponent<iTweenEvent>();
        rotateHandle.enabled = false;
        turretScripts = new Turret[Turrets.Length];
    }

    void Start()
    {
        triggered = false;
        for (int i = 0; i < Turrets.Length; i++)
        {
            turretScripts[i] = Turrets[i].GetComponent<Turret>();
        }
        // A stored 0 restores the triggered state by enabling the handle event and turning off
        // each turret component. With no key yet, 1 is written.
        if (PlayerPrefs.HasKey("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString()))
        {
            if (PlayerPrefs.GetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString()) == 0)
            {
                triggered = true;
                rotateHandle.enabled = true;
                foreach (Turret t in turretScripts)
                {
                    t.enabled = false;
                }
            }
        }
        else
        {
            PlayerPrefs.SetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString(), 1);
        }
    }

    void OnDisable()
    {
        EventManager.onActionButton -= OnActionButton;
    }

    /// <summary>
    /// The handler is subscribed on entry and removed on exit, on disable, and by the handler
    /// itself.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other == player.collider && !triggered)
        {
            EventManager.onActionButton += OnActionButton;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (PlayerManager.state != PlayerManager.PlayerState.Play) return;

        RaycastHit hit;
        // The button shows only while the main camera's forward ray hits the generator collider.
        if (other == player.collider && Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit))
        {
            if (hit.collider == GeneratorTransform.collider && !triggered)
            {
                ActionButton.Instance.EnableButton();
            }
            else
            {
                ActionButton.Instance.DisableButton();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other == player.collider)
        {
            EventManager.onActionButton -= OnActionButton;
            ActionButton.Instance.DisableButton();
        }
    }

    void OnActionButton()
    {
        // Only a generator flagged Objective advances the level objective.
        if (Objective)
        {
            LevelManager.Instance.SetNextObjective();
        }
        triggered = true;
        rotateHandle.enabled = true;
        foreach (Turret t in turretScripts)
        {
            t.DisableTurret();
        }
        ActionButton.Instance.DisableButton();
        PlayerPrefs.SetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString(), 0);
        EventManager.onActionButton -= OnActionButton;
    }
}
