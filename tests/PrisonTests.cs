/*
 * Drives the tutorial and the three prison levels through their scripted events from the player's
 * side, then checks scene state, PlayerPrefs and the log. Each test builds its level with a
 * PrisonScenes method and moves the player with Walk, by a distance and along Horizontal where
 * that axis is named. Key presses a key, Tap and Click work NGUI buttons, Host.Run advances
 * seconds and Host.Step one frame. The order of these calls is the scenario: checks right after
 * Key see what a press does at once, and checks after Host.Run see what the timers have done by
 * then. Fresh stands for a new game, while loads after setting PlayerPrefs stand for a continued
 * one.
 */
using System;
using UnityEngine;
using Xunit;

// J21-J24: the tutorial and the three prison levels played from their start to their end (scenes in PrisonScenes)
public class PrisonTests : LevelRig
{
	// as the main menu's New Game leaves it: no checkpoint
	void Fresh(int index, Action build)
	{
		// Written before LoadLevel so the level's scripts read -1 as they start; a Fresh Prison 2
		// opens on its start cutscene, and a plain load opens straight into play.
		PlayerPrefs.SetInt("Checkpoint ID", -1);
		LoadLevel(index, "Level" + index, build);
	}

	static void Key(KeyCode key)
	{
		// One frame down and one frame up, so each call is one separate press and two calls in a
		// row are two presses.
		Input.SetKey(key, true);
		Host.Step();
		Input.SetKey(key, false);
		Host.Step();
	}

	// J21: a help screen pauses the game until a key closes it after its delay; the end saves and loads Prison 1
	[Fact]
	public void TutorialHelpScreenThenEndLoadsPrison1()
	{
		// Registered beforehand so the tutorial's end has a Prison 1 scene to load.
		Host.RegisterScene(PrisonScenes.Prison1, "Prison1", PrisonScenes.BuildPrison1);
		Fresh(PrisonScenes.Tutorial, PrisonScenes.BuildTutorial);
		GameObject hud = GameObject.Find("HUD");
		GameObject screen = Find<Tutorial_HelpScreenTrigger>("HelpTrigger").HelpScreen;
		Assert.False(screen.activeSelf);

		// Eight units cross the help trigger at z 6, which pauses the game: cutscene state, time
		// scale 0, HUD hidden.
		Walk(8f);
		Assert.True(screen.activeSelf);
		Assert.Equal(PlayerManager.PlayerState.Cutscene, PlayerManager.state);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(hud.activeSelf);
		// A press before the close delay leaves the screen up.
		Key(KeyCode.Space);
		Assert.True(screen.activeSelf);

		// The five seconds count even at time scale 0; then the same key closes the screen and
		// restores play, time scale 1 and the HUD.
		Host.Run(5f);
		Key(KeyCode.Space);
		Assert.False(screen.activeSelf);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(hud.activeSelf);

		// Fourteen more units, 22 in all, cross the end zone at z 20.
		Walk(14f);
		Assert.Equal(PlayerManager.PlayerState.Cutscene, PlayerManager.state);
		// Five seconds later the flags are saved, Prison 1 is loaded, and its start cutscene's
		// camera is already on.
		Host.Run(5f);
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial done"));
		Assert.Equal(PrisonScenes.Prison1, PlayerPrefs.GetInt("Last Unlocked Level"));
		Assert.Equal(PrisonScenes.Prison1, Application.loadedLevel);
		Assert.Contains("Tutorial done set", Host.Log);
		Assert.True(Find<Camera>("CutsceneCam1").enabled);
	}

