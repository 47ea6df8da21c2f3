/*
 * Runs the main menu. It reads progress and settings from PlayerPrefs, fills the mission browser
 * and the weapon store, and writes purchases, equipped weapons and settings back. Start sets up
 * the shared Ads object, records the mission count and starts the looping preview camera. It then
 * calls LoadGameValues, which restores settings, shows mission 0 and refreshes the cash labels.
 * The store tracks the viewed weapon in currentWeapon: activeObject shows its model, and
 * loadWeaponDetails chooses one of the three store buttons and fills the stat sliders. A mission
 * starts by storing its index in PlayerPrefs and loading another scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Static values stay in memory whichever scene is loaded; LoadGameValues fills the three settings
/// fields from PlayerPrefs, and the change handlers keep them in step with the sliders.
/// </summary>
public static class GameValues {
	public static int cash;
	public static bool enemyAlert;
	public static float SoundEffectsVolume = 1.0f;
	public static float MusicVolume = 1.0f;
	/// <summary>
	/// A default of 3 matches the PlayerPrefs fallback used in LoadGameValues.
	/// </summary>
	public static float GameQuality = 3;
}

public class GameMenu : MonoBehaviour {
	//--UI-Settings------------------------------//
	public Slider SoundsEffectsSlider, MusicSlider, GameQualitySlider;
	//---GENERAL ELEMENTS-------------------------//
	public GameObject AdsObject;
	[Space(12)][Header("General UI Elements")]
	public GameObject loadingScreen;
	public Text[] levelTexts;
	public Text[] cashTexts;

	//---MISSION-VIEW-ELEMENTS--------------------//
	[Space(12)][Header("Missions Screen UI Elements")]
	public int totalNumberOfMissions;
	public Text MissionBaseTitle, MissionNumbersText, MissionTitleText, MissionDetailsText, MissionRewardText, MissionXPRewardText;
	public Image MissionBaseBackgroundImage;
	public Sprite[] MissionBaseBackgrounds;
	public Image MissionImage;
	public Sprite[] MissionImageSprite;
	public Button StartButton;
	public Mission[] Missions;
	/// <summary>
	/// currentMissionInView is the Missions index shown in the panel; selectedWeapon mirrors the
	/// selectedWeapon PlayerPrefs key.
	/// </summary>
	int currentMissionInView, selectedWeapon;
	public int[] EnvironmentsAndThereNumberOfMissions;
	public string[] EnvironmentTitles;
	public GameObject MissionLockScreen;
	public Transform[] movePoints;
	public GameObject previewCamera;
	//-------------WEAPON-STORE
	[Space(12)][Header("Missions Screen UI Elements")]
	public GameObject[] weapons;
	public Slider[] weaponsSliders;
	public Button[] storeButtons;
	public Text priceText;

	//--POP-UP-----------------//
	public GameObject popup;
	public Text popupStatus;

	/// <summary>
	/// Cached copies of the stored xp and cash, refreshed by updateCash; buyWeapon and giveCash
	/// compute new totals from this cash field.
	/// </summary>
	int xp, cash, currentWeapon;
	/// <summary>
	/// Assigned in Start; the ad methods below depend on Start having run first.
	/// </summary>
	Ads _ads;

	public void showPopup(string message) {
		popupStatus.text = message;
		popup.SetActive(true);
	}

	public void openShop() {
		activeObject(weapons, 0);
		loadWeaponDetails(0);
		currentWeapon = 0;
		selectedWeapon = PlayerPrefs.GetInt("selectedWeapon", 0);
	}
	/// <summary>
	/// Deactivates every entry, then activates only the one at indx, so exactly one weapon model
	/// stays visible.
	/// </summary>
	public void activeObject(GameObject[] objects, int indx) {
		for (int i = 0; i < objects.Length; i++) {
			objects[i].SetActive(false);
		}
		objects[indx].SetActive(true);
	}

	/// <summary>
	/// Store buttons 0, 1 and 2 are selected, equip and purchase. Later checks override earlier
	/// ones. A locked weapon other than 0 ends on purchase with its price, an owned weapon that
	/// isn't equipped ends on equip, and weapon 0 counts as owned. Example: with selectedWeapon 2
	/// and weaponLock2 at 1, only the first block matches, so SELECTED stays shown.
	/// </summary>
	public void loadWeaponDetails(int weapon) {
		selectedWeapon = PlayerPrefs.GetInt("selectedWeapon", 0);
		weaponDetails _WpD = weapons[weapon].GetComponent<weaponDetails>();
		if (selectedWeapon == weapon) {
			storeButtons[0].gameObject.SetActive(true);	//SELECTED
			storeButtons[1].gameObject.SetActive(false); //EQUIP
			storeButtons[2].gameObject.SetActive(false); //PURCHASE
		}

		// weaponLock<index> reads 0 until the weapon is bought; index 0 is excluded because it
		// never needs buying.
		if (PlayerPrefs.GetInt("weaponLock" + weapon.ToString(), 0) == 0 && weapon != 0) {
			storeButtons[0].gameObject.SetActive(false);
			storeButtons[1].gameObject.SetActive(false);
			storeButtons[2].gameObject.SetActive(true);
			priceText.text = weapons[weapon].GetComponent<weaponDetails>().price.ToString();
		} else if (PlayerPrefs.GetInt("weaponLock" + weapon.ToString(), 0) == 1 && weapon != selectedWeapon) {
			storeButtons[0].gameObject.SetActive(false);
			storeButtons[1].gameObject.SetActive(true);
			storeButtons[2].gameObject.SetActive(false);
		}

		if (weapon == 0 && weapon != selectedWeapon) {
			storeButtons[0].gameObject.SetActive(false);
			storeButtons[1].gameObject.SetActive(true);
			storeButtons[2].gameObject.SetActive(false);
		}

		weaponsSliders[0].value = _WpD.Damage;
		weaponsSliders[1].value = _WpD.Range;
		weaponsSliders[2].value = _WpD.ClipSize;
		weaponsSliders[3].value = _WpD.ReloadTime;
	}

	/// <summary>
	/// Steps one weapon forward or back and stops at either end without wrapping; at an edge
	/// nothing is refreshed.
	/// </summary>
	public void nextForwardWeapon(bool isNext) {
		if (isNext) {
			if (currentWeapon < weapons.Length - 1) {
				currentWeapon++;
				activeObject(weapons, currentWeapon);
				loadWeaponDetails(currentWeapon);
			}
		} else {
			if (currentWeapon > 0) {
				currentWeapon--;
				activeObject(weapons, currentWeapon);
				loadWeaponDetails(currentWeapon);
			}
		}
	}
	public void hideWeapons() {
		for (int i = 0; i < weapons.Length; i++) {
			weapons[i].SetActive(false);
		}
	}
	/// <summary>
	/// Reloading the details right after saving switches the buttons to SELECTED.
	/// </summary>
	public void equipWeapon() {
		PlayerPrefs.SetInt("selectedWeapon", currentWeapon);
		loadWeaponDetails(currentWeapon);
	}
	public void buyWeapon() {
		updateCash();
		// updateCash runs first so cash holds the stored total. The price must be strictly below
		// cash: with 300 cash, a 300 weapon takes the insufficient branch, while a 250 weapon
		// leaves 50.
		if (weapons[currentWeapon].GetComponent<weaponDetails>().price < cash) {
			PlayerPrefs.SetInt("weaponLock" + currentWeapon.ToString(), 1);
			PlayerPrefs.SetInt("cash", cash - weapons[currentWeapon].GetComponent<weaponDetails>().price);
			updateCash();
			loadWeaponDetails(currentWeapon);
			showPopup("Congratulations weapon purchased, equipe this weapon to use in missions.");
			// Both outcomes deactivate the weapon's parent object, hiding the store models while
			// the popup is up.
			weapons[currentWeapon].transform.parent.gameObject.SetActive(false);
		} else {
			showPopup("Insufficient cash to buy, play missions or add free cash.");
			weapons[currentWeapon].transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The defaults give a new player 150 xp and 300 cash. The level is xp / 150 with integer
	/// division, so 150 shows level 1 and 449 shows level 2. cashTexts uses the same counter, so it
	/// needs at least as many entries as levelTexts.
	/// </summary>
	public void updateCash() {
		xp = PlayerPrefs.GetInt("xp", 150);
		cash = PlayerPrefs.GetInt("cash", 300);
		for (int i = 0; i < levelTexts.Length; i++) {
			levelTexts[i].text = "XP Level " + (xp / 150).ToString();
			cashTexts[i].text = cash.ToString();
		}
	}

	/// <summary>
	/// Time scale is reset to 1 so tweens run. applyQualitySetting runs both before and after the
	/// saved values are read, and only the second call uses the saved quality.
	/// </summary>
	public void LoadGameValues() {
		Time.timeScale = 1;
		applyQualitySetting();
		SoundsEffectsSlider.value = GameValues.SoundEffectsVolume = PlayerPrefs.GetFloat("SoundEffectsVolume", 1.0f);
		MusicSlider.value = GameValues.MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 1.0f);
		GameQualitySlider.value = GameValues.GameQuality = PlayerPrefs.GetFloat("QualitySettings", 3);
		applyQualitySetting();
		LoadMissionValues(0);
		updateCash();
	}

	public void movePreviewCam() {
		// Loops the camera through movePoints at a constant speed of 3, turning it to face along
		// the path, until it is stopped.
		iTween.MoveTo(previewCamera, iTween.Hash("path", movePoints, "movetopath", true, "orienttopath", true, "speed", 3.0f, "looptype", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
	}

	/// <summary>
	/// EnvironmentTitles is indexed by the mission's missionBase, while MissionImageSprite is
	/// indexed by the mission index, so each array follows its own ordering.
	/// </summary>
	public void LoadMissionValues(int missionIndexToLoad) {
		currentMissionInView = missionIndexToLoad;
		MissionBaseTitle.text = EnvironmentTitles[Missions[missionIndexToLoad].missionBase];
		// The counter is one-based: index 0 of five missions shows 1/5.
		MissionNumbersText.text = (missionIndexToLoad + 1).ToString() + "/" + Missions.Length.ToString();
		MissionTitleText.text = Missions[missionIndexToLoad].MissionSummary;
		string _details = string.Empty;
		for (int i = 0; i < Missions[missionIndexToLoad].details.Length; i++) {
			_details += Missions[missionIndexToLoad].details[i] + "\n";
		}
		MissionDetailsText.text = _details;
		MissionRewardText.text = Missions[missionIndexToLoad].CashReward.ToString();
		MissionXPRewardText.text = Missions[missionIndexToLoad].XP_Reward.ToString();
		MissionImage.sprite = MissionImageSprite[missionIndexToLoad];
		// A mission whose MissionIndex is 0 is always unlocked. The others read LockStatus plus
		// the array index and count as locked (1) when the key is missing.
		if (Missions[missionIndexToLoad].MissionIndex != 0) {
			Missions[missionIndexToLoad].isLocked = PlayerPrefs.GetInt("LockStatus" + missionIndexToLoad.ToString(), 1);
		} else {
			Missions[missionIndexToLoad].isLocked = 0;
		}
		if (Missions[missionIndexToLoad].isLocked == 1) {
			MissionLockScreen.SetActive(true);
			StartButton.interactable = false;
		} else {
			MissionLockScreen.SetActive(false);
			StartButton.interactable = true;
		}
	}

	/// <summary>
	/// Moves one mission forward or back, staying between 0 and the last index.
	/// </summary>
	public void nextForwardMissions(bool isNext) {
		if (isNext) {
			if (currentMissionInView < Missions.Length - 1) {
				LoadMissionValues(currentMissionInView + 1);
			}
		} else {
			if (currentMissionInView > 0) {
				LoadMissionValues(currentMissionInView - 1);
			}
		}
	}

	/// <summary>
	/// Stores the mission index and WhatToLoad, then loads build index 2; LoadingData reads
	/// WhatToLoad to pick its own target scene.
	/// </summary>
	public void loadMission() {
		if (Missions[currentMissionInView].isLocked == 0) {
			PlayerPrefs.SetInt("missiontoload", currentMissionInView);
			PlayerPrefs.SetString("WhatToLoad", "GamePlay");
			SceneManager.LoadScene(2);

		}
	}

	//----SETTINGS--------//

	public void changeSoundEffectsVolume(Slider interactingSlider) {
		// Each settings handler saves the slider value and mirrors it into GameValues; quality
		// takes effect only when applyQualitySetting runs.
		PlayerPrefs.SetFloat("SoundEffectsVolume", interactingSlider.value);
		GameValues.SoundEffectsVolume = interactingSlider.value;
	}

	public void changeMusicVolume(Slider interactingSlider) {
		PlayerPrefs.SetFloat("MusicVolume", interactingSlider.value);
		GameValues.MusicVolume = interactingSlider.value;
	}

	public void changeQualitySettings(Slider interactingSlider) {
		PlayerPrefs.SetFloat("QualitySettings", interactingSlider.value);
		GameValues.GameQuality = interactingSlider.value;
	}

	public void applyQualitySetting() {
		// The cast truncates, so 2.7 selects level 2; passing true also applies the changes Unity
		// treats as expensive.
		QualitySettings.SetQualityLevel((int)GameValues.GameQuality, true);
	}

    //----ADS RELATED-----//

    public void loadRewardVideo() {
		_ads.showVideoAd();
	}
	public void hideNativeAd() {
		_ads.hideNativeAd();
	}
	public void showNativeAd() {
		_ads.showNativeAD();
	}

	//------MISC---------//

	public void RateUs() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
	}


	void Start() {

		// One Ads object is kept. The first menu load creates it and keeps it across scene loads;
		// later loads find it by tag, point it at this menu and show the native ad.
		if (!GameObject.FindWithTag("Ads")) {
			_ads = Instantiate(AdsObject).GetComponent<Ads>();
			_ads.gameMenu = gameObject.GetComponent<GameMenu>();
			DontDestroyOnLoad(_ads);
		} else {
			_ads = GameObject.FindWithTag("Ads").GetComponent<Ads>();
			_ads.gameMenu = gameObject.GetComponent<GameMenu>();
			_ads.showNativeAD();
		}
		// Stores the last valid mission index, for example 4 for five missions.
		PlayerPrefs.SetInt("MaximumMissions", Missions.Length - 1);
		movePreviewCam();
		PlayerPrefs.SetString("WhatToLoad", "GamePlay");
		LoadGameValues();
	}

	public void giveCash() {
		// Adds 300 to the cached field, so cash must already be current; updateCash then reloads
		// the new total into the labels.
		PlayerPrefs.SetInt("cash", cash + 300);
		updateCash();
		showPopup("You have been rewarded 300 cash.");
	}


	// Update is called once per frame
	void Update() {
		
	}


}
