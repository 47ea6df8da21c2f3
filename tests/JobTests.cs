using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job that the game offers, on the example's scenes through the stand-in's frame loop; then the rules they rest on.
public class JobTests {
	/// <summary>
	/// Catches everything printed, including the ad network's lines and the "sound …" lines, so
	/// tests can search output.ToString().
	/// </summary>
	StringWriter output = new StringWriter();

	/// <summary>
	/// SetOut comes first so that lines printed while the scenes are built land in output.
	/// DeleteAll and the ad flag are cleared before Scenes.Start so the menu is built from a new
	/// game.
	/// </summary>
	public JobTests() {
		Console.SetOut(output);
		PlayerPrefs.DeleteAll();
		AdNetwork.nativeAdShown = false;
		Scenes.Start();
	}

	/// <summary>
	/// Single throws on zero or on several matches, so every Find also asserts that exactly one
	/// active T exists. After a scene load, it fails if the old scene's object lingers.
	/// </summary>
	static T Find<T>() where T : Object => Object.FindObjectsOfType<T>().Single();
	static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
	/// <summary>
	/// Only buttons whose own activeSelf is true are joined, so "SELECTED" means that button alone
	/// is showing.
	/// </summary>
	static string StoreButtons(GameMenu menu) => string.Join(",", menu.storeButtons.Where(b => b.gameObject.activeSelf).Select(b => b.gameObject.name));
	/// <summary>
	/// The distance is in 3D against y = 0, so a position of (5, 0.2, 10) passes At(5, 10) and (5,
	/// 0.4, 10) fails.
	/// </summary>
	static void At(float x, float z, Component c) => Assert.InRange(Vector3.Distance(c.transform.position, new Vector3(x, 0, z)), 0, 0.3f);

	/// <summary>
	/// Run(0.1f) runs 0.02-second frames until Time.time reaches start + 0.099. From 0, that is
	/// five frames (0.02 … 0.1), and the 0.001 margin absorbs float rounding. The loading screen
	/// needs three frames, so five are enough.
	/// </summary>
	static Mission StartMission() {
		Find<GameMenu>().loadMission();
		Engine.Run(0.1f);
		return Find<Mission>();
	}

	[Fact]
	public void MenuOpensOnANewGame() {
		GameMenu menu = Find<GameMenu>();
		// New-game values, listed in the same order as the object names below.
		Assert.Equal(new[] { "XP Level 1", "300", "Desert Base", "1/3", "Clear the desert outpost", "Hostiles hold the base.\nTake them out, spare nobody.\n", "300", "150" },
			new[] { "Level", "Cash", "MissionBase", "MissionNumber", "MissionTitle", "MissionDetails", "MissionReward", "MissionXPReward" }.Select(Text));
		Assert.Equal("mission1", menu.MissionImage.sprite.name);
		Assert.Equal(new[] { 1f, 1f, 3f }, new[] { menu.SoundsEffectsSlider, menu.MusicSlider, menu.GameQualitySlider }.Select(s => s.value));
		// The preview camera moves on its own: near (5, 10) after 5 seconds and near (0, 3) after
		// 11.
		Engine.Run(5);
		At(5, 10, menu.previewCamera.transform);
		Engine.Run(6);
		At(0, 3, menu.previewCamera.transform);
	}

	[Fact]
	public void BrowsingShowsEachMissionLocksLockedOnesAndStopsAtBothEnds() {
		GameMenu menu = Find<GameMenu>();
		// Going back from the first mission stays on 1/3. Three presses forward from 1 end on 3/3,
		// not 1/3, so browsing stops at both ends.
		menu.nextForwardMissions(false);
		Assert.Equal("1/3", Text("MissionNumber"));
		menu.nextForwardMissions(true);
		Assert.Equal(("2/3", "Free the harbour", "Harbour", "500"), (Text("MissionNumber"), Text("MissionTitle"), Text("MissionBase"), Text("MissionReward")));
		Assert.True(menu.MissionLockScreen.activeSelf);
		Assert.False(menu.StartButton.interactable);
		menu.nextForwardMissions(true);
		menu.nextForwardMissions(true);
		Assert.Equal("3/3", Text("MissionNumber"));
	}