	// J22: the opening cutscene, then the elevator called, its timer run out, the doors open, and the stats screen
	[Fact]
	public void Prison1FromCutsceneThroughElevatorToStats()
	{
		Fresh(PrisonScenes.Prison1, PrisonScenes.BuildPrison1);
		Assert.Equal(PlayerManager.PlayerState.Cutscene, PlayerManager.state);
		Assert.True(Find<Camera>("CutsceneCam1").enabled);
		Assert.False(TP_Camera.Instance.camera.enabled);
		Rigidbody cellDoor = Find<Rigidbody>("CellDoor");

		// Sixteen seconds cover the whole cell cutscene: the guard and the dropped pistol are
		// gone, the door is freed and the pistol has fired.
		Host.Run(16f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.True(TP_Camera.Instance.camera.enabled);
		Assert.Null(GameObject.Find("CellGuard"));
		Assert.Null(GameObject.Find("DroppedPistol"));
		Assert.False(cellDoor.isKinematic);
		Assert.True(Find<WeaponData>("Pistol").RoundsTotal < 24);

		ElevatorActivator elevator = Find<ElevatorActivator>("ElevatorCall");
		// Ten units reach the call zone, z 8 to 12, where the action button becomes usable.
		Walk(10f);
		Assert.True(ActionButton.Instance.button.isEnabled);
		Key(KeyCode.E);
		Host.Run(0.5f);
		Assert.Equal("Wait for elevator to arrive", PlayerManager.Instance.activeObjective.ObjectiveText);
		Assert.True(GUI_ProgresBar.Instance.guiAnchor.activeSelf);
		Assert.True(elevator.SectorTrigger.collider.enabled);
		Assert.InRange(GUI_ProgresBar.Instance.progress.sliderValue, 0.8f, 0.99f);

		// These ten seconds outlast the 10-second arrival timer; the 2 after them are the door
		// timer.
		Host.Run(10f);
		Assert.Equal(1, LevelManager.Instance.CurrentObjectiveID);
		Assert.False(GUI_ProgresBar.Instance.guiAnchor.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("Elevator arrived"));
		Host.Run(2f);
		Assert.Equal(elevator.Door1Target.position, elevator.Door1.transform.position);
		Assert.Equal(elevator.PrisonDoorTarget.position, elevator.PrisonDoor.position);

		// Nine units take the player from z 10 to the end zone at z 19.
		Walk(9f);
		Host.Run(4f);
		Assert.True(LevelStats.Instance.LevelStatsCamera.enabled);
		Assert.Equal(PlayerManager.PlayerState.Cutscene, PlayerManager.state);
		Assert.Equal(PrisonScenes.Prison2, PlayerPrefs.GetInt("Last Unlocked Level"));
	}

	// J23: the opening cutscene opens the elevator doors; the kitchen fire put out with the action button; the stats screen
	[Fact]
	public void Prison2FromCutsceneThroughKitchenFireToStats()
	{
		Fresh(PrisonScenes.Prison2, PrisonScenes.BuildPrison2);
		Prison2StartCutscene start = Find<Prison2StartCutscene>("StartCutscene");
		Assert.True(start.CutsceneCamera.enabled);
		Assert.False(GUI_Ingame.Instance.guiAnchors[0].activeSelf);
		Host.Run(7f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.False(start.CutsceneCamera.enabled);
		Assert.Equal(start.Door1Target.position, start.Door1.transform.position);

		DisableKitchenFire fire = Find<DisableKitchenFire>("KitchenFire");
		// Twelve units stand the player in the fire zone, z 10 to 14.
		Walk(12f);
		Assert.True(ActionButton.Instance.button.isEnabled);
		Key(KeyCode.E);
		// Three seconds after the press the kitchen cutscene shows the water; 6 more end it with
		// the fire out, the sectors swapped and the valve turned.
		Host.Run(3f);
		Assert.Equal(PlayerManager.PlayerState.Cutscene, PlayerManager.state);
		Assert.True(fire.CutsceneCamera.enabled);
		Assert.True(fire.Water.emit);
		Host.Run(6f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.Equal(1, LevelManager.Instance.CurrentObjectiveID);
		Assert.True(fire.SectorToActivate.activeSelf);
		Assert.False(fire.SectorToDeactivate.activeSelf);
		Assert.False(fire.ParticleRoot.activeSelf);
		Assert.Equal(new Vector3(0f, 0f, 90f), fire.Target.eulerAngles);

		// Eighteen units from z 12 reach the end zone at z 30.
		Walk(18f);
		Host.Run(3f);
		Assert.True(LevelStats.Instance.LevelStatsCamera.enabled);
		Assert.Equal(PrisonScenes.Prison3, PlayerPrefs.GetInt("Last Unlocked Level"));
	}

	// J24: the elevator asks for the generators, each pulled in turn activates it, and the second press rides it up
	[Fact]
	public void Prison3GeneratorsThenElevatorRideToStats()
	{
		Fresh(PrisonScenes.Prison3, PrisonScenes.BuildPrison3);
		ElevatorTrigger elevator = Find<ElevatorTrigger>("Elevator");
		// Six units reach the elevator zone; the first press runs its cutscene, and 15 seconds
		// later the generators are asked for.
		Walk(6f);
		Assert.True(ActionButton.Instance.button.isEnabled);
		Key(KeyCode.E);
		Host.Run(1f);
		Assert.Equal(PlayerManager.PlayerState.Cutscene, PlayerManager.state);
		Host.Run(14f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.Equal("Activated generators 0/2", PlayerManager.Instance.activeObjective.ObjectiveText);
		Assert.True(elevator.Generators[1].ObjectiveRing.enabled);
		Assert.Equal(new Vector3(10f, 3f, 6f), GameObject.Find("GeneratorRoomDoor").transform.position);

		// Twenty units left reach generator 0 at x -20; its press counts at once, before any time
		// runs.
		Walk(-20f, "Horizontal");
		Assert.True(ActionButton.Instance.button.isEnabled);
		Key(KeyCode.E);
		Assert.Equal("Activated generators 1/2", PlayerManager.Instance.activeObjective.ObjectiveText);
		Assert.False(elevator.Generators[0].ObjectiveRing.enabled);
		// Forty units right reach generator 1 at x 20; that press leaves enabledCount at 0 and
		// starts a cutscene, after which the activation is saved and objective 2 is reached.
		Walk(40f, "Horizontal");
		Key(KeyCode.E);
		Assert.Equal(0, elevator.enabledCount);
		Assert.Equal(PlayerManager.PlayerState.Cutscene, PlayerManager.state);
		Host.Run(9f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.Equal(1, PlayerPrefs.GetInt("Elevator activated"));
		Assert.Equal(2, LevelManager.Instance.CurrentObjectiveID);
		Assert.Equal("Use the elevator", PlayerManager.Instance.activeObjective.ObjectiveText);

		// Back 20 units to the elevator at x 0; the second press rides it up, lifting the player
		// above y 1.1.
		Walk(-20f, "Horizontal");
		Assert.True(ActionButton.Instance.button.isEnabled);
		Key(KeyCode.E);
		Host.Run(4f);
		Assert.True(LevelStats.Instance.LevelStatsCamera.enabled);
		Assert.True(TP_Controller.Instance.transform.position.y > 1.1f);
		Assert.Equal(3, LevelManager.Instance.CurrentObjectiveID);
	}

	// J21: a click closes the help screen only after its delay; read before the checkpoint, it stays closed when the level is continued from it
	[Fact]
	public void TutorialHelpScreenIsNotShownAgainAfterACheckpoint()
	{
		Fresh(PrisonScenes.Tutorial, PrisonScenes.BuildTutorial);
		Walk(8f);
		GameObject screen = Find<Tutorial_HelpScreenTrigger>("HelpTrigger").HelpScreen;
		Tap(screen);
		Assert.True(screen.activeSelf);
		Host.Run(5f);
		Tap(screen);
		Assert.False(screen.activeSelf);
		Assert.Equal(0, PlayerManager.Instance.activeCheckpointID);

		// Reloaded with Application.LoadLevel directly, so nothing resets the checkpoint; the same
		// 8 units now pass the trigger, beyond z 7, with no screen and no pause.
		Application.LoadLevel(PrisonScenes.Tutorial);
		Host.Run(1f);
		Walk(8f);
		Assert.False(Find<Tutorial_HelpScreenTrigger>("HelpTrigger").HelpScreen.activeSelf);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.True(TP_Controller.Instance.transform.position.z > 7f);
	}

	// J21: in the shop the tutorial's instruction locks the weapons and the exit until it is clicked away
	[Fact]
	public void ShopTutorialLetsTheWeaponsBePickedOnceRead()
	{
		LoadLevel(PrisonScenes.Tutorial, "Tutorial", PrisonScenes.BuildTutorial);
		Tutorial_ShopButton guide = Find<Tutorial_ShopButton>("ShopTutorial");
		ShopItem pistol = Find<ShopItem>("PistolItem");
		Tap(GameObject.Find("ShopButton"));
		Host.Run(1f);
		Assert.Equal(PlayerManager.PlayerState.Shop, PlayerManager.state);
		Assert.True(guide.InstructionText.enabled);
		Assert.False(pistol.collider.enabled);
		Assert.False(WeaponShopSelection.Instance.ExitButton.isEnabled);
		// The same mouse position is clicked before and after the instruction is dismissed: the
		// first click selects nothing and the second selects the pistol.
		Input.SetMousePosition(new Vector3(512f, 384f, 0f));
		Click();
		Assert.Null(WeaponShopSelection.Instance.SelectedWeapon);

		Tap(guide.gameObject);
		// One frame for the dismissal to take effect before the checks.
		Host.Step();
		Assert.False(guide.InstructionText.enabled);
		Assert.True(WeaponShopSelection.Instance.ExitButton.isEnabled);
		Click();
		Assert.Same(pistol, WeaponShopSelection.Instance.SelectedWeapon);
	}

	// NGUI's camera reaches a button only through its enabled collider
	static void Tap(GameObject button)
	{
		// An object with no collider always gets the message; RequireReceiver makes Unity report
		// an error if nothing on it handles OnClick.
		if (button.collider == null || button.collider.enabled)
			button.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
	}

	static void Click()
	{
		Input.SetMouseButton(0, true);
		Host.Step();
		Input.SetMouseButton(0, false);
		Host.Step();
	}

	// J22: continued from a checkpoint the cell scene is over at once, and an arrived elevator stands open
	[Fact]
	public void Prison1FromACheckpointSkipsTheCutsceneAndKeepsTheElevator()
	{
		// PlayerPrefs as saved after the elevator arrived: checkpoint 0, elevator triggered and
		// arrived.
		PlayerPrefs.SetInt("Checkpoint ID", 0);
		PlayerPrefs.SetInt("Elevator triggered", 1);
		PlayerPrefs.SetInt("Elevator arrived", 1);
		LoadLevel(PrisonScenes.Prison1, "Prison1", PrisonScenes.BuildPrison1);
		// The load goes straight into play with the cutscene's outcome already in place.
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.True(TP_Camera.Instance.camera.enabled);
		Assert.False(Find<Camera>("CutsceneCam1").enabled);
		Assert.Null(GameObject.Find("CellGuard"));
		Assert.Null(GameObject.Find("DroppedPistol"));
		Assert.False(Find<Rigidbody>("CellDoor").isKinematic);
		Host.Run(2f);
		ElevatorActivator elevator = Find<ElevatorActivator>("ElevatorCall");
		Assert.Equal(elevator.Door2Target.position, elevator.Door2.transform.position);
		Assert.Equal(elevator.PrisonDoorTarget.position, elevator.PrisonDoor.position);
	}

	// J22: dying while the elevator comes stops it; it has to be called again
	[Fact]
	public void Prison1DeathStopsTheElevatorUntilItIsCalledAgain()
	{
		LoadLevel(PrisonScenes.Prison1, "Prison1", PrisonScenes.BuildPrison1);
		ElevatorActivator elevator = Find<ElevatorActivator>("ElevatorCall");
		Walk(10f);
		Key(KeyCode.E);
		// Three seconds into the 10-second wait, a 500-point health loss kills the player.
		Host.Run(3f);
		PlayerHealth.Instance.AdjustCurrentHealth(-500);
		Host.Run(0.5f);
		Assert.False(GUI_ProgresBar.Instance.guiAnchor.activeSelf);
		Assert.Equal("Call elevator", PlayerManager.Instance.activeObjective.ObjectiveText);
		Assert.False(elevator.SectorTrigger.collider.enabled);
		Assert.Equal(Quaternion.identity, elevator.Handle.transform.rotation);

		// Twelve seconds outlast the first call's arrival time, yet the objective stays at 0; a
		// new call then needs its full 10 seconds.
		Host.Run(12f);
		Assert.Equal(0, LevelManager.Instance.CurrentObjectiveID);
		Assert.False(PlayerPrefs.HasKey("Elevator arrived"));
		Walk(10f);
		Key(KeyCode.E);
		Host.Run(0.5f);
		Assert.True(GUI_ProgresBar.Instance.guiAnchor.activeSelf);
		Host.Run(10f);
		Assert.Equal(1, LevelManager.Instance.CurrentObjectiveID);
	}

	// J22: after a death away from the call button the action key there does not call the elevator
	[Fact]
	public void Prison1DeathAwayFromTheCallLeavesTheKeyToIt()
	{
		LoadLevel(PrisonScenes.Prison1, "Prison1", PrisonScenes.BuildPrison1);
		Walk(10f);
		Key(KeyCode.E);
		// Eight units back leave the player at about z 2, outside the call zone, before the death.
		Walk(-8f);
		PlayerHealth.Instance.AdjustCurrentHealth(-500);
		Host.Run(12f);
		Key(KeyCode.E);
		Host.Run(0.5f);
		Assert.False(GUI_ProgresBar.Instance.guiAnchor.activeSelf);
		Assert.Equal("Call elevator", PlayerManager.Instance.activeObjective.ObjectiveText);
	}

	// J23: continued from the checkpoint beyond the kitchen: the doors open without the cutscene and the fire stays out
	[Fact]
	public void Prison2KitchenFireIsRestoredFromTheCheckpointBeyondIt()
	{
		LoadLevel(PrisonScenes.Prison2, "Prison2", PrisonScenes.BuildPrison2);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.False(Find<Prison2StartCutscene>("StartCutscene").CutsceneCamera.enabled);
		Walk(12f);
		Key(KeyCode.E);
		Host.Run(9f);
		// Eight units past the fire zone reach the checkpoint at z 20, making checkpoint 1 active.
		Walk(8f);
		Assert.Equal(1, PlayerManager.Instance.activeCheckpointID);

		Application.LoadLevel(PrisonScenes.Prison2);
		// After the reload the player stands on the checkpoint's spawn point, with the kitchen as
		// it was left.
		Host.Run(2.5f);
		DisableKitchenFire fire = Find<DisableKitchenFire>("KitchenFire");
		Assert.Equal(20f, TP_Controller.Instance.transform.position.z);
		Assert.Equal(1, LevelManager.Instance.CurrentObjectiveID);
		Assert.False(fire.ParticleRoot.activeSelf);
		Assert.True(fire.SectorToActivate.activeSelf);
		Assert.False(fire.SectorToDeactivate.activeSelf);
		Assert.False(fire.flickerLight.gameObject.activeSelf);
		Prison2StartCutscene start = Find<Prison2StartCutscene>("StartCutscene");
		Assert.Equal(start.Door1Target.position, start.Door1.transform.position);
	}

	// J24: a generator pulled once counts once
	[Fact]
	public void Prison3AGeneratorCountsOnce()
	{
		LoadLevel(PrisonScenes.Prison3, "Prison3", PrisonScenes.BuildPrison3);
		Walk(6f);
		Key(KeyCode.E);
		Host.Run(15f);
		Walk(-20f, "Horizontal");
		Key(KeyCode.E);
		// Stepping out of the same generator zone and back in, then pressing again, must leave the
		// count at 1.
		Walk(5f, "Horizontal");
		Walk(-5f, "Horizontal");
		Key(KeyCode.E);
		Assert.Equal("Activated generators 1/2", PlayerManager.Instance.activeObjective.ObjectiveText);
		Assert.Equal(1, Find<ElevatorTrigger>("Elevator").enabledCount);
	}

	// J24: continued with the generators asked for, the last one pulled leaves the next objective its text
	[Fact]
	public void Prison3GeneratorsFromACheckpointKeepTheObjectiveText()
	{
		PlayerPrefs.SetInt("Checkpoint ID", 0);
		PlayerPrefs.SetInt("objective ID", 1);
		PlayerPrefs.SetInt("Elevator triggered", 1);
		PlayerPrefs.SetInt("Enabled generator count", 2);
		LoadLevel(PrisonScenes.Prison3, "Prison3", PrisonScenes.BuildPrison3);
		// No cutscene is waited for: the player walks through the elevator zone and straight on to
		// both generators.
		Walk(6f);
		Walk(-20f, "Horizontal");
		Key(KeyCode.E);
		Walk(40f, "Horizontal");
		Key(KeyCode.E);
		Host.Run(9f);
		Assert.Equal(2, LevelManager.Instance.CurrentObjectiveID);
		Assert.Equal("Ride the elevator up", PlayerManager.Instance.activeObjective.ObjectiveText);
	}

	// J24: ten seconds in the Winner corner give 5000 once; leaving earlier gives nothing
	[Fact]
	public void Prison3WinnerCornerPaysOnceAfterTenSeconds()
	{
		LoadLevel(PrisonScenes.Prison3, "Prison3", PrisonScenes.BuildPrison3);
		// Ten units back put the player in the corner, z -11.5 to -8.5; leaving after 9 seconds
		// pays nothing.
		Walk(-10f);
		Host.Run(9f);
		Walk(5f);
		Assert.Equal(0, PlayerManager.Instance.CurrentScore);
		// Ten seconds back in pay 5000, set the achievement flag and log one external stats call.
		Walk(-5f);
		Host.Run(10f);
		Assert.Equal(5000, PlayerManager.Instance.CurrentScore);
		Assert.Equal(1, PlayerPrefs.GetInt("Winner Achievment"));
		Assert.Contains("ExternalCall: kongregate.stats.submit(Winner LOL, 100)", Host.Log);
		// Leaving, returning and staying 11 more seconds adds nothing.
		Walk(5f);
		Walk(-5f);
		Host.Run(11f);
		Assert.Equal(5000, PlayerManager.Instance.CurrentScore);
	}
}
