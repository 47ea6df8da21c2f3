/*
 * Runs a gameplay scene's mission: Start activates the mission at the index saved under
 * missiontoload (0 if unset). The other methods switch between briefing, HUD with the selected
 * weapon, and completion screen, pay rewards and return to the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
	public GameObject[] Bases;
	public Mission[] Missions;
	public GameObject InstructionsUI, PlayerUI, MissionCompleteScreen;
	public GameObject[] weapons;
	Mission currentMission;

	void Start() {
		currentMission = Missions[PlayerPrefs.GetInt("missiontoload", 0)];
		currentMission.gameObject.SetActive(true);
	}

	public void InstructionsStarted() {
		InstructionsUI.SetActive(true);
		PlayerUI.SetActive(false);
	}

	public void MissionInstructionsFinished() {
		PlayerUI.SetActive(true);
		weapons[PlayerPrefs.GetInt("selectedWeapon", 0)].SetActive(true);
	}

	public void InstructionsEnded() {
		InstructionsUI.SetActive(false);
	}

	public void hideWeapon() {
		weapons[PlayerPrefs.GetInt("selectedWeapon", 0)].SetActive(false);
	}

	public void MissionSuccessful() {
		// Unset totals start at 300 cash and 150 XP, so a first win of mission 0 stores 600 cash
		// and 300 XP.
		PlayerPrefs.SetInt("cash", PlayerPrefs.GetInt("cash", 300) + currentMission.CashReward);
		PlayerPrefs.SetInt("xp", PlayerPrefs.GetInt("xp", 150) + currentMission.XP_Reward);
		// MaximumMissions defaults to 0, so nothing unlocks unless it is saved; with it at 2,
		// winning mission 1 sets LockStatus2 to 0.
		if (currentMission.MissionIndex < PlayerPrefs.GetInt("MaximumMissions", 0)) {
			PlayerPrefs.SetInt("LockStatus" + (currentMission.MissionIndex + 1).ToString(), 0);
		}
		PlayerUI.SetActive(false);
		MissionCompleteScreen.SetActive(true);
		currentMission._SM.PlayMissionSuccessful();
	}

	public void loadMenu() {
		PlayerPrefs.SetString("WhatToLoad", "Menu");
		SceneManager.LoadScene(2);
	}
}