	[Fact]
	public void StartingAnUnlockedMissionLoadsItThroughTheLoadingScreen() {
		// A LockStatus key of 0 opens that mission; key 1 here opens the second one. Scenes.Start
		// rebuilds the menu so it reads the key.
		PlayerPrefs.SetInt("LockStatus1", 0);
		Scenes.Start();
		Find<GameMenu>().nextForwardMissions(true);
		Find<GameMenu>().loadMission();
		// The stored index is zero-based: index 1 loads the object named "Mission2".
		Assert.Equal(1, PlayerPrefs.GetInt("missiontoload"));
		Engine.Frame();
		Assert.NotNull(Find<LoadingData>());
		Engine.Run(0.1f);
		Assert.Equal("Mission2", Find<Mission>().gameObject.name);
		Assert.Equal(new[] { false, true }, Find<GameManager>().Bases.Select(b => b.activeSelf));
	}

	[Fact]
	public void ALockedMissionWontStart() {
		GameMenu menu = Find<GameMenu>();
		menu.nextForwardMissions(true);
		menu.loadMission();
		Engine.Frame();
		// The same menu after a frame shows that no scene loaded. The default of -1 proves that
		// "missiontoload" was never written.
		Assert.Same(menu, Find<GameMenu>());
		Assert.Equal(-1, PlayerPrefs.GetInt("missiontoload", -1));
	}

	[Fact]
	public void LoadingScreenShowsAGunThenLoadsTheGame() {
		Find<GameMenu>().loadMission();
		// Two frames reach the loading screen and a third reaches the game, so the gun checks must
		// sit between them.
		Engine.Frame();
		Engine.Frame();
		LoadingData loading = Find<LoadingData>();
		Assert.NotEmpty(Text("GunName"));
		Assert.NotEmpty(Text("GunDetails"));
		Assert.Contains(loading.speiteImage.sprite, loading.gunsImages);
		Engine.Frame();
		Assert.NotNull(Find<GameManager>());
	}

	[Fact]
	public void StoreShowsOneWeaponAtATimeWithItsStatsAndButton() {
		GameMenu menu = Find<GameMenu>();
		menu.openShop();
		Assert.Equal(new[] { true, false, false }, menu.weapons.Select(w => w.activeSelf));
		Assert.Equal("SELECTED", StoreButtons(menu));
		menu.nextForwardWeapon(true);
		Assert.Equal(new[] { false, true, false }, menu.weapons.Select(w => w.activeSelf));
		Assert.Equal(new[] { 40f, 60f, 21f, 2.5f }, menu.weaponsSliders.Select(s => s.value));
		Assert.Equal(("PURCHASE", "500"), (StoreButtons(menu), Text("Price")));
		menu.hideWeapons();
		Assert.DoesNotContain(menu.weapons, w => w.activeSelf);
	}

	[Fact]
	public void BuyingTakesThePriceOnlyFromEnoughCash() {
		GameMenu menu = Find<GameMenu>();
		menu.openShop();
		menu.nextForwardWeapon(true);
		// With 300 cash and a price of 500, nothing changes. At 800, the purchase leaves 800 − 500
		// = 300, so the Cash text reads "300" both times.
		menu.buyWeapon();
		Assert.Equal(0, PlayerPrefs.GetInt("weaponLock1"));
		Assert.Equal(("300", "PURCHASE"), (Text("Cash"), StoreButtons(menu)));
		Assert.StartsWith("Insufficient cash", Text("PopupStatus"));
		PlayerPrefs.SetInt("cash", 800);
		menu.buyWeapon();
		Assert.Equal(1, PlayerPrefs.GetInt("weaponLock1"));
		Assert.Equal(("300", "EQUIP"), (Text("Cash"), StoreButtons(menu)));
		Assert.StartsWith("Congratulations", Text("PopupStatus"));
	}

