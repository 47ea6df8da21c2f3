/*
 * Runs one mission. When enabled, it reads its lock state, builds the scene content and flies a
 * preview camera along a path while briefing text types out, then hands control to the player.
 * setupGame activates the mission's base and spawns destroyables, enemies, vehicles and civilians,
 * keeping those that count toward completion in the Required arrays. removeObject nulls the
 * matching slot when something is removed. Once createPlayer sets gameStarted, FixedUpdate polls
 * checkAllObjectivesCleared until every tracked slot is null, then schedules GameManager's hide
 * and success steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class Mission : MonoBehaviour {

	public int MissionIndex;
	public int missionBase;
	public string MissionSummary;
	public SoundManager _SM;
	public GameManager _gameManager;

	[Space(10)][Header("Destroyable Objects")]
	public GameObject[] DestroyableObjects;
	public Transform[] DestroyableObjectsPositions;
	public bool[] IsMissionRequired;

	[Space(10)][Header("Player")]
	public int XP_Reward = 100;
	public int CashReward = 300;
	/// <summary>
	/// 1 means locked; OnEnable replaces this from PlayerPrefs whenever MissionIndex isn't 0.
	/// </summary>
	public int isLocked = 1;
	public GameObject playerPrefab;
	public Transform playerPosition;

	[Space(10)][Header("Preview Camera")]
	public string[] details;
	public Transform[] DetailCameraPoints;
	public float[] detailsTime;
	public GameObject PreviewCamera;

	[Space(10)][Header("AI Objects")]
	[Tooltip("Array Indexes: Sniper, Stand and shoot, Paterol stand and shoot, Stand and shoot")]
	public GameObject[] AI_Prefabs;
	public WaypointGroup[] AI_Walkpoints;
	public Transform[] AI_InitPoints;
	public float[] AI_InitTime;

	[Space(10)][Header("Civilian Objects")]
	public GameObject[] CivilianPrefabs;
	public Transform[] CivilianInitPoints;
	public Transform[] CivilianEscapePoints;
	public float[] CivillianDelay;

	[Space(10)][Header("Vehicles")]
	public GameObject[] VehiclesPrefabs;
	public Transform[] VehiclesInitPoints;
	public Transform[] VehiclesEscapePoints;

	[Space(10)][Header("Required UI Elements")]
	public GameObject loadingScreen;
	public Text MissionDetailsTextField;
	[HideInInspector]public int totalRequiredKills;
	public GameObject[] RequiredAIPlayers, RequiredCivilians, RequiredDestroyableObjects, RequiredVehicles;
	bool AllObjectivesCleared, gameStarted;
	/// <summary>
	/// MissionRequiredObjectLength counts the required destroyables packed into
	/// RequiredDestroyableObjects.
	/// </summary>
	int MissionRequiredObjectLength, AICreationIndex, CivilianCreationIndex;

	float letterDelay = 0.01f;
	bool doSkip;
	private string textToWrite;
	int detailsTypingIndex;


	/// <summary>
	/// Order matters: the Required arrays are sized before setupGame fills them, and _gameManager
	/// must be found first because setupGame reads its Bases. Here LockStatus is keyed by
	/// MissionIndex and defaults to 0.
	/// </summary>
	void OnEnable() {
		if (MissionIndex != 0) {
			isLocked = PlayerPrefs.GetInt("LockStatus" + MissionIndex.ToString(), 0);
		}
		RequiredAIPlayers = new GameObject[AI_Prefabs.Length];
		RequiredCivilians = new GameObject[CivilianPrefabs.Length];
		RequiredDestroyableObjects = new GameObject[DestroyableObjects.Length];
		RequiredVehicles = new GameObject[VehiclesPrefabs.Length];
		_gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
		_gameManager.InstructionsStarted();
		Time.timeScale = 1;
		MovePreviewCamera();
		setupGame();
	}

	void Update() {
		
	}

	void FixedUpdate() {
		if (gameStarted) {
			checkAllObjectivesCleared();
		}
	}

	/// <summary>
	/// Nulls every slot holding go in the list named by type; any other type string changes
	/// nothing, and vehicles aren't tracked.
	/// </summary>
	public void removeObject(GameObject go, string type) {
		if (type == "Enemy") {
			for (int i = 0; i < RequiredAIPlayers.Length; i++) {
				if (RequiredAIPlayers[i] == go) {
					RequiredAIPlayers[i] = null;
				}
			}
		} else if (type == "Civil") {
			for (int i = 0; i < RequiredCivilians.Length; i++) {
				if (RequiredCivilians[i] == go) {
					RequiredCivilians[i] = null;
				}
			}
		} else if (type == "DestroyableObject") {
			for (int i = 0; i < RequiredDestroyableObjects.Length; i++) {
				if (RequiredDestroyableObjects[i] == go) {
					RequiredDestroyableObjects[i] = null;
				}
			}
		}
	}

	/// <summary>
	/// Returns at the first non-null slot. Destroyable slots that setupGame left unfilled stay null
	/// and count as cleared. The AllObjectivesCleared flag makes the success sequence start only
	/// once.
	/// </summary>
	public void checkAllObjectivesCleared() {
		if (!AllObjectivesCleared) {
			for (int i = 0; i < RequiredAIPlayers.Length; i++) {
				if (RequiredAIPlayers[i] != null) {
					return;
				}
			}
			for (int i = 0; i < RequiredCivilians.Length; i++) {
				if (RequiredCivilians[i] != null) {
					return;
				}
			}
			for (int i = 0; i < RequiredDestroyableObjects.Length; i++) {
				if (RequiredDestroyableObjects[i] != null) {
					return;
				}
			}
			print("Cleared");
			totalRequiredKills = RequiredAIPlayers.Length + RequiredCivilians.Length;
			// Invoke calls methods by name, so renaming them breaks this. Weapons hide after 1
			// second and success is reported after 3.
			Invoke("hideWeapons", 1);
			Invoke("doGameOver", 3);
			AllObjectivesCleared = true;
		}
	}
	public void hideWeapons() {
		_gameManager.hideWeapon();
	}
	public void doGameOver() {
		_gameManager.MissionSuccessful();
	}

	public void setupGame() {
		for (int i = 0; i < _gameManager.Bases.Length; i++) {
			_gameManager.Bases[i].SetActive(false);
		}
		_gameManager.Bases[missionBase].SetActive(true);
		for (int i = 0; i < DestroyableObjects.Length; i++) {
			// The three destroyable arrays are read at the same index. Required objects are packed
			// from slot 0, so flags false, true, true fill slots 0 and 1.
			GameObject _go = Instantiate(DestroyableObjects[i], DestroyableObjectsPositions[i].position, DestroyableObjectsPositions[i].rotation);
			if (IsMissionRequired[i]) {
				RequiredDestroyableObjects[MissionRequiredObjectLength] = _go;
				MissionRequiredObjectLength++;
			}
		}
		// Vehicles are created before civilians because a civilian escaping by vehicle takes
		// RequiredVehicles at its own index.
		invokeAI();
		createVehicles();
		invokeCivilians();
		_SM.PlayInstructions();
	}

	void invokeAI() {
		for (int i = 0; i < AI_Prefabs.Length; i++) {
			RequiredAIPlayers[i] = Instantiate(AI_Prefabs[i], AI_InitPoints[i].position, AI_InitPoints[i].rotation);
			// Only patrolling enemies get the waypoint group at their own index and an explicit
			// activation.
			if (RequiredAIPlayers[i].GetComponent<AI>().walkOnPatrol) {
				RequiredAIPlayers[i].GetComponent<AI>().waypointGroup = AI_Walkpoints[i];
				RequiredAIPlayers[i].SetActive(true);
			}
		}
	}
	void invokeCivilians() {
		for (int i = 0; i < CivilianPrefabs.Length; i++) {
			RequiredCivilians[i] = Instantiate(CivilianPrefabs[i], CivilianInitPoints[i].position, CivilianInitPoints[i].rotation);
			if (RequiredCivilians[i].GetComponent<Civilian>().EscapeOnVehicle) {
				RequiredCivilians[i].GetComponent<Civilian>()._releventVehicle = RequiredVehicles[i].GetComponent<VehicleControl>();
			}
			RequiredCivilians[i].GetComponent<Civilian>().DestinationPoint = CivilianEscapePoints[i];
			RequiredCivilians[i].GetComponent<Civilian>().delay = CivillianDelay[i];
			RequiredCivilians[i].SetActive(true);
		}
	}
	void createVehicles() {
		for (int i = 0; i < VehiclesPrefabs.Length; i++) {
			// Uses the spawn point's local rotation. The escape point is optional and is skipped
			// when the array is empty or the slot is null.
			GameObject _vehicle = Instantiate(VehiclesPrefabs[i], VehiclesInitPoints[i].position, VehiclesInitPoints[i].localRotation);
			RequiredVehicles[i] = _vehicle;
			if (VehiclesEscapePoints.Length > 0 && VehiclesEscapePoints[i]!=null) {
				_vehicle.GetComponent<VehicleControl>().DestinationPoint = VehiclesEscapePoints[i];
			}
		}
	}


	/// <summary>
	/// Snaps the camera to the first point, then tweens it along all points over 12 seconds; on
	/// completion iTween calls createPlayer on this object. One StartTyping is scheduled for each
	/// details entry at its detailsTime.
	/// </summary>
	public void MovePreviewCamera() {
		PreviewCamera.transform.position = DetailCameraPoints[0].position;
		PreviewCamera.transform.rotation = DetailCameraPoints[0].rotation;
		iTween.MoveTo(PreviewCamera, iTween.Hash("name", "previewCameraMoveTo", "path", DetailCameraPoints, "time", 12f, "orienttopath", true, "easetype", iTween.EaseType.linear, "oncomplete", "createPlayer", "oncompletetarget", this.gameObject));
		for (int i = 0; i < details.Length; i++) {
			Invoke("StartTyping", detailsTime[i]);
		}
	}

	/// <summary>
	/// Ends the briefing: places the player object, hides the camera and the briefing panel,
	/// notifies GameManager, and sets gameStarted so objective polling begins.
	/// </summary>
	public void createPlayer() {
		playerPrefab.transform.position = playerPosition.position;
		PreviewCamera.SetActive(false);
		MissionDetailsTextField.transform.parent.gameObject.SetActive(false);
		_gameManager.MissionInstructionsFinished();
		_SM.PlayReady();
		_gameManager.InstructionsEnded();
		gameStarted = true;
	}
	public void skip() {
		// doSkip makes any running typing exit. The tween is stopped by the name given in
		// MovePreviewCamera, then createPlayer runs at once.
		doSkip = true;
		iTween.StopByName(gameObject, "previewCameraMoveTo");
		createPlayer();
	}
	//----------Preview Camera------------//

	public void StartTyping() {		
		// detailsTypingIndex advances only when typeText finishes a whole entry, so a call that
		// arrives earlier restarts the same entry.
		textToWrite = details[detailsTypingIndex];
		MissionDetailsTextField.text = string.Empty;
		StartCoroutine(typeText());
	}

	/// <summary>
	/// Appends one character per letterDelay wait, and each wait lasts at least one frame, so a
	/// 200-character entry takes at least 2 seconds. A skip exits without advancing the index.
	/// </summary>
	IEnumerator typeText() {
		foreach (char letters in textToWrite.ToCharArray()) {
			if (!doSkip) {
				MissionDetailsTextField.text += letters;
				yield return new WaitForSeconds(letterDelay);
			} else {
				yield break;
			}
		}
		detailsTypingIndex++;
	}
}
