using System;
using UnityEngine;
using Xunit;

// Loads the example's main menu (scene 0, example/MainMenu.cs) with what a test adds to it, and plays the
// menu as a player does: NGUI clicks and clicks or taps on the level icons.
public abstract class MenuRig : LevelRig
{
	protected void LoadMenu(Action extra = null)
	{
		Host.RegisterScene(MainMenu.Index, MainMenu.Name, () => { MainMenu.Menu(); if (extra != null) extra(); });
		ExampleLevel.Register();
		Application.LoadLevel(MainMenu.Index);
		Host.Run(1f);
	}

	// NGUI's camera sends OnClick to a button that is shown and whose collider is on
	protected static void Click(string name)
	{
		GameObject button = GameObject.Find(name);
		Assert.True(button != null && button.collider.enabled, name + " can't be clicked");
		button.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
		Host.Step();
	}

	protected static Transform Page(string name)
	{
		return GameObject.Find(name).transform;
	}

	// a mouse click (or a tap) on what the menu camera shows at target
	protected static void ClickAt(Transform target, bool tap = false)
	{
		Vector3 point = MainMenu_Camera.Instance.camera.WorldToScreenPoint(target.position);
		if (tap)
			Input.SetTouches(new Touch(0, new Vector2(point.x, point.y), TouchPhase.Ended));
		else
		{
			Input.SetMousePosition(point);
			Input.SetMouseButton(0, true);
			Host.Step();
			Input.SetMouseButton(0, false);
		}
		Host.Step();
		Input.SetTouches();
	}

	// New Game, the example level, Play: the menu fades out and loads what Play picks
	protected void PlayExampleLevelFromMenu()
	{
		LoadMenu();
		Click("NewGameButton");
		Host.Run(1.5f);
		ClickAt(GameObject.Find("ExampleLevelIcon").transform);
		Host.Run(1.5f);
		Click("PlayButton");
		Host.Run(1f);
	}
}