	[Fact]
	public void AnEquippedWeaponIsSelectedAndCarriedInMissions() {
		// Marks the third weapon as bought. Three presses from index 0 stop at index 2, which is
		// why EQUIP shows there.
		PlayerPrefs.SetInt("weaponLock2", 1);
		GameMenu menu = Find<GameMenu>();
		menu.openShop();
		menu.nextForwardWeapon(true);
		menu.nextForwardWeapon(true);
		menu.nextForwardWeapon(true);
		Assert.Equal("EQUIP", StoreButtons(menu));
		menu.equipWeapon();
		Assert.Equal((2, "SELECTED"), (PlayerPrefs.GetInt("selectedWeapon"), StoreButtons(menu)));
		// Back on weapon 0, which was SELECTED at the start, the button now reads EQUIP because
		// the selection moved to weapon 2.
		menu.nextForwardWeapon(false);
		menu.nextForwardWeapon(false);
		Assert.Equal("EQUIP", StoreButtons(menu));
		// skip places the player at once, so the weapon shown in the mission can be checked right
		// away.
		StartMission().skip();
		Assert.Equal(new[] { false, false, true }, Find<GameManager>().weapons.Select(w => w.activeSelf));
	}

	[Fact]
	public void SettingsAreStoredAppliedAndRestored() {
		GameMenu menu = Find<GameMenu>();
		(menu.SoundsEffectsSlider.value, menu.MusicSlider.value, menu.GameQualitySlider.value) = (0.5f, 0.25f, 1);
		menu.changeSoundEffectsVolume(menu.SoundsEffectsSlider);
		menu.changeMusicVolume(menu.MusicSlider);
		menu.changeQualitySettings(menu.GameQualitySlider);
		menu.applyQualitySetting();
		Assert.Equal((0.5f, 0.25f, 1f, 1), (GameValues.SoundEffectsVolume, GameValues.MusicVolume, GameValues.GameQuality, QualitySettings.GetQualityLevel()));
		// Rebuilding the scenes from PlayerPrefs proves the settings were stored, not just held in
		// memory.
		Scenes.Start();
		menu = Find<GameMenu>();
		Assert.Equal(new[] { 0.5f, 0.25f, 1f }, new[] { menu.SoundsEffectsSlider, menu.MusicSlider, menu.GameQualitySlider }.Select(s => s.value));
		StartMission();
		Assert.Contains("sound instructions at volume 0.5", output.ToString());
		// The example reads stdin until ReadLine returns null, which here is the end of these two
		// lines. "NAME=VALUE" sets that slider before the call and passes VALUE converted to the
		// parameter's type. LoadMissionValues given 1 shows "2/3", the zero-based second mission.
		Console.SetIn(new StringReader("GameMenu.applyQualitySetting MusicSlider=0.4\nGameMenu.LoadMissionValues QualitySlider=1\n"));
		typeof(Scenes).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
		Assert.Equal((0.4f, 1f, "2/3"), (Find<GameMenu>().MusicSlider.value, Find<GameMenu>().GameQualitySlider.value, Text("MissionNumber")));
	}

	[Fact]
	public void AWatchedRewardVideoGivesCash() {
		Find<GameMenu>().loadRewardVideo();
		// 300 starting cash plus the 300 reward gives 600.
		Assert.Equal(("600", "You have been rewarded 300 cash."), (Text("Cash"), Text("PopupStatus")));
	}

	[Fact]
	public void TheNativeAdShowsAndHides() {
		Find<GameMenu>().showNativeAd();
		Assert.True(AdNetwork.nativeAdShown);
		Find<GameMenu>().hideNativeAd();
		Assert.False(AdNetwork.nativeAdShown);
	}

