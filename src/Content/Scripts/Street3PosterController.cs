/*
 * Times the player's stay at a poster. Activate starts a CompleteTime countdown, and while an
 * active objective is set, Update drains it and completes and saves that objective when time runs
 * out. The first completion plays a cutscene, later ones burn the poster, and after the last one
 * the level objective advances. Reset, also called on player death, refills the timer and hides
 * the bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class Street3PosterController : MonoBehaviour 
{
	public static Street3PosterController Instance;

	public List<Street3PosterObjective> PosterObjectives;
	public float CompleteTime = 20f;

	private int completedCount;
	public int CompletedCount { get { return completedCount; } set { completedCount = value; } }

	private float timer;

	private bool triggered;
	public bool Triggered { get { return triggered; } set { triggered = value; } }

	private Street3PosterObjective activeObjective;
	public Street3PosterObjective ActiveObjective { get { return activeObjective; } set { activeObjective = value; } }

	public string fonsText;

	// Use this for initialization
	void Awake () 
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		timer = CompleteTime;
		GUI_ProgresBar.Instance.HideGUI();
	}

	// Update is called once per frame
	void Update () 
	{
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
			return;

		if(completedCount > PosterObjectives.Count)
			return;

		if(triggered)
		{
			if(activeObjective == null)
				return;

			timer -= Time.deltaTime;
			// With CompleteTime 20, after 5 seconds timer is 15 and the bar shows 0.75.
			GUI_ProgresBar.Instance.progress.sliderValue = timer / CompleteTime;

			if(timer < 0f)
			{
				activeObjective.IsCompleted = true;
				completedCount++;
				activeObjective.Save();

				if(completedCount == 1)
				{
					activeObjective.StartCutscene();
				}

				else
				{
					activeObjective.StartBurnPoster();
				}
				
				activeObjective = null;

				if(completedCount >= PosterObjectives.Count)
				{
					LevelManager.Instance.SetNextObjective();
				}
				
				// Reset clears triggered, so the next poster needs another Activate call.
				Reset();
			}
			
			if(PlayerHealth.Instance.curHealth <= 0)
			{
				Reset();
			}
		}
	}

	public void Activate()
	{
		timer = CompleteTime;
		GUI_ProgresBar.Instance.progress.sliderValue = timer / CompleteTime;
		GUI_ProgresBar.Instance.ShowGUI(fonsText);
		triggered = true;
	}
	
	public void Reset()
	{
		timer = CompleteTime;

		GUI_ProgresBar.Instance.HideGUI();
		
		if(triggered)
		{
			triggered = false;
		}
	}
}
