/*
 * Builds each scene in code: Start gives Engine a builder that turns scene index 1 into the menu,
 * 2 into the loading screen and any other index into gameplay, then opens index 1. The builders
 * make objects with Make, Add, Pictured and Points and put them in the public fields of the game's
 * scripts, while Prefab takes template objects out of the live scene. Menu and Gameplay both fill
 * missions through MissionData, so a mission's base, summary and rewards agree in both scenes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The game's three scenes, built in code as Unity's scene files would hold them; art is blank placeholders.
public static class Scenes {
	/// <summary>
	/// Indexed by mission index in MissionData, so only indices 0 to 2 are valid.
	/// </summary>
	static string[] summaries = { "Clear the desert outpost", "Free the harbour", "Storm the compound" };

	// Starts a new run on the menu and runs its first frame.
	public static void Start() {
		// The cast gives the conditional a delegate type, since two method groups alone have none;
		// the chosen builder is then invoked at once.
		Engine.Start(index => (index == 1 ? Menu : index == 2 ? (System.Action)Loading : Gameplay)(), 1);
		Engine.Frame();
	}

	/// <summary>
	/// An inactive object is skipped by FindWithTag, Find and the frame updates until
	/// SetActive(true); with no parent it sits at the root.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, bool active = true) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent?.transform;
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

	/// <summary>
	/// Engine.Prefab removes it from the scene, so it is neither updated nor found and can serve as
	/// a template for Instantiate.
	/// </summary>
	static GameObject Prefab(string name) {
		GameObject go = new GameObject(name);
		Engine.Prefab(go);
		return go;
	}

	/// <summary>
	/// Reads the numbers as x, z pairs at height 0, each pair a new root object: Points(0, 10, 10,
	/// 10, 10, 0) gives (0, 0, 10), (10, 0, 10) and (10, 0, 0); an odd last number is dropped.
	/// </summary>
	static Transform[] Points(params float[] xz) => Enumerable.Range(0, xz.Length / 2).Select(i => {
		Transform point = Make("Point").transform;
		point.position = new Vector3(xz[2 * i], 0, xz[2 * i + 1]);
		return point;
	}).ToArray();

	static Sprite Art(string name) => new Sprite { name = name };

	// An object with a picture: a weapon, a base, a target.
	static GameObject Pictured(string name, GameObject parent = null, bool active = true) {
		GameObject go = Make(name, parent, active);
		go.AddComponent<Image>().sprite = Art(name);
		return go;
	}

	/// <summary>
	/// Rewards grow with the index and the base alternates: index 0 gives base 0, 300 cash and 150
	/// XP; index 1 gives base 1, 500 and 200; index 2 gives base 0, 700 and 250.
	/// </summary>
	static Mission MissionData(GameObject go, int i) {
		Mission mission = go.AddComponent<Mission>();
		mission.MissionIndex = i;
		mission.missionBase = i % 2;
		mission.MissionSummary = summaries[i];
		mission.details = new[] { "Hostiles hold the base.", "Take them out, spare nobody." };
		mission.CashReward = 300 + 200 * i;
		mission.XP_Reward = 150 + 50 * i;
		return mission;
	}

	static void Menu() {
		GameMenu menu = Add<GameMenu>("GameMenu");
		menu.SoundsEffectsSlider = Add<Slider>("SoundEffectsSlider");
		menu.MusicSlider = Add<Slider>("MusicSlider");
		menu.GameQualitySlider = Add<Slider>("QualitySlider");
		menu.AdsObject = Prefab("AdsObject");
		menu.AdsObject.tag = "Ads";
		menu.AdsObject.AddComponent<Ads>();
		menu.levelTexts = new[] { Add<Text>("Level") };
		menu.cashTexts = new[] { Add<Text>("Cash") };
		menu.MissionBaseTitle = Add<Text>("MissionBase");
		menu.MissionNumbersText = Add<Text>("MissionNumber");
		menu.MissionTitleText = Add<Text>("MissionTitle");
		menu.MissionDetailsText = Add<Text>("MissionDetails");
		menu.MissionRewardText = Add<Text>("MissionReward");
		menu.MissionXPRewardText = Add<Text>("MissionXPReward");
		menu.MissionImage = Add<Image>("MissionImage");
		menu.MissionImageSprite = new[] { Art("mission1"), Art("mission2"), Art("mission3") };
		// These mission objects are prefabs and stay out of the scene, so their Mission components
		// never get Start or Update here and only carry data.
		menu.Missions = Enumerable.Range(0, 3).Select(i => MissionData(Prefab("Mission" + (i + 1)), i)).ToArray();
		menu.EnvironmentTitles = new[] { "Desert Base", "Harbour" };
		menu.MissionLockScreen = Pictured("LockScreen");
		menu.StartButton = Add<Button>("Start");
		menu.previewCamera = Add<Camera>("PreviewCamera").gameObject;
		menu.movePoints = Points(0, 10, 10, 10, 10, 0);
		GameObject preview = Make("WeaponPreview");
		// Stats grow with position: Beretta costs 0 with damage 20, range 30, clip 12, reload 1.5;
		// M4 costs 1000 with 60, 90, 30, 3.5. Each starts hidden under WeaponPreview.
		menu.weapons = new[] { "Beretta", "AK-47", "M4" }.Select((weapon, i) => {
			weaponDetails details = Pictured(weapon, preview, false).AddComponent<weaponDetails>();
			(details.price, details.Damage, details.Range, details.ClipSize, details.ReloadTime) = (500 * i, 20 + 20 * i, 30 + 30 * i, 12 + 9 * i, 1.5f + i);
			return details.gameObject;
		}).ToArray();
		menu.weaponsSliders = new[] { "Damage", "Range", "ClipSize", "ReloadTime" }.Select(s => Add<Slider>(s)).ToArray();
		menu.storeButtons = new[] { "SELECTED", "EQUIP", "PURCHASE" }.Select(b => Add<Button>(b)).ToArray();
		menu.priceText = Add<Text>("Price");
		menu.popup = Make("Popup", null, false);
		menu.popupStatus = Add<Text>("PopupStatus", menu.popup);
	}

	static void Loading() {
		LoadingData loading = Add<LoadingData>("LoadingData");
		loading.gunsImages = Enumerable.Range(1, 20).Select(i => Art("gun" + i)).ToArray();
		loading.headingText = Add<Text>("GunName");
		loading.detailsText = Add<Text>("GunDetails");
		loading.speiteImage = Add<Image>("GunImage");
	}

	static void Gameplay() {
		SoundManager sounds = Add<SoundManager>("SoundManager");
		sounds._AS = sounds.gameObject.AddComponent<AudioSource>();
		(sounds.MissionSuccessful, sounds.MissionFailed, sounds.clickSound, sounds.instructionsStart) = (new AudioClip { name = "mission-successful" }, new AudioClip { name = "mission-failed" }, new AudioClip { name = "click" }, new AudioClip { name = "instructions" });
		sounds.OkReady = new[] { new AudioClip { name = "ok-ready" } };
		GameManager manager = Add<GameManager>("GameManager");
		manager.gameObject.tag = "GameManager";
		// Two bases, matching the 0 or 1 that MissionData stores in missionBase.
		manager.Bases = new[] { Pictured("DesertBase"), Pictured("Harbour") };
		manager.InstructionsUI = Make("Briefing");
		Text details = Add<Text>("BriefingText", manager.InstructionsUI);
		Add<Button>("Skip", manager.InstructionsUI);
		manager.PlayerUI = Make("HUD");
		Add<Text>("Ammo", manager.PlayerUI).text = "30/90";
		manager.MissionCompleteScreen = Make("MissionComplete", null, false);
		Add<Text>("CompleteTitle", manager.MissionCompleteScreen).text = "Mission complete";
		Add<Button>("BackToMenu", manager.MissionCompleteScreen);
		GameObject player = Add<Camera>("Player").gameObject;
		// Same names and order as the menu's weapons, all hidden; MissionInstructionsFinished
		// shows the one at the stored selectedWeapon index.
		manager.weapons = new[] { "Beretta", "AK-47", "M4" }.Select(weapon => Pictured(weapon, player, false)).ToArray();
		GameObject previewCamera = Add<Camera>("PreviewCamera").gameObject;
		GameObject target = Prefab("FuelTank");
		target.AddComponent<Image>().sprite = Art("fuel-tank");
		GameObject[] enemies = { Prefab("Guard"), Prefab("Patrol") };
		enemies[0].AddComponent<AI>();
		// Only the second enemy patrols; its entry in AI_Walkpoints below is the route, and the
		// guard's entry is null.
		enemies[1].AddComponent<AI>().walkOnPatrol = true;
		WaypointGroup route = Add<WaypointGroup>("Route");
		route.waypoints = Points(20, 0, 24, 0, 24, 4);
		GameObject[] civilians = { Prefab("Driver"), Prefab("Walker") };
		civilians[0].AddComponent<Civilian>().EscapeOnVehicle = true;
		civilians[1].AddComponent<Civilian>();
		GameObject car = Prefab("Car");
		car.AddComponent<VehicleControl>();
		manager.Missions = Enumerable.Range(0, 3).Select(i => {
			// Missions start inactive; GameManager.Start activates only the one at the stored
			// missiontoload index.
			Mission mission = MissionData(Make("Mission" + (i + 1), null, false), i);
			mission._SM = sounds;
			// Every mission shares the sound manager, camera, text field, player and prefabs, but
			// Points makes fresh point objects for each.
			mission.DetailCameraPoints = Points(0, -10, 10, -10, 10, -20);
			mission.detailsTime = new[] { 1f, 5f };
			mission.PreviewCamera = previewCamera;
			mission.MissionDetailsTextField = details;
			mission.playerPrefab = player;
			mission.playerPosition = Points(5, 5)[0];
			(mission.DestroyableObjects, mission.DestroyableObjectsPositions, mission.IsMissionRequired) = (new[] { target }, Points(15, 15), new[] { true });
			(mission.AI_Prefabs, mission.AI_Walkpoints, mission.AI_InitPoints) = (enemies, new[] { null, route }, Points(18, 18, 20, 0));
			(mission.CivilianPrefabs, mission.CivilianInitPoints, mission.CivilianEscapePoints, mission.CivillianDelay) = (civilians, Points(6, 6, 8, 8), Points(0, 30, 0, 30), new[] { 2f, 3f });
			(mission.VehiclesPrefabs, mission.VehiclesInitPoints, mission.VehiclesEscapePoints) = (new[] { car }, Points(9, 6), Points(40, 40));
			return mission;
		}).ToArray();
	}
}