	[Fact]
	public void RateUsOpensTheStorePage() {
		Find<GameMenu>().RateUs();
		Assert.Contains("open URL https://play.google.com/store/apps/details?id=com.example.game", output.ToString());
	}

	[Fact]
	public void TheBriefingShowsTheMissionThenPlacesThePlayer() {
		Mission mission = StartMission();
		GameManager manager = Find<GameManager>();
		Assert.Equal((true, false, true, false), (manager.Bases[0].activeSelf, manager.Bases[1].activeSelf, manager.InstructionsUI.activeSelf, manager.PlayerUI.activeSelf));
		// Spawned objects carry the "(Clone)" suffix that instantiated copies get.
		Assert.All(new[] { "FuelTank(Clone)", "Guard(Clone)", "Patrol(Clone)", "Car(Clone)", "Driver(Clone)", "Walker(Clone)" }, name => Assert.NotNull(GameObject.Find(name)));
		Assert.Contains("sound instructions", output.ToString());
		// The briefing types its lines over time: the first line is shown by 2 seconds, the second
		// by 6, and the player is placed near (5, 5) by 12.5.
		Engine.Run(2);
		Assert.Equal("Hostiles hold the base.", Text("BriefingText"));
		Engine.Run(4);
		Assert.Equal("Take them out, spare nobody.", Text("BriefingText"));
		At(10, -10, mission.PreviewCamera.transform);
		Engine.Run(6.5f);
		At(5, 5, mission.playerPrefab.transform);
		Assert.Equal((false, true, true), (manager.InstructionsUI.activeSelf, manager.PlayerUI.activeSelf, manager.weapons[0].activeSelf));
		Assert.Contains("sound ok-ready", output.ToString());
	}

	[Fact]
	public void SkippingCreatesThePlayerAtOnceAndStopsTheBriefing() {
		Mission mission = StartMission();
		// Skipping at 1.2 seconds must freeze the typed text and the camera and stop later
		// briefing steps. "ok-ready" then sounds just once, not a second time when the briefing
		// would have ended.
		Engine.Run(1.2f);
		mission.skip();
		Vector3 camera = mission.PreviewCamera.transform.position;
		string typed = mission.MissionDetailsTextField.text;
		At(5, 5, mission.playerPrefab.transform);
		Engine.Run(0.2f);
		Assert.Equal(typed, mission.MissionDetailsTextField.text);
		Engine.Run(13);
		Assert.Equal(camera, mission.PreviewCamera.transform.position);
		Assert.DoesNotContain("spare", mission.MissionDetailsTextField.text);
		Assert.Single(output.ToString().Split('\n'), line => line.StartsWith("sound ok-ready"));
	}

	[Fact]
	public void ClearingEveryEnemyCivilianAndRequiredTargetWinsTheMission() {
		Mission mission = StartMission();
		mission.skip();
		GameManager manager = Find<GameManager>();
		// Enemies go first, then civilians one at a time. "Cleared" is missing until the fuel
		// tank, the last required target, is removed, and then one frame prints it.
		foreach (AI ai in Object.FindObjectsOfType<AI>()) {
			mission.removeObject(ai.gameObject, "Enemy");
		}
		Civilian[] civilians = Object.FindObjectsOfType<Civilian>();
		mission.removeObject(civilians[0].gameObject, "Civil");
		Engine.Run(1);
		Assert.DoesNotContain("Cleared", output.ToString());
		mission.removeObject(civilians[1].gameObject, "Civil");
		Engine.Frame();
		Assert.DoesNotContain("Cleared", output.ToString());
		mission.removeObject(GameObject.Find("FuelTank(Clone)"), "DestroyableObject");
		Engine.Frame();
		Assert.Contains("Cleared", output.ToString());
		// After about 1.1 seconds the weapon is put away, and 2 seconds later the rewards are
		// saved: cash 300 + 300 = 600, xp 300. LockStatus1 is read with a default of 1, so 0 shows
		// it was written as unlocked.
		Engine.Run(1.1f);
		Assert.False(manager.weapons[0].activeSelf);
		Engine.Run(2);
		Assert.Equal((600, 300, 0), (PlayerPrefs.GetInt("cash"), PlayerPrefs.GetInt("xp"), PlayerPrefs.GetInt("LockStatus1", 1)));
		Assert.True(manager.MissionCompleteScreen.activeSelf);
		Assert.Contains("sound mission-successful", output.ToString());
	}

	[Fact]
	public void TheLastMissionUnlocksNone() {
		PlayerPrefs.SetInt("LockStatus2", 0);
		Scenes.Start();
		Find<GameMenu>().nextForwardMissions(true);
		Find<GameMenu>().nextForwardMissions(true);
		// doGameOver ends the mission at once. Both lock keys still read 1 through their default,
		// so the last mission opened neither the first mission nor a fourth.
		StartMission().doGameOver();
		Assert.Equal((1000, 1, 1), (PlayerPrefs.GetInt("cash"), PlayerPrefs.GetInt("LockStatus1", 1), PlayerPrefs.GetInt("LockStatus3", 1)));
	}

	[Fact]
	public void BackToTheMenuShowsTheRewardsAndTheNextMissionUnlocked() {
		// The trip back to the menu also passes through the loading screen. There, 300 xp shows as
		// level 2.
		StartMission().doGameOver();
		Find<GameManager>().loadMenu();
		Engine.Frame();
		Assert.NotNull(Find<LoadingData>());
		Engine.Run(0.1f);
		Assert.Equal(("600", "XP Level 2"), (Text("Cash"), Text("Level")));
		Find<GameMenu>().nextForwardMissions(true);
		Assert.True(Find<GameMenu>().StartButton.interactable);
		Assert.NotNull(Find<Ads>());
		Assert.True(AdNetwork.nativeAdShown);
	}

	[Fact]
	public void APatrolWalksItsRouteRoundAndCiviliansEscape() {
		StartMission();
		// Single also asserts that there is one patrol, one driver and one walker.
		AI patrol = Object.FindObjectsOfType<AI>().Single(ai => ai.walkOnPatrol);
		Civilian driver = Object.FindObjectsOfType<Civilian>().Single(c => c.EscapeOnVehicle), walker = Object.FindObjectsOfType<Civilian>().Single(c => !c.EscapeOnVehicle);
		Engine.Run(1.5f);
		At(6, 6, driver);
		At(8, 8, walker);
		List<int> reached = new List<int>();
		// 400 frames make 8 seconds. A waypoint is recorded when the patrol sits exactly on it,
		// skipping repeats. Exact equality works because MoveTowards lands exactly on its target,
		// and the sequence 1, 2, 0, 1 shows the route looping.
		for (int frame = 0; frame < 400; frame++) {
			Engine.Frame();
			int waypoint = Array.FindIndex(patrol.waypointGroup.waypoints, w => w.position.Equals(patrol.transform.position));
			if (waypoint >= 0 && (reached.Count == 0 || reached[^1] != waypoint)) {
				reached.Add(waypoint);
			}
		}
		Assert.Equal(new[] { 1, 2, 0, 1 }, reached);
		// The driver ends where the vehicle is, having escaped in it.
		At(40, 40, Find<VehicleControl>());
		At(40, 40, driver);
		Engine.Run(2);
		At(0, 30, walker);
	}

	[Fact]
	public void SoundsPlayAtTheSoundEffectsVolume() {
		// The volume is read from PlayerPrefs when the mission starts, so it must be set before
		// StartMission.
		PlayerPrefs.SetFloat("SoundEffectsVolume", 0.3f);
		StartMission();
		SoundManager sounds = Find<SoundManager>();
		sounds.PlayClick();
		sounds.PlayMissionFailed();
		sounds.PlayReady();
		Assert.All(new[] { "click", "mission-failed", "ok-ready" }, clip => Assert.Contains($"sound {clip} at volume 0.3", output.ToString()));
	}
}
