/*
 * Runs the online multiplayer side of the game over Photon: connecting, login and lobby screens,
 * creating or joining rooms with a timeout and error popup, and then a repeating round cycle
 * inside the room. The master client decides the next mode (coins or infection) and map and pushes
 * them to every client through RPCs on the scene PhotonView, while each client counts its own
 * timers down in Update. A round moves from free roam to a 10-second countdown (SetNextGameMode),
 * then to play (SetGameMode plus a mode timer), then to EndCurrentGame's results, and
 * RemoveResults returns everyone to free roam, where the master's next name refresh can start the
 * cycle again. Infection roles are shared through each player's "InfectedStatus" custom property,
 * which every counting loop reads.
 */
using UnityEngine;
using System;
using System.Collections;

public class RandomMatchmaker : Photon.MonoBehaviour {
	/// <summary>
	/// PhotonView on this object; every RPC in this class goes out through it, so it has to be
	/// found in Start before the first name refresh or mode change sends anything.
	/// </summary>
	private PhotonView ScenePhotonView;

	public string versionNumber;
	public bool DebugInfo;
	public Transform hud;
	/// <summary>
	/// Mode being played now; nextGameMode differs from it only while a change is queued, and
	/// Update copies nextGameMode into it on the master once the countdown runs out.
	/// </summary>
	private string gameMode = "FreeRoam";
	private string nextGameMode = "FreeRoam";
	/// <summary>
	/// Exclusive upper bound for the mode roll in NewGameMode: Range(0, 2) gives 0 for coins or 1
	/// for infection.
	/// </summary>
	private int numGameModes = 2;
	private UILabel connectionStatusText;
	private UILabel mobileStatusText;
	private UILabel loadingText;
	private UILabel countdownText;
	private UILabel countdownTimerText;
	private UILabel goLabel;
	/// <summary>
	/// Seconds the "Go!" label stays fully opaque before Update starts fading it.
	/// </summary>
	private float goTimer;
	private UIButton onlineButton;
	private bool updateNames;
	private float nameUpdateTimer;
	private TextMesh playerName;
	private PhotonView pv;
	private GameObject[] gos;
	private PhotonController pControl;
	private UILabel playerUpdateLabel;
	private float playerUpdateTimer;
	/// <summary>
	/// Seconds left in the pre-round countdown; SetNextGameMode sets it to 10 and Update counts it
	/// down on every client.
	/// </summary>
	private float nextGameModeTimer;
	private UILabel modeText;
	/// <summary>
	/// Seconds left in the running round; a negative value on the master makes Update broadcast
	/// EndCurrentGame, which is how early wins are signalled.
	/// </summary>
	private float modeTimer;
	private UILabel modeTimerText;
	private UILabel modeTipText;
	private UILabel startingInText;
	/// <summary>
	/// Round lengths in seconds: coins runs 120, infection 180 on FOGArena or 120 on BlockFort, and
	/// the results screen stays up for 10.
	/// </summary>
	private int coinModeTimeLimit = 120;
	private int infectionModeTimeLimit = 180;
	private int resultsTimeLimit = 10;
	/// <summary>
	/// Seconds between game over and showing the Results panel; when it drops below zero Update
	/// shows the panel once and snaps it back to 0, which lets resultsTimer begin.
	/// </summary>
	private float resultsDelay;
	private int nextModeNum;
	private int playerCoins;
	/// <summary>
	/// Coins still to be spawned this round; the master removes 6 per wave and shares the new value
	/// through UpdateSpawningCoins.
	/// </summary>
	private int spawningCoins;
	private float coinTimer;
	private string freeRoamMode = "FreeRoam";
	private string coinMode = "Coins";
	private string infectionMode = "Infection";
	/// <summary>
	/// True on the one client chosen by the HostZombie RPC for the current infection round.
	/// </summary>
	private bool hostZombie;
	private float survivalTime;
	private int survivorsTagged;
	/// <summary>
	/// True once this client was tagged during an infection round; HostZombie keeps a tagged player
	/// from being reset to Survivor.
	/// </summary>
	private bool taggedZombie;
	private bool updateZombies;
	private float updateZombiesTimer;
	private bool zombiesWin;
	private float tagLabelTimer;
	private float zombieTargetTimer;
	public GameObject targetArrowObject;
	private MapSelection gameMap = MapSelection.FOGArena;
	private MapSelection nextMap = MapSelection.FOGArena;
	/// <summary>
	/// Map index shared over RPCs: 0 is FOGArena and 1 is BlockFort, as decoded in ChangeMap.
	/// </summary>
	private int nextMapNum;
	/// <summary>
	/// Runs while the SwitchingStage panel hides a map swap; ChangeMap arms it and Update finishes
	/// the swap.
	/// </summary>
	private float switchMapTimer;
	/// <summary>
	/// How many rounds in a row used lastMode; EndCurrentGame updates it and NewGameMode reads it
	/// to stop a third identical round.
	/// </summary>
	private int lastModeCounter;
	private string lastMode = "FreeRoam";
	/// <summary>
	/// Static flag read outside this class; the round flow sets it true around countdowns and game
	/// over and false when play starts in SetGameMode.
	/// </summary>
	public static bool repairTires = false;
	/// <summary>
	/// Retries spent on room names that already exist; OnPhotonCreateRoomFailed allows five before
	/// showing the error popup.
	/// </summary>
	private int createRoomFail;
	private int maxPlayers = 6;
	private RoomOptions roomOptions;
	/// <summary>
	/// Seconds until the lobby room list is rebuilt; 0 forces a rebuild on the next frame the lobby
	/// is visible.
	/// </summary>
	private float lobbyRefreshTimer;
	private float lobbyRefreshReset = 10.0f;
	/// <summary>
	/// Room-join timeout clock: -1 means idle, NewGame and the join methods set it to 0, and Update
	/// shows a timeout popup once it passes 5 seconds.
	/// </summary>
	private float loadingTimeout = -1.0f;
	private float resultsTimer;
	/// <summary>
	/// True from EndCurrentGame until RemoveResults; several handlers check it so players leaving
	/// or being tagged do not change a finished round.
	/// </summary>
	private bool resultsScreen;
	private UILabel resultsTimerLabel;
	private UILabel playerText;
	/// <summary>
	/// Credits paid at game over: 15, 10 and 5 for the top three distinct coin scores, 1 for anyone
	/// below them; infection reuses the first three by role.
	/// </summary>
	private int firstPlaceReward = 15;
	private int secondPlaceReward = 10;
	private int thirdPlaceReward = 5;
	private int bonusPlaceReward = 1;
	private GameObject camButton;
	private GameObject menuButton;
	/// <summary>
	/// Button heights saved in Start so RemoveResults can undo the shift EndCurrentGame applies
	/// under the banner ad.
	/// </summary>
	private float camButtonOriginalY;
	private float menuButtonOriginalY;
	private Vector2 adSize;
	private UILabel creditsWon;
	/// <summary>
	/// Static handle to the live instance, set in Start, for other scripts that report coins,
	/// crates and crashes.
	/// </summary>
	public static RandomMatchmaker Instance = null;
	public UIButton LeftArrow;
	public UIButton RightArrow;
	public UIButton BoostButton;
	public UIButton BrakePedal;
	public UIButton GasPedal;
	private float BonusDropTimeLimit = 40.0f;
	/// <summary>
	/// Set by NewGameMode on half of the rounds; Update spends it once by spawning the cargo plane
	/// when the round timer falls below 100 seconds.
	/// </summary>
	private bool BonusDrop = false;
	public GameObject BonusPlane;
	public GameObject BonusDropCrate;
	private float BonusDropTimer;
	/// <summary>
	/// Crate reward tiers in credits chosen by SetSpawnPlane; BonusDropReward holds this client's
	/// pending prize, and 0 means none.
	/// </summary>
	private int BonusDropUncommon = 10;
	private int BonusDropRare = 20;
	private int BonusDropLegendary = 50;
	private int BonusDropReward = 0;

	// Use this for initialization
	void Start () {
		// Registers the singleton, then connects with versionNumber as the game version so only
		// clients sending the same string are matched. The UI lookups below follow fixed NGUI
		// object paths under the "NGUI" tag; renaming or moving any of them makes Start fail with
		// a null reference.
		Instance = this;
		PhotonNetwork.ConnectUsingSettings(versionNumber);
		connectionStatusText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("ServerStatus").transform.Find("Label").GetComponent<UILabel>();
		mobileStatusText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MobileStatus").transform.Find("Label").GetComponent<UILabel>();
		loadingText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").transform.Find("Label").GetComponent<UILabel>();
		onlineButton = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MultiPlayerOnlineButton").GetComponent<UIButton>();
		// First run stores "Guest"; it also becomes the login input's default text, which
		// LoginButton uses when the field is left empty.
		if (!PlayerPrefs.HasKey("Username")) {
			PlayerPrefs.SetString("Username", "Guest");
		}
		Debug.Log("Username: " + PlayerPrefs.GetString("Username"));
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginPopup").transform.Find("UsernameInput").transform.Find("Label").gameObject.GetComponent<UIInput>().defaultText = PlayerPrefs.GetString("Username");
		ScenePhotonView = GetComponent<PhotonView>();

		modeText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeLabel").GetComponent<UILabel>();
		modeText.text = "Game Mode: FreeRoam";
		Debug.Log("GameMode starting at default: Free Roam");
		modeTimerText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeTimerLabel").GetComponent<UILabel>();
		modeTimerText.text = "Time Left: 2:00";
		countdownText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").GetComponent<UILabel>();
		countdownTimerText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").transform.Find("ModeCountdownTimer").GetComponent<UILabel>();
		modeTipText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").transform.Find("ModeCountdownTip").GetComponent<UILabel>();
		startingInText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").transform.Find("StartingIn").GetComponent<UILabel>();
		startingInText.text = string.Empty;
		modeTipText.text = string.Empty;
		countdownTimerText.text = string.Empty;
		pControl = GameObject.FindGameObjectWithTag("NGUI").transform.Find("PhotonController").GetComponent<PhotonController>();

		playerText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("PlayerList").GetComponent<UILabel>();
		playerUpdateLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerUpdateLabel").GetComponent<UILabel>();
		playerUpdateLabel.gameObject.SetActive(true);
		playerUpdateLabel.enabled = false;
		goLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("GoLabel").GetComponent<UILabel>();

		resultsTimerLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("ResultsTimerLabel").GetComponent<UILabel>();
		creditsWon = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("CreditsWon").GetComponent<UILabel>();

		// One options object serves every CreateRoom call, so each room caps at maxPlayers (6);
		// the lobby list hides rooms once they reach it.
		roomOptions = new RoomOptions() {maxPlayers = maxPlayers};
		lobbyRefreshTimer = 0.0f;

		camButton = GameObject.FindGameObjectWithTag("NGUI").transform.Find("CameraButtonMultiplayer").gameObject;
		// Remember the untouched heights before any banner shift moves these buttons.
		camButtonOriginalY = camButton.transform.localPosition.y;
		menuButton = GameObject.FindGameObjectWithTag("NGUI").transform.Find("MenuButtonMultiplayer").gameObject;
		menuButtonOriginalY = menuButton.transform.localPosition.y;
	}

	void OnJoinedLobby() {
	}

	/// <summary>
	/// Photon calls this when JoinRandomRoom finds no open room; the fallback creates a room named
	/// after the player, so a random join ends in a room or in OnPhotonCreateRoomFailed.
	/// </summary>
	void OnPhotonRandomJoinFailed() {
		Debug.Log("Couldn't join random room, creating one instead");
		loadingText.text = "Creating\nSession";
		PhotonNetwork.CreateRoom(PhotonNetwork.playerName+"'s game", roomOptions, TypedLobby.Default);
	}

	/// <summary>
	/// Opens the login popup and turns off the mode-select button colliders so nothing behind it
	/// can be pressed; LoginButton turns them back on. Nothing happens while the LoginError panel
	/// is shown.
	/// </summary>
	void ModeSelectMultiPlayerOnline() {
		if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginError").gameObject.activeSelf) {
			return;
		}
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginPopup").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("SinglePlayerButton").gameObject.collider.enabled = false;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MultiPlayerOnlineButton").gameObject.collider.enabled = false;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MenuButton").gameObject.collider.enabled = false;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MultiPlayerLocalButton").gameObject.collider.enabled = false;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("StatsButton").gameObject.collider.enabled = false;
	}

	/// <summary>
	/// Reads the typed name, or the input's default text when the field is empty, and checks the
	/// lower-cased name for any banned-list entry as a substring, so a banned word inside a longer
	/// name also fails. Success saves the name, swaps ModeSelect for OnlineLobby and fills the
	/// lobby labels; failure shows LoginError, which then blocks both this and
	/// ModeSelectMultiPlayerOnline.
	/// </summary>
	void LoginButton() {
		if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginError").gameObject.activeSelf) {
			Debug.LogError("Ermigerd");
			return;
		}
		PhotonNetwork.playerName = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginPopup").transform.Find("UsernameInput").transform.Find("Label").gameObject.GetComponent<UIInput>().value;
		if (PhotonNetwork.playerName == string.Empty) {
			PhotonNetwork.playerName = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginPopup").transform.Find("UsernameInput").transform.Find("Label").gameObject.GetComponent<UIInput>().defaultText;
		}
		string[] bannedWordsList = BannedWords.BannedList;
		bool isBanned = false;
		// The loop does not stop at the first hit; any single match is enough to reject the name.
		foreach (string bannedWord in bannedWordsList) {
			if (PhotonNetwork.playerName.ToLower().Contains(bannedWord)) {
				isBanned = true;
			}
		}
		if (!isBanned) {
			PlayerPrefs.SetString("Username", PhotonNetwork.playerName);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginPopup").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("SinglePlayerButton").gameObject.collider.enabled = true;
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MenuButton").gameObject.collider.enabled = true;
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MultiPlayerOnlineButton").gameObject.collider.enabled = true;
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("StatsButton").gameObject.collider.enabled = true;
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(true);
			// Same lobby refresh as RefreshOnlineLobby, run here directly after a fresh login.
			CurrencyManager.Instance.UpdateCurrency();
			ControlScript.Instance.ShowCurrentVehicle();
			UILabel playerNameLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").transform.Find("PlayerName").transform.Find("Label").gameObject.GetComponent<UILabel>();
			playerNameLabel.text = "Logged in as:\n" + PhotonNetwork.playerName;
			UILabel versionTitleLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").transform.Find("Title").transform.Find("VersionLabel").gameObject.GetComponent<UILabel>();
			versionTitleLabel.text = "Version " + PhotonNetwork.gameVersion;
			CurrencyManager.Instance.DailyLogin();
		} else {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginPopup").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginError").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Refreshes currency, vehicle preview and lobby labels without the login popup. Update calls
	/// it every frame while ControlScript.LoginFromGarage is set, so clearing that flag at the end
	/// makes it run once.
	/// </summary>
	public void RefreshOnlineLobby() {
		CurrencyManager.Instance.UpdateCurrency();
		ControlScript.Instance.ShowCurrentVehicle();
		UILabel playerNameLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").transform.Find("PlayerName").transform.Find("Label").gameObject.GetComponent<UILabel>();
		playerNameLabel.text = "Logged in as:\n" + PhotonNetwork.playerName;
		UILabel versionTitleLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").transform.Find("Title").transform.Find("VersionLabel").gameObject.GetComponent<UILabel>();
		versionTitleLabel.text = "Version " + PhotonNetwork.gameVersion;
		CurrencyManager.Instance.DailyLogin();
		ControlScript.LoginFromGarage = false;
	}

	/// <summary>
	/// Starts the join timeout at 0, then asks Photon for a room named "&lt;player&gt;'s game"; the
	/// outcome arrives in OnJoinedRoom or OnPhotonCreateRoomFailed.
	/// </summary>
	public void NewGame() {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(true);
		loadingText.text = "Creating\nSession";
		loadingTimeout = 0.0f;
		PhotonNetwork.CreateRoom(PhotonNetwork.playerName+"'s game", roomOptions, TypedLobby.Default);
	}

	/// <summary>
	/// Joins a room by the exact name shown on a lobby button; failure arrives in
	/// OnPhotonJoinRoomFailed and silence in the 5-second timeout.
	/// </summary>
	public void JoinExisting(string gameName) {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(true);
		loadingText.text = "Joining\nSession";
		loadingTimeout = 0.0f;
		PhotonNetwork.JoinRoom(gameName);
	}

	/// <summary>
	/// Any open room will do; if none exists, OnPhotonRandomJoinFailed creates one.
	/// </summary>
	public void JoinRandomGame() {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(true);
		loadingText.text = "Joining\nSession";
		loadingTimeout = 0.0f;
		PhotonNetwork.JoinRandomRoom();
	}

	/// <summary>
	/// codeAndMsg holds Photon's error code at index 0, unboxed here as a short, and its message at
	/// index 1. A name clash retries with a random suffix from 0 to 9999, for example "Sam's game"
	/// becoming "Sam's game4821", up to five times; any other error, or a sixth clash, stops the
	/// timeout and shows the error popup. The timeout clock keeps running across retries.
	/// </summary>
	public void OnPhotonCreateRoomFailed(object[] codeAndMsg) {
		Debug.Log("Failed to create room. Error code: " + codeAndMsg[0]);
		Debug.Log("Failed to create room. " + codeAndMsg[1]);
		Debug.Log("Error object: " + codeAndMsg[0].GetType());
		if ((short)codeAndMsg[0] == ErrorCode.GameIdAlreadyExists && createRoomFail < 5) {
			PhotonNetwork.CreateRoom(PhotonNetwork.playerName+"'s game"+UnityEngine.Random.Range(0,10000), roomOptions, TypedLobby.Default);
			createRoomFail++;
		} else {
			loadingTimeout = -1.0f;
			UILabel errorCode = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorCode").gameObject.GetComponent<UILabel>();
			UILabel errorMessage = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorMessage").gameObject.GetComponent<UILabel>();
			errorCode.text = "Error: " + codeAndMsg[0];
			errorMessage.text = "Failed to create room. " + codeAndMsg[1];
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Join failures get no retry: the timeout stops and the popup shows Photon's code and message.
	/// </summary>
	public void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
		Debug.Log("Failed to join room. Error code: " + codeAndMsg[0]);
		Debug.Log("Failed to join room. " + codeAndMsg[1]);
		loadingTimeout = -1.0f;
		UILabel errorCode = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorCode").gameObject.GetComponent<UILabel>();
		UILabel errorMessage = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorMessage").gameObject.GetComponent<UILabel>();
		errorCode.text = "Error: " + codeAndMsg[0];
		errorMessage.text = "Failed to join room. " + codeAndMsg[1];
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").gameObject.SetActive(true);
	}

	/// <summary>
	/// Clears the retry count and lobby timer so the room list rebuilds at once. The popup's own
	/// code text tells the two cases apart: the text Update writes on timeout disconnects and
	/// reloads the scene for a fresh connection, and anything else just returns to the lobby.
	/// </summary>
	public void CloseErrorPopup() {
		createRoomFail = 0;
		lobbyRefreshTimer = 0.0f;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").gameObject.SetActive(false);
		UILabel errorCode = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorCode").gameObject.GetComponent<UILabel>();
		if (errorCode.text == "Error: 408") {
			PhotonNetwork.Disconnect();
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(true);
			loadingText.text = "Loading";
			Application.LoadLevel(Application.loadedLevel);
		} else {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Runs on the client that just entered a room. Name and zombie refreshes wait 2 seconds so
	/// remote players' cars can appear first, and single-player props are removed from the scene.
	/// The player's InfectedStatus key is published at once because other clients read it with
	/// ToString on every player.
	/// </summary>
	void OnJoinedRoom() {
		Debug.Log("Joined Room: " + PhotonNetwork.room.name);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(false);
		loadingText.text = "Loading";
		// Switches the local controls into multiplayer only the first time a room is joined.
		if (ControlScript.Instance.multiPlayer == false) {
			ControlScript.Instance.startMultiPlayer();
		}
		if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("PhotonController").gameObject.activeSelf == false) {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("PhotonController").gameObject.SetActive(true);
		}
		updateNames = true;
		nameUpdateTimer = 2.0f;
		updateZombies = true;
		updateZombiesTimer = 2.0f;
		createRoomFail = 0;
		loadingTimeout = -1.0f;

		//Clears standard pickup items from scene
		GameObject.Find("StandardPickups").gameObject.SetActive(false);
		//Clears balls from the ballpit
		GameObject.Find("Ballpit").gameObject.transform.Find("Balls").gameObject.SetActive(false);
		//Clears the traffice cones from scene
		GameObject.Find("Cones").gameObject.SetActive(false);

		//Sets initial player score
		playerCoins = 0;
		// Score is Photon's shared player score, which EndCurrentGame uses to rank the coin round.
		PhotonNetwork.player.SetScore(0);
		hostZombie = false;
		taggedZombie = false;
		zombiesWin = false;
		ExitGames.Client.Photon.Hashtable playerInfectionStatus = new ExitGames.Client.Photon.Hashtable();//Photon Hashtable is same as normal hashtable, but networkable
		playerInfectionStatus["InfectedStatus"] = "Zombie";
		PhotonNetwork.player.SetCustomProperties(playerInfectionStatus);//Sets property in the playerlist to request host from masterclient.

		//Reset countdown notice
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").gameObject.SetActive(true);
		countdownText.text = "Waiting for players";
		countdownText.color = Color.white;
		modeTipText.text = string.Empty;
		countdownTimerText.text = string.Empty;
		startingInText.text = string.Empty;
		goLabel.gameObject.SetActive(false);

		//Host calls the game logic shots
		if (PhotonNetwork.isMasterClient) {
			Debug.Log("We are Master");
			if (PhotonNetwork.playerList.Length < 2) {//If there is only one player in the game, we default to free roam.
				Debug.Log("Going to Free Roam");
				gameMode = freeRoamMode;
			}
			repairTires = true;
			if (DebugInfo) {
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").transform.Find("PhotonStartButton").gameObject.SetActive(true);
			}
		} else {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").transform.Find("PhotonStartButton").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears the stored best region before reconnecting so ConnectToBestCloudServer picks a region
	/// again.
	/// </summary>
	public void RefreshServer() {
		PhotonHandler.BestRegionCodeInPreferences = CloudRegionCode.none;
		PhotonNetwork.Disconnect();
		PhotonNetwork.ConnectToBestCloudServer(versionNumber);
	}

	/// <summary>
	/// Photon calls this on every remaining client, but only the master acts on game state. With
	/// fewer than two players left the master is the only one in the room, so resetting its own
	/// state without RPCs returns the room to free roam: coins and bonus objects are destroyed,
	/// scores and infection roles cleared, and any queued countdown cancelled. Every client still
	/// shows the "left" notice.
	/// </summary>
	void OnPhotonPlayerDisconnected(PhotonPlayer player) {
		if (PhotonNetwork.isMasterClient) {
			Debug.Log("We are Master");
			if (DebugInfo) {
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").transform.Find("PhotonStartButton").gameObject.SetActive(true);
			}
			if (PhotonNetwork.playerList.Length < 2 && resultsScreen == false) {//If there is only one player in the game, we default to free roam.
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeTimerLabel").gameObject.SetActive(false);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").gameObject.SetActive(true);
				countdownText.text = "Waiting for players";
				countdownText.color = Color.white;
				modeTipText.text = string.Empty;
				countdownTimerText.text = string.Empty;
				startingInText.text = string.Empty;
				goLabel.gameObject.SetActive(false);
				if (gameMode == coinMode) {//cleanup coins
					GameObject[] allCoins = GameObject.FindGameObjectsWithTag("Coin");
					foreach (GameObject coin in allCoins) {
						PhotonNetwork.Destroy(coin);
					}
				}
				Debug.Log("Going to Free Roam");
				gameMode = freeRoamMode;
				playerCoins = 0;
				PhotonNetwork.player.SetScore(0);
				hostZombie = false;
				taggedZombie = false;
				ExitGames.Client.Photon.Hashtable playerInfectionStatus = new ExitGames.Client.Photon.Hashtable();//Photon Hashtable is same as normal hashtable, but networkable
				playerInfectionStatus["InfectedStatus"] = "Survivor";
				PhotonNetwork.player.SetCustomProperties(playerInfectionStatus);//Sets property in the playerlist to request host from masterclient.
				RemoveZombieEffects();
				nextGameModeTimer = 0.0f;
				nextGameMode = freeRoamMode;
				modeText.text = "Game Mode: " + freeRoamMode;
				pControl.SetGameMode(gameMode);
				goLabel.gameObject.SetActive(false);
				repairTires = true;
				//Cleanup Bonus Drop
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").gameObject.SetActive(false);
				if (BonusPlane != null) {
					PhotonNetwork.Destroy(BonusPlane);
				}
				if (BonusDropCrate != null) {
					PhotonNetwork.Destroy(BonusDropCrate);
				}
			} else if (resultsScreen == false && gameMode == infectionMode) {//Check if any zombies have left, deciding win before timer if yes
				int survivors = 0;
				int zombies = 0;
				for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
					if (PhotonNetwork.playerList[i].customProperties["InfectedStatus"].ToString() == "Survivor") {
						survivors++;
					} else {
						zombies++;
					}
				}
				if (zombies == 0) {
					zombiesWin = false;
					modeTimer = -1.0f;//calls end game
				} else if (survivors == 0) {
					zombiesWin = true;
					modeTimer = -1.0f;//calls end game
				}
			}
		}
		playerUpdateLabel.enabled = true;
		playerUpdateTimer = 5.0f;
		playerUpdateLabel.text = "Player - " + player.name + " left";
	}

	/// <summary>
	/// The 2-second delay lets the newcomer's car spawn before names, colours and zombie effects
	/// are applied; the master's name pass also resends the current mode, map and timers to bring
	/// the newcomer in sync.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer player) {
		updateNames = true;
		nameUpdateTimer = 2.0f;
		updateZombies = true;
		updateZombiesTimer = 2.0f;
		playerUpdateLabel.enabled = true;
		playerUpdateTimer = 5.0f;
		playerUpdateLabel.text = "Player - " + player.name + " joined";
	}

	// Update is called once per frame
	void Update () {
		// The online button is only usable while connected to the lobby; any other state shows its
		// enum name in the status label.
		if (PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby) {
			connectionStatusText.text = "connected: "+PhotonHandler.BestRegionCodeInPreferences;
			onlineButton.isEnabled = true;
			if (ControlScript.LoginFromGarage) {
				RefreshOnlineLobby();
			}
		} else if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated) {
			connectionStatusText.text = "not connected";
			onlineButton.isEnabled = false;
		} else {
			connectionStatusText.text = PhotonNetwork.connectionStateDetailed.ToString();
			onlineButton.isEnabled = false;
		}

		// While the lobby is on screen the room list rebuilds every 10 seconds: old join buttons
		// are destroyed and one is made for each room that still has space, so a 6/6 room is left
		// out while a 5/6 room is listed.
		if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.activeSelf == true) {
			if (lobbyRefreshTimer > 0) {
				lobbyRefreshTimer -= Time.deltaTime;
			} else {
				Debug.Log("Refresh: Games Running - " + PhotonNetwork.countOfRooms);
				lobbyRefreshTimer = lobbyRefreshReset;
				foreach(GameObject gameButton in GameObject.FindGameObjectsWithTag("JoinGameButton")) {
					Destroy(gameButton);
				}
				UIGrid gameButtonGrid = GameObject.FindGameObjectWithTag("UIGrid").GetComponent<UIGrid>();

				foreach (RoomInfo game in PhotonNetwork.GetRoomList()) {
					Debug.Log("Games running: " + game.name);
					if (game.playerCount != game.maxPlayers) {
						GameObject joinGameInstance = Instantiate(Resources.Load("JoinGameButton", typeof(GameObject)), Vector3.zero, new Quaternion(0, 0, 0, 0)) as GameObject;
						joinGameInstance.transform.parent = GameObject.FindGameObjectWithTag("UIGrid").transform;
						joinGameInstance.transform.localScale = Vector3.one;
						joinGameInstance.transform.position = new Vector3(0.0f, 0.0f, 0.55f);
						UILabel labelGameName = joinGameInstance.transform.Find("GameName").gameObject.GetComponent<UILabel>();
						UILabel labelPlayerCount = joinGameInstance.transform.Find("PlayerCount").gameObject.GetComponent<UILabel>();
						labelGameName.text = game.name;
						labelPlayerCount.text = "Players: " + game.playerCount + "/" + game.maxPlayers;
						gameButtonGrid.RepositionNow();
					}
				}
			}
		}

		//Connection Timout Popup
		if (loadingTimeout >= 0.0f) {
			if (loadingTimeout > 5.0f) {
				loadingTimeout = -1.0f;
				UILabel errorCode = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorCode").gameObject.GetComponent<UILabel>();
				UILabel errorMessage = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorMessage").gameObject.GetComponent<UILabel>();
				// CloseErrorPopup recognises the timeout by this exact code text and reloads the
				// scene instead of returning to the lobby.
				errorCode.text = "Error: " + 408;
				errorMessage.text = "Connection timed out.";
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(false);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").gameObject.SetActive(true);
			} else {
				loadingTimeout += Time.deltaTime;
			}
		}


		//Updates names hovering above enemies, as well as their colours. Only runs when a new player joins, reset nameUpdateTimer to reactivate.
		if (updateNames) {
			if (nameUpdateTimer > 0) {
				nameUpdateTimer -= Time.deltaTime;
			} else {
				gos = GameObject.FindGameObjectsWithTag("EnemyCar");
				foreach (GameObject target in gos) {
					if (target != null) {
						playerName = target.transform.Find("Info").transform.Find("Text").GetComponent<TextMesh>();
						pv = target.GetComponent<PhotonView>();
						playerName.text = pv.owner.name;
					}
				}
				updateNames = false;
				// The colour goes out as one of nine fixed names that CheckColour turns back into
				// a Color; a colour outside this list is sent as "White".
				string colourName = "White";
				if (ControlScript.vehicleColour == Color.black) {
					colourName = "Black";
				}
				if (ControlScript.vehicleColour == Color.blue) {
					colourName = "Blue";
				}
				if (ControlScript.vehicleColour == Color.cyan) {
					colourName = "Cyan";
				}
				if (ControlScript.vehicleColour == Color.gray) {
					colourName = "Gray";
				}
				if (ControlScript.vehicleColour == Color.green) {
					colourName = "Green";
				}
				if (ControlScript.vehicleColour == Color.magenta) {
					colourName = "Magenta";
				}
				if (ControlScript.vehicleColour == Color.red) {
					colourName = "Red";
				}
				if (ControlScript.vehicleColour == Color.yellow) {
					colourName = "Yellow";
				}
				ScenePhotonView.RPC("CheckColour", PhotonTargets.All, PhotonNetwork.player.ID, colourName);
				if (PhotonNetwork.isMasterClient) {
					if (resultsScreen == false) {
						ScenePhotonView.RPC("SetGameMode", PhotonTargets.All, gameMode);
						ScenePhotonView.RPC("SetMap", PhotonTargets.All, nextMapNum);
					}
					if (gameMode != freeRoamMode) {
						ScenePhotonView.RPC("SyncModeTimer", PhotonTargets.All, modeTimer);
					}
					// From free roam with two or more players, the master either picks a new mode
					// and starts everyone's countdown, or, if a mode is already queued, resends
					// that mode, map and remaining countdown so a newcomer joins the same
					// countdown.
					if (gameMode == freeRoamMode && PhotonNetwork.playerList.Length >= 2 && nextGameMode == gameMode) {
						NewGameMode();
						ScenePhotonView.RPC("SetNextGameMode", PhotonTargets.All, nextGameMode, nextMapNum);
						Debug.Log("Starting " + nextGameMode + " from " + gameMode);
					} else if (gameMode == freeRoamMode && PhotonNetwork.playerList.Length >= 2 && nextGameMode != gameMode) {
						ScenePhotonView.RPC("SetNextGameModeLate", PhotonTargets.All, nextGameMode, nextMapNum);
						ScenePhotonView.RPC("SetNextGameModeTimerLate", PhotonTargets.All, nextGameModeTimer);
					}
				}
			}
		}

		//Switches whether the host has zombie status based off host status. Only when GameMode = "Infection"
		if (updateZombies) {
			if (gameMode == infectionMode || nextGameMode == infectionMode) {
				if (updateZombiesTimer > 0) {
					updateZombiesTimer -= Time.deltaTime;
				} else {
					updateZombiesTimer = 0.0f;
					updateZombies = false;
					int survivors = 0;
					gos = GameObject.FindGameObjectsWithTag("EnemyCar");
					foreach (GameObject target in gos) {
						if (target != null) {
							pv = target.GetComponent<PhotonView>();
							Debug.Log("Player: " + pv.owner.name + " status is: " + pv.owner.customProperties["InfectedStatus"]);
							if (pv.owner.customProperties["InfectedStatus"].ToString() == "Zombie" || pv.owner.customProperties["InfectedStatus"].ToString() == "HostZombie") {
								target.transform.Find("ZombieEffect").gameObject.SetActive(true);
								Debug.Log("Zombie effect activated because someone else is host");
							} else {
								survivors++;
							}
						}
					}
					GameObject controller = GameObject.FindGameObjectWithTag("PlayerCar");
					if (hostZombie || taggedZombie) {
						controller.transform.Find("ZombieEffect").gameObject.SetActive(true);
						Debug.Log("Zombie effect activated because you are host");
					} else {
						survivors++;
					}
					if (survivors == 0) {
						zombiesWin = true;
						if (PhotonNetwork.isMasterClient) {
							modeTimer = -1.0f;
						}
					}
				}
			}
		}

		//Displays player name on screen when tagged
		if (tagLabelTimer > 0) {
			tagLabelTimer -= Time.deltaTime;
		} else if (tagLabelTimer < 0) {
			tagLabelTimer = 0.0f;
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("TagLabel").gameObject.SetActive(false);
		}

		//Switches between stages
		if (switchMapTimer > 0.0f) {
			switchMapTimer -= Time.deltaTime;
			if (switchMapTimer < 1.5f && gameMap != nextMap) {//Switches map after 0.5 seconds
				ChangeMap(nextMapNum);
			}
		} else {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("SwitchingStage").gameObject.SetActive(false);
			switchMapTimer = 0.0f;
		}
		if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("SwitchingStage").gameObject.activeSelf) {//Starts timer again if a new player joined.
			if (switchMapTimer > 0.0f) {
				switchMapTimer -= Time.deltaTime;
			} else {
				switchMapTimer = 0.0f;
				ChangeMap(nextMapNum);
			}
		}

		//New Game Mode Count Down
		if (nextGameModeTimer > 0) {
			nextGameModeTimer -= Time.deltaTime;
			countdownText.text = "New Mode: " + nextGameMode;
			countdownTimerText.text = nextGameModeTimer.ToString("n0");
		} else if (gameMode != nextGameMode && PhotonNetwork.isMasterClient) {//So that non-host players don't try to update on their own.
			Debug.Log("gameMode switching to nextGameMode: " + nextGameMode);
			gameMode = nextGameMode;
			ScenePhotonView.RPC("SetGameMode", PhotonTargets.All, gameMode);
			if (gameMode == coinMode) {
				SetupCoinMode();
			} else if (gameMode == infectionMode) {
				SetupInfectionMode();
			}
		}

		//Spawns falling coins, game mode specific
		if (gameMode != freeRoamMode) {
			if (gameMode == coinMode && PhotonNetwork.isMasterClient && spawningCoins > 0) {
				if (coinTimer > 0) {
					coinTimer -= Time.deltaTime;
				} else {
					coinTimer = 5.0f;
					for (int i=0; i < 3; i++) {
						PhotonNetwork.InstantiateSceneObject("BronzeCoin", RandomCoinPos(), Quaternion.Euler(90.0f, 0.0f, 0.0f), 0, null);
					}
					for (int i=0; i < 2; i++) {
						PhotonNetwork.InstantiateSceneObject("SilverCoin", RandomCoinPos(), Quaternion.Euler(90.0f, 0.0f, 0.0f), 0, null);
					}
					PhotonNetwork.InstantiateSceneObject("GoldCoin", RandomCoinPos(), Quaternion.Euler(90.0f, 0.0f, 0.0f), 0, null);
					spawningCoins -= 6;
					ScenePhotonView.RPC("UpdateSpawningCoins", PhotonTargets.All, spawningCoins);
				}
			}

			// Zombies get an arrow to the nearest enemy car whose owner is still "Survivor",
			// searched again every 2 seconds; with no survivor in sight the arrow hides and the
			// next search waits 10 seconds.
			if (gameMode == infectionMode) {
				if (taggedZombie || hostZombie) {
					if (zombieTargetTimer >= 0.0f) {
						zombieTargetTimer -= Time.deltaTime;
					} else {
						if (targetArrowObject.activeSelf == false) {
							targetArrowObject.SetActive(true);
						}
						GameObject closestTargetCar = null;
						GameObject playerCar = GameObject.FindGameObjectWithTag("PlayerCar");
						zombieTargetTimer = 2.0f;
						gos = GameObject.FindGameObjectsWithTag("EnemyCar");
						foreach (GameObject target in gos) {
							if (target != null) {
								pv = target.GetComponent<PhotonView>();
								if (pv.owner.customProperties["InfectedStatus"].ToString() == "Survivor") {
									if (closestTargetCar == null) {
										closestTargetCar = target;
									} else if (Vector3.Distance(playerCar.transform.position, target.transform.position) < Vector3.Distance(playerCar.transform.position, closestTargetCar.transform.position)) {
										closestTargetCar = target;
									}
								}
							}
						}
						if (TargetArrow.Instance != null) {
							if (closestTargetCar != null) {
								TargetArrow.Instance.targetObject = closestTargetCar;
							} else {
								targetArrowObject.SetActive(false);
								zombieTargetTimer = 10.0f;
							}
						}
					}
				}
			}

			//Mode timer countdown, every frame
			if (modeTimer > 0) {
				int minutes = Mathf.FloorToInt(modeTimer / 60);
				int seconds = Mathf.FloorToInt(modeTimer - minutes * 60);
				string timeDisplay = string.Format("{0:0}:{1:00}", minutes, seconds);
				modeTimer -= Time.deltaTime;
				modeTimerText.text = "Time Left: " + timeDisplay;

				// BonusDrop is spent here, so the cargo plane is network-instantiated once per
				// round, on the first frame under 100 seconds.
				if (modeTimer < 100.0f && BonusDrop == true) {
					BonusDrop = false;
					BonusPlane = PhotonNetwork.Instantiate("CargoPlane", new Vector3(-200.0f, 0.0f), new Quaternion(), 0, null);
				}

				// For the last 5.5 seconds the big label counts down, showing 5 down to 0 as "n0"
				// rounds each frame's remaining time.
				if (modeTimer <= 5.5f) {
					if (goLabel.gameObject.activeSelf == false) {
						goLabel.gameObject.SetActive(true);
						goLabel.alpha = 1.0f;
					}
					goLabel.text = modeTimer.ToString("n0");
				}
			}
		}

		//End game if timer hits 0
		if (modeTimer < 0 && PhotonNetwork.isMasterClient) {
			ScenePhotonView.RPC("EndCurrentGame", PhotonTargets.All, zombiesWin);
		}

		// Results come up 2 seconds after game over, with mobile controls disabled; resultsTimer
		// only starts once resultsDelay is exactly 0 again.
		if (resultsDelay > 0) {
			resultsDelay -= Time.deltaTime;
		} else if (resultsDelay < 0) {
			resultsDelay = 0;
			goLabel.gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").gameObject.SetActive(true);
			ControlScript.Instance.DisableMobileControls();
		}

		if (resultsTimer > 0 && resultsDelay == 0) {
			resultsTimer -= Time.deltaTime;
			modeTimerText.text = string.Empty;
			resultsTimerLabel.text = "Next game starts in...\n" + resultsTimer.ToString("n0");
		} else if (resultsTimer <= 0 && resultsScreen == true && PhotonNetwork.isMasterClient) {
			ScenePhotonView.RPC("RemoveResults", PhotonTargets.All);
		}

		// Join and leave notices stay on screen for 5 seconds.
		if (playerUpdateLabel.enabled) {
			if (playerUpdateTimer > 0) {
				playerUpdateTimer -= Time.deltaTime;
			} else {
				playerUpdateTimer = 0.0f;
				playerUpdateLabel.enabled = false;
			}
		}

		// "Go!" stays fully opaque for 1 second, then loses 0.02 alpha per frame, so it fades over
		// 50 frames; other texts on this label, such as countdown digits or "Game Over!", are not
		// faded.
		if (goTimer > 0) {
			goTimer -= Time.deltaTime;
		} else if (goLabel.gameObject.activeSelf && goLabel.text == "Go!") {
			if (goLabel.alpha > 0) {
				goLabel.alpha -= 0.02f;
			} else {
				goLabel.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Picks a random point inside a fixed box for the current map using the integer Range
	/// overload, so the upper bound is excluded: on FOGArena x runs from -1120 to 699. A map not
	/// listed here gives the origin.
	/// </summary>
	public Vector3 RandomCoinPos() {
		Vector3 targetPos = Vector3.zero;
		if (gameMap == MapSelection.FOGArena) {
			targetPos = new Vector3(UnityEngine.Random.Range(-1120, 700), UnityEngine.Random.Range(20, 175), UnityEngine.Random.Range(-620, 290));
		} else if (gameMap == MapSelection.BlockFort) {
			targetPos = new Vector3(UnityEngine.Random.Range(-50, 290), UnityEngine.Random.Range(35, 75), UnityEngine.Random.Range(515, 875));
		}
		return targetPos;
	}

	/// <summary>
	/// Turns the spawned prefab's name into the same vehicle numbers that SetGameMode counts with;
	/// an unlisted name stays 0. Numbers below 12 colour a single "Renderer" child, and the tank's
	/// turret too, while 13, 14, 16 and 17 each colour their own set of named parts.
	/// </summary>
	public void ApplyColour(GameObject VehicleChoice, Color VehicleColour) {
		int thisVehicle = 0;
		if (VehicleChoice.name == "playerCar(Clone)") {
			thisVehicle = 0;
		}
		if (VehicleChoice.name == "PhotonBike(Clone)") {
			thisVehicle = 2;
		}
		if (VehicleChoice.name == "PhotonMonoBike(Clone)") {
			thisVehicle = 3;
		}
		if (VehicleChoice.name == "PhotonLimo(Clone)") {
			thisVehicle = 5;
		}
		if (VehicleChoice.name == "PhotonMini(Clone)") {
			thisVehicle = 6;
		}
		if (VehicleChoice.name == "PhotonMonsterTruck(Clone)") {
			thisVehicle = 7;
		}
		if (VehicleChoice.name == "PhotonTank(Clone)") {
			thisVehicle = 11;
		}
		if (VehicleChoice.name == "Photon3Wheeler(Clone)") {
			thisVehicle = 13;
		}
		if (VehicleChoice.name == "PhotonRacer(Clone)") {
			thisVehicle = 14;
		}
		if (VehicleChoice.name == "PhotonMuscleCar(Clone)") {
			thisVehicle = 16;
		}
		if (VehicleChoice.name == "PhotonSportsCar(Clone)") {
			thisVehicle = 17;
		}

		if (thisVehicle < 12) {
			VehicleChoice.transform.Find("Renderer").renderer.material.color = VehicleColour;
			if (thisVehicle == 11) {
				VehicleChoice.transform.Find("Turret").transform.Find("Cube").renderer.material.color = VehicleColour;
			}
		} else if (thisVehicle == 13) {
			VehicleChoice.transform.Find("brakelights").renderer.material.color = Color.red;
			VehicleChoice.transform.Find("Model").transform.Find("black").renderer.material.color = Color.black;
			VehicleChoice.transform.Find("Model").transform.Find("blinkerleft").renderer.material.color = Color.yellow;
			VehicleChoice.transform.Find("Model").transform.Find("blinkerright").renderer.material.color = Color.yellow;
			VehicleChoice.transform.Find("Model").transform.Find("body").renderer.material.color = VehicleColour;
			VehicleChoice.transform.Find("Model").transform.Find("doorleft").renderer.material.color = VehicleColour;
			VehicleChoice.transform.Find("Model").transform.Find("doorright").renderer.material.color = VehicleColour;
			VehicleChoice.transform.Find("Model").transform.Find("exhaust").renderer.material.color = Color.gray;
			VehicleChoice.transform.Find("Model").transform.Find("front").renderer.material.color = VehicleColour;
			VehicleChoice.transform.Find("Model").transform.Find("front2").renderer.material.color = VehicleColour;
			VehicleChoice.transform.Find("Model").transform.Find("frontbumper").renderer.material.color = Color.white;
			VehicleChoice.transform.Find("Model").transform.Find("gray").renderer.material.color = Color.gray;
			VehicleChoice.transform.Find("Model").transform.Find("handles").renderer.material.color = Color.gray;
			VehicleChoice.transform.Find("Model").transform.Find("hatch").renderer.material.color = VehicleColour;
			VehicleChoice.transform.Find("Model").transform.Find("headlights").renderer.material.color = Color.white;
			VehicleChoice.transform.Find("Model").transform.Find("hood").renderer.material.color = VehicleColour;
			VehicleChoice.transform.Find("Model").transform.Find("licenseplate").renderer.material.color = Color.yellow;
			VehicleChoice.transform.Find("Model").transform.Find("mirrors").renderer.material.color = Color.cyan;
			VehicleChoice.transform.Find("Model").transform.Find("rearbumper").renderer.material.color = Color.white;
			VehicleChoice.transform.Find("Model").transform.Find("reverselights").renderer.material.color = Color.white;
			VehicleChoice.transform.Find("Model").transform.Find("trim").renderer.material.color = Color.gray;
			// Windows stay cyan unless the body itself is cyan; then they turn white so they
			// differ from the body.
			if (VehicleColour != Color.cyan) {
				VehicleChoice.transform.Find("Model").transform.Find("windows").renderer.material.color = Color.cyan;
			} else {
				VehicleChoice.transform.Find("Model").transform.Find("windows").renderer.material.color = Color.white;
			}
		} else if (thisVehicle == 14) {
			VehicleChoice.transform.Find("frontwingdetail").renderer.material.color = VehicleColour;
			VehicleChoice.transform.Find("body").renderer.material.color = VehicleColour;
			VehicleChoice.transform.Find("mirrors").renderer.material.color = Color.cyan;
			VehicleChoice.transform.Find("rearwingsupport").renderer.material.color = VehicleColour;
			VehicleChoice.transform.Find("grille").renderer.material.color = Color.black;
			VehicleChoice.transform.Find("steeringwheel").renderer.material.color = Color.black;
			VehicleChoice.transform.Find("detail").renderer.material.color = Color.black;
		} else if (thisVehicle == 16) {
			// Colours the second material slot of this mesh.
			VehicleChoice.transform.Find("CorvetteCR7").renderer.materials[1].color = VehicleColour;
		} else if (thisVehicle == 17) {
			VehicleChoice.transform.Find("CarBody").renderer.material.color = VehicleColour;
		}
	}

	/// <summary>
	/// Declaration order defines the map numbers sent over RPCs (0 FOGArena, 1 BlockFort), and
	/// NewGameMode draws from the member count. ChangeMap, RandomCoinPos, SpawnBonusCrate and the
	/// mode setups each list maps by name, so a new entry needs matching branches in all of them.
	/// </summary>
	private enum MapSelection {
		FOGArena,
		BlockFort,
	}

	/// <summary>
	/// Called only from the master's branch of the name pass. It rolls the next mode and map, names
	/// a random host zombie for infection, and gives half of all rounds a bonus drop. If the same
	/// mode has already run twice in a row, it re-rolls until the other mode comes up: after coins
	/// and coins, a coins roll is repeated until it gives infection.
	/// </summary>
	private void NewGameMode() {
		nextModeNum = UnityEngine.Random.Range(0, numGameModes);
		if (nextModeNum == 0) {
			nextGameMode = coinMode;
		} else if (nextModeNum == 1) {
			nextGameMode = infectionMode;
		}
		if (lastModeCounter == 2 && lastMode == nextGameMode) {//Forces at least two of each GameMode to play each other back to back.
			while (lastMode == nextGameMode) {
				nextModeNum = UnityEngine.Random.Range(0, numGameModes);
				if (nextModeNum == 0) {
					nextGameMode = coinMode;
				} else if (nextModeNum == 1) {
					nextGameMode = infectionMode;
				}
			}
		}
		// Uniform over the MapSelection members, 0 or 1.
		nextMapNum = UnityEngine.Random.Range(0, Enum.GetValues(typeof(MapSelection)).Length);
		Debug.Log("Next game mode chosen is: " + nextGameMode);
		// The host zombie is drawn from every player in the room, the master included, and
		// announced by player ID before SetNextGameMode, so each client knows its role when
		// SetModeTip picks the tip.
		if (nextGameMode == infectionMode) {
			int randomPlayer = UnityEngine.Random.Range(0, PhotonNetwork.playerList.Length);
			Debug.Log("Host Zombie is: " + PhotonNetwork.playerList[randomPlayer].name);
			ScenePhotonView.RPC("HostZombie", PhotonTargets.All, PhotonNetwork.playerList[randomPlayer].ID);
		}
		// Range(1, 3) returns 1 or 2, so the bonus drop is turned on half the time.
		int bonusChance = UnityEngine.Random.Range(1, 3);
		if (bonusChance == 2) {
			Debug.Log("Bonus drop will go this game");
			BonusDrop = true;
		}

	}

	/// <summary>
	/// Turns a colour name sent by the name pass back into a Color, with White for any unknown
	/// name, and paints every car tagged EnemyCar that the given player owns. The sender's own
	/// vehicle is not tagged EnemyCar, so this RPC never recolours it on the sender.
	/// </summary>
	[RPC]
	private void CheckColour(int playerID, string playerColour) {
		Color setColour = Color.white;
		if (playerColour == "White") {
			setColour = Color.white;
		}
		if (playerColour == "Black") {
			setColour = Color.black;
		}
		if (playerColour == "Blue") {
			setColour = Color.blue;
		}
		if (playerColour == "Cyan") {
			setColour = Color.cyan;
		}
		if (playerColour == "Gray") {
			setColour = Color.gray;
		}
		if (playerColour == "Green") {
			setColour = Color.green;
		}
		if (playerColour == "Magenta") {
			setColour = Color.magenta;
		}
		if (playerColour == "Red") {
			setColour = Color.red;
		}
		if (playerColour == "Yellow") {
			setColour = Color.yellow;
		}
		gos = GameObject.FindGameObjectsWithTag("EnemyCar");
		foreach (GameObject target in gos) {
			if (target != null) {
				pv = target.GetComponent<PhotonView>();
				if (pv.owner.ID == playerID) {
					ApplyColour(target, setColour);
				}
			}
		}
	}

	/// <summary>
	/// Runs on every client when the results countdown ends: controls, HUD and button heights come
	/// back, infection state is cleared, and both mode fields return to free roam so no countdown
	/// is pending. updateNames is set with nameUpdateTimer already used up, so the master's next
	/// frame can choose the next mode at once if two or more players remain.
	/// </summary>
	[RPC]
	private void RemoveResults() {
		RemoveZombieEffects();
		SetControlsAlpha(1.0f);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerList").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeTimerLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").gameObject.SetActive(true);
		hud.gameObject.SetActive(true);
		resultsTimer = 0.0f;
		resultsScreen = false;
		if (ControlScript.premiumVersion == false) {
			AdmobAd.Instance().DestroyBannerAd();
			camButton.transform.localPosition = new Vector3(camButton.transform.localPosition.x, camButtonOriginalY, camButton.transform.localPosition.z);
			menuButton.transform.localPosition = new Vector3(menuButton.transform.localPosition.x, menuButtonOriginalY, menuButton.transform.localPosition.z);
		}
		Debug.Log("Going to Free Roam");
		gameMode = freeRoamMode;
		nextGameMode = freeRoamMode;
		pControl.SetGameMode(gameMode);
		updateNames = true;
		countdownText.text = "Waiting for players";
		countdownText.color = Color.white;
		modeTipText.text = string.Empty;
		countdownTimerText.text = string.Empty;
		startingInText.text = string.Empty;
		goLabel.gameObject.SetActive(false);
		repairTires = false;
	}

	/// <summary>
	/// Lets a caller set the bonus-drop flag on every client.
	/// </summary>
	[RPC]
	private void SetBonusPlane(bool value) {
		BonusDrop = value;
	}
	/// <summary>
	/// The crate spawns at the caller's x and z, at a fixed drop height per map (155 on FOGArena,
	/// 80 on BlockFort), as a scene object rather than one owned by the caller.
	/// </summary>
	public void SpawnBonusCrate(float x, float z, Quaternion rotation) {
		float y = 0.0f;
		if (gameMap == MapSelection.FOGArena) {
			y = 155.0f;
		} else if (gameMap == MapSelection.BlockFort) {
			y = 80.0f;
		}
		BonusDropCrate = PhotonNetwork.InstantiateSceneObject("Crate", new Vector3(x, y, z), rotation, 0, null);
	}

	/// <summary>
	/// Destroys the crate this instance still holds, then asks every client to check its pending
	/// reward; clients that did not collect it still hold a nonzero reward and are told they missed
	/// it.
	/// </summary>
	public void RemoveBonusCrate() {
		if (BonusDropCrate != null) {
			PhotonNetwork.Destroy(BonusDropCrate);
		}
		ScenePhotonView.RPC("CheckCrateMissed", PhotonTargets.All);
	}

	[RPC]
	private void CheckCrateMissed() {//Checks to see if crate was missed by all players.
		if (BonusDropReward > 0) {
			BonusDropReward = 0;
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").gameObject.SetActive(false);
			UILabel dropStatus = GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("faderLabel").GetComponent<UILabel>();
			dropStatus.text = "You missed the drop!";
			dropStatus.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Pays this client's pending reward, or 10 credits when none was received, counts the pickup
	/// in BonusDropsCollected, and zeroes the reward so a later CheckCrateMissed does not call it
	/// missed. Then every client shortens the crate's timer.
	/// </summary>
	public void CollectedBonusCrate() {
		if (BonusDropReward == 0) {
			BonusDropReward = 10;
		}
		CurrencyManager.Instance.Deposit(BonusDropReward);
		UILabel dropStatus = GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("faderLabel").GetComponent<UILabel>();
		dropStatus.text = "You won " + BonusDropReward + " credits!";
		dropStatus.gameObject.SetActive(true);
		PlayerPrefs.SetInt("BonusDropsCollected", PlayerPrefs.GetInt("BonusDropsCollected")+1);
		BonusDropReward = 0;
		ScenePhotonView.RPC("ReduceDropTimer", PhotonTargets.All);
	}

	/// <summary>
	/// Each client finds its own copy of the crate by tag, since the reference held here may be
	/// stale or missing.
	/// </summary>
	[RPC]
	private void ReduceDropTimer() {
		BonusDropCrate = GameObject.FindGameObjectWithTag("BonusCrate");
		if (BonusDropCrate != null) {
			BonusDropCrate.GetComponent<BonusCrate>().ReduceTimer();
		}
	}

	/// <summary>
	/// Rolls 1 to 100 (the integer Range excludes 101): 1-50 gives 10 credits (50%), 51-80 gives 20
	/// (30%), 81-100 gives 50 (20%); 73, for example, pays 20. The caller keeps the rolled reward,
	/// and the RPC gives the same value to every other client.
	/// </summary>
	public void SetSpawnPlane(Vector3 newDropZone, float newFlightY) {
		float dropChance = UnityEngine.Random.Range(1, 101);
		if (dropChance <= 50) {
			BonusDropReward = BonusDropUncommon;
		} else if (dropChance <= 80) {
			BonusDropReward = BonusDropRare;
		} else {
			BonusDropReward = BonusDropLegendary;
		}
		ScenePhotonView.RPC("SpawnPlane", PhotonTargets.All, newDropZone, newFlightY, BonusDropReward);
	}

	/// <summary>
	/// The master skips this; other clients find their copy of the cargo plane by tag, start it on
	/// the same drop zone and flight height, and store the shared reward. A client whose plane has
	/// not appeared yet gets neither.
	/// </summary>
	[RPC]
	private void SpawnPlane(Vector3 newDropZone, float newFlightY, int newBonusDropReward) {
		if (PhotonNetwork.isMasterClient == false) {
			BonusPlane = GameObject.FindGameObjectWithTag("CargoPlane");
			if (BonusPlane != null) {
				BonusPlane.GetComponent<CargoPlane>().PhotonInit(newDropZone, newFlightY);
				BonusDropReward = newBonusDropReward;
			}
		}
	}

	/// <summary>
	/// Applies one alpha to the normal, hover and pressed colours of the five driving buttons and
	/// redraws them at once: EndCurrentGame dims them to 0.2 and RemoveResults restores 1.0.
	/// </summary>
	private void SetControlsAlpha(float alphaValue) {
		Color currentColour = LeftArrow.defaultColor;
		currentColour.a = alphaValue;
		LeftArrow.defaultColor = currentColour;
		LeftArrow.hover.a = alphaValue;
		LeftArrow.pressed.a = alphaValue;
		LeftArrow.UpdateColor(true);
		currentColour = RightArrow.defaultColor;
		currentColour.a = alphaValue;
		RightArrow.defaultColor = currentColour;
		RightArrow.hover.a = alphaValue;
		RightArrow.pressed.a = alphaValue;
		RightArrow.UpdateColor(true);
		currentColour = BoostButton.defaultColor;
		currentColour.a = alphaValue;
		BoostButton.defaultColor = currentColour;
		BoostButton.hover.a = alphaValue;
		BoostButton.pressed.a = alphaValue;
		BoostButton.UpdateColor(true);
		currentColour = BrakePedal.defaultColor;
		currentColour.a = alphaValue;
		BrakePedal.defaultColor = currentColour;
		BrakePedal.hover.a = alphaValue;
		BrakePedal.pressed.a = alphaValue;
		BrakePedal.UpdateColor(true);
		currentColour = GasPedal.defaultColor;
		currentColour.a = alphaValue;
		GasPedal.defaultColor = currentColour;
		GasPedal.hover.a = alphaValue;
		GasPedal.pressed.a = alphaValue;
		GasPedal.UpdateColor(true);
	}

	/// <summary>
	/// Runs on every client with the master's zombiesWin. It dims controls and hides the HUD, sets
	/// modeTimer to 0 so the master stops sending this RPC, and queues a 10-second results screen
	/// after a 2-second delay. It also updates the mode streak, clears coins and bonus objects,
	/// shows the banner ad with buttons moved down by its height, and then pays rewards and fills
	/// the results labels for the mode that ended.
	/// </summary>
	[RPC]
	private void EndCurrentGame(bool zombiesWinSync = false) {
		SetControlsAlpha(0.2f);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerList").gameObject.SetActive(false);
		hud.gameObject.SetActive(false);
		modeTimer = 0;
		resultsTimer = resultsTimeLimit;
		resultsScreen = true;
		resultsDelay = 2;
		goLabel.text = "Game Over!";
		// A new mode starts a streak of 1 and a repeat adds 1; NewGameMode forces a change once
		// this reaches 2.
		if (lastMode != gameMode) {
			lastMode = gameMode;
			lastModeCounter = 1;
		} else {
			lastModeCounter++;
		}
		if (gameMode == coinMode && PhotonNetwork.isMasterClient) {//Coin Cleanup
			Debug.Log("Coin Mode Ended");
			GameObject[] allCoins = GameObject.FindGameObjectsWithTag("Coin");
			foreach (GameObject coin in allCoins) {
				PhotonNetwork.Destroy(coin);
			}
		}
		if (gameMode == infectionMode && PhotonNetwork.isMasterClient) {
			Debug.Log("Infection Mode Ended");
		}
		if (ControlScript.premiumVersion == false) {
			AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.Smart_Banner, AdmobAd.AdLayout.Top);
			AdmobAd.Instance().ShowBannerAd();
			adSize = AdmobAd.Instance().GetAdSizeInPixels(AdmobAd.BannerAdType.Smart_Banner);
			modeTimerText.text = string.Empty;
			camButton.transform.localPosition = new Vector3(camButton.transform.localPosition.x, camButtonOriginalY-adSize.y, camButton.transform.localPosition.z);
			menuButton.transform.localPosition = new Vector3(menuButton.transform.localPosition.x, menuButtonOriginalY-adSize.y, menuButton.transform.localPosition.z);
		}
		RandomMatchmaker.repairTires = true;
		//Cleanup Bonus Drop
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").gameObject.SetActive(false);
		if (BonusPlane != null) {
			PhotonNetwork.Destroy(BonusPlane);
		}
		if (BonusDropCrate != null) {
			PhotonNetwork.Destroy(BonusDropCrate);
		}
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("GoldTrophy").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("SilverTrophy").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("BronzeTrophy").gameObject.SetActive(false);
		if (gameMode != infectionMode) {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("ZombiesResultLabel").gameObject.SetActive(false);
		} else {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("ZombiesResultLabel").gameObject.SetActive(true);
		}
		// Insertion sort of a copy of the player list by score, highest first: each new player
		// goes in front of the first placed player it strictly beats, or at the end. Scores 3, 7,
		// 5 give [3], then [7,3], then [7,5,3]; on a tie the player already placed stays in front.
		if (gameMode == coinMode) {
			PhotonPlayer[] players = new PhotonPlayer[PhotonNetwork.playerList.Length];
			Array.Copy(PhotonNetwork.playerList, players, PhotonNetwork.playerList.Length);
			PhotonPlayer[] playersSorted = new PhotonPlayer[PhotonNetwork.playerList.Length];
			Array.Copy(players, playersSorted, PhotonNetwork.playerList.Length);
			PhotonPlayer[] playersTemp = new PhotonPlayer[PhotonNetwork.playerList.Length];//Used for algorithm
			int i1 = 0;
			Debug.Log("SORTING PLAYERS");
			for (int i = 0; i < players.Length; i++) {//Sorting algorithm
				if (i == 0) {
					playersSorted[0] = players[0];
					Debug.Log("First run: " + playersSorted[0].name);
				} else {
					for (int i2 = 0; i2 <= i1; i2++) {
						if (players[i].GetScore() > playersSorted[i2].GetScore()) {
							// Snapshot before the insert, so the placed players after the insert
							// point can be copied one slot down from the old order.
							Array.Copy(playersSorted, playersTemp, PhotonNetwork.playerList.Length);
							playersSorted[i2] = players[i];
							for (int i3 = i2; i3 <= i1; i3++) {
								playersSorted[i3+1] = playersTemp[i3];
							}
							// Pushing the inner index past the last filled slot ends the inner
							// loop right after the insert.
							i2 = i1+1;//forces the next player to be anchored to bottom
						} else if (i2 == i1) {
							playersSorted[(i2+1)] = players[i];
							Debug.Log(playersSorted[(i2+1)].name + " moved to bottom");
						}
					}
					i1++;
				}
			}
			// Trophies go by distinct scores, so ties share a place. With sorted scores 9, 9, 6,
			// 4, 2: 9 is gold, the second 9 is skipped, 6 is silver and 4 is bronze, and a local
			// score of 2 reaches the last branch and earns 1 credit. Setting i to the length ends
			// the walk once this player is paid.
			float cacheScore = -1.0f;
			float cacheSilver = -1.0f;
			float cacheBronze = -1.0f;
			for (int i = 0; i < playersSorted.Length; i++) {//Checks if you are in the top 3 players
				if (i == 0) {
					cacheScore = playersSorted[i].GetScore();
					if (PhotonNetwork.player.GetScore() == cacheScore) {
						if (gameMode == coinMode) {
							PlayerPrefs.SetInt("CoinWins", PlayerPrefs.GetInt("CoinWins") + 1);
						}
						GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("GoldTrophy").gameObject.SetActive(true);
						i = playersSorted.Length;
						CurrencyManager.Instance.Deposit(firstPlaceReward);
						creditsWon.text = "Won " + firstPlaceReward + " Credits";
					}
				} else if (i > 0) {
					if (playersSorted[i].GetScore() == cacheScore || playersSorted[i].GetScore() == cacheSilver) {
						continue;
					} else if (playersSorted[i].GetScore() < cacheScore && playersSorted[i].GetScore() > cacheSilver) {
						cacheSilver = playersSorted[i].GetScore();
						if (PhotonNetwork.player.GetScore() == cacheSilver) {
							GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("SilverTrophy").gameObject.SetActive(true);
							i = playersSorted.Length;
							CurrencyManager.Instance.Deposit(secondPlaceReward);
							creditsWon.text = "Won " + secondPlaceReward + " Credits";
						}
					} else if (playersSorted[i].GetScore() < cacheSilver && playersSorted[i].GetScore() > cacheBronze) {
						cacheBronze = playersSorted[i].GetScore();
						if (PhotonNetwork.player.GetScore() == cacheBronze) {
							GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("BronzeTrophy").gameObject.SetActive(true);
							i = playersSorted.Length;
							CurrencyManager.Instance.Deposit(thirdPlaceReward);
							creditsWon.text = "Won " + thirdPlaceReward + " Credits";
						}
					} else if (PhotonNetwork.player.GetScore() < cacheBronze) {
						i = playersSorted.Length;
						CurrencyManager.Instance.Deposit(bonusPlaceReward);
						creditsWon.text = "Won " + bonusPlaceReward + " Credit";
					}
				}
			}
			UILabel myScoreLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("MyScore").gameObject.GetComponent<UILabel>();
			UILabel highScoreLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("Highscore").gameObject.GetComponent<UILabel>();
			myScoreLabel.text = "You scored: " + PhotonNetwork.player.GetScore();
			if (gameMode == coinMode) {
				highScoreLabel.text = "Your highscore: " + Mathf.Max(PlayerPrefs.GetInt("CoinBest"), PhotonNetwork.player.GetScore());
			}
			// The ranking shows at most four players; a player with an empty name shows as "Guest"
			// plus their place index, for example "Guest2".
			int displayRanking = playersSorted.Length;
			if (displayRanking > 4) {
				displayRanking = 4;
			}
			playerText.text = "Top " +  displayRanking + " Players:";
			for (int i = 0; i < displayRanking; i++) {
				if (playersSorted[i].name == string.Empty) {
					playerText.text = playerText.text + "\n" + playersSorted[i].GetScore() + " - Guest" + i;
				} else {
					playerText.text = playerText.text + "\n" + playersSorted[i].GetScore() + " - " + playersSorted[i].name;
				}
			}

		}
		// The outcome comes from the RPC argument, so every client shows the master's verdict. A
		// zombie win lists the first four players in room order whatever their status; a survivor
		// win lists up to four players still marked "Survivor".
		if (gameMode == infectionMode) {//Grab sync zombie status and publicize (zombiesWin)
			zombiesWin = zombiesWinSync;
			UILabel zombieResultsLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("ZombiesResultLabel").gameObject.GetComponent<UILabel>();
			UILabel myScoreLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("MyScore").gameObject.GetComponent<UILabel>();
			UILabel highScoreLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("Highscore").gameObject.GetComponent<UILabel>();
			UILabel zombieDetailResultsLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("ZombiesResultLabel").transform.Find("Detail").gameObject.GetComponent<UILabel>();
			PhotonPlayer[] displayPlayers = new PhotonPlayer[PhotonNetwork.playerList.Length];
			Array.Copy(PhotonNetwork.playerList, displayPlayers, PhotonNetwork.playerList.Length);
			if (zombiesWin) {
				Debug.Log("Zombies Win!");
				zombieResultsLabel.text = "Zombies\nWin!";
				playerText.text = "Top Zombies:";
				int displayCount = 0;
				for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {//Alternative to sorting algorithm.
					playerText.text = playerText.text + "\n" + displayPlayers[i].name;
					displayCount++;
					if (displayCount == 4) {
						i = PhotonNetwork.playerList.Length;
					}
				}

			} else {
				Debug.Log("Survivors Win!");
				zombieResultsLabel.text = "Survivors\nWin!";
				playerText.text = "Top Survivors:";
				int displayCount = 0;
				for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
					if (PhotonNetwork.playerList[i].customProperties["InfectedStatus"].ToString() == "Survivor") {
						playerText.text = playerText.text + "\n" + displayPlayers[i].name;
						displayCount++;
					}
					if (displayCount == 4) {
						i = PhotonNetwork.playerList.Length;
					}
				}
			}
			// Pay depends on this client's role: a player who ends as survivor gets 15 whatever
			// the outcome, a host zombie 15 on a win and 5 on a loss, a tagged zombie 10 on a win
			// and 5 on a loss.
			if (hostZombie == false && taggedZombie == false) {//You were a survivor
				PlayerPrefs.SetInt("InfectionSurvivorWins", PlayerPrefs.GetInt("InfectionSurvivorWins") + 1);
				CurrencyManager.Instance.Deposit(firstPlaceReward);
				creditsWon.text = "Won " + firstPlaceReward + " Credits";
				zombieDetailResultsLabel.text = "You escaped:\ntop prize!";
			} else if (hostZombie && zombiesWin) {//You were host zombie and your team won
				PlayerPrefs.SetInt("InfectionZombieWins", PlayerPrefs.GetInt("InfectionZombieWins") + 1);
				CurrencyManager.Instance.Deposit(firstPlaceReward);
				creditsWon.text = "Won " + firstPlaceReward + " Credits";
				zombieDetailResultsLabel.text = "You were host zombie:\ntop prize!";
			} else if (hostZombie && zombiesWin == false) {//You were host zombie and your survivors won
				CurrencyManager.Instance.Deposit(thirdPlaceReward);
				creditsWon.text = "Won " + thirdPlaceReward + " Credits";
				zombieDetailResultsLabel.text = "You were host zombie:\nsurvivors escaped";
			} else if (taggedZombie && zombiesWin) {//You were a tagged zombie and your team won
				PlayerPrefs.SetInt("InfectionZombieWins", PlayerPrefs.GetInt("InfectionZombieWins") + 1);
				CurrencyManager.Instance.Deposit(secondPlaceReward);
				creditsWon.text = "Won " + secondPlaceReward + " Credits";
				zombieDetailResultsLabel.text = "You were a tagged zombie:\nbonus prize!";
			} else if (taggedZombie && zombiesWin == false) {//You were a tagged zombie and your survivors won
				CurrencyManager.Instance.Deposit(thirdPlaceReward);
				creditsWon.text = "Won " + thirdPlaceReward + " Credits";
				zombieDetailResultsLabel.text = "You were a tagged zombie:\nsurvivors escaped";
			}
			myScoreLabel.text = "Survivor Wins: " + PlayerPrefs.GetInt("InfectionSurvivorWins");
			highScoreLabel.text = "Zombie Wins: " + PlayerPrefs.GetInt("InfectionZombieWins");
		}
		// Saved after the labels, which already showed the higher of the old best and this score.
		if (gameMode == coinMode && PhotonNetwork.player.GetScore() > PlayerPrefs.GetInt("CoinBest")) {
			PlayerPrefs.SetInt("CoinBest", PhotonNetwork.player.GetScore());
		}
	}

	/// <summary>
	/// Keeps every client's coin budget equal to the master's after each wave.
	/// </summary>
	[RPC]
	private void UpdateSpawningCoins(int currentSpawningCoins) {
		spawningCoins = currentSpawningCoins;
	}

	/// <summary>
	/// Sets the mode label on every client. Play starts here only when the room has more than one
	/// player, the mode is not free roam and the countdown panel is still up: then "Go!" shows, the
	/// countdown hides and per-vehicle play counts go up. The master also resends SetGameMode
	/// during later name passes, and because the panel is hidden by then, those resends do not
	/// restart anything.
	/// </summary>
	[RPC]
	private void SetGameMode(string newMode) {
		Debug.Log("New mode set as: " + newMode);
		gameMode = newMode;
		modeText.text = "Game Mode: " + gameMode;
		if (PhotonNetwork.playerList.Length != 1 && gameMode != freeRoamMode && GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").gameObject.activeSelf) {
			goLabel.gameObject.SetActive(true);
			goLabel.alpha = 1.0f;
			goLabel.text = "Go!";
			goTimer = 1.0f;
			Debug.Log("Removing countdown");
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").gameObject.SetActive(false);
			modeTipText.text = string.Empty;
			startingInText.text = string.Empty;
			pControl.SetGameMode(gameMode);
			repairTires = false;
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").gameObject.SetActive(true);
			// Vehicle numbers match those ApplyColour reads from prefab names.
			if (ControlScript.currentVehicleStatic == 0) {
				PlayerPrefs.SetInt("RWDCar", PlayerPrefs.GetInt("RWDCar")+1);
			}
			if (ControlScript.currentVehicleStatic == 2) {
				PlayerPrefs.SetInt("Bike", PlayerPrefs.GetInt("Bike")+1);
			}
			if (ControlScript.currentVehicleStatic == 3) {
				PlayerPrefs.SetInt("MonoBike", PlayerPrefs.GetInt("MonoBike")+1);
			}
			if (ControlScript.currentVehicleStatic == 5) {
				PlayerPrefs.SetInt("Limo", PlayerPrefs.GetInt("Limo")+1);
			}
			if (ControlScript.currentVehicleStatic == 6) {
				PlayerPrefs.SetInt("Mini", PlayerPrefs.GetInt("Mini")+1);
			}
			if (ControlScript.currentVehicleStatic == 7) {
				PlayerPrefs.SetInt("MonsterTruck", PlayerPrefs.GetInt("MonsterTruck")+1);
			}
			if (ControlScript.currentVehicleStatic == 11) {
				PlayerPrefs.SetInt("Tank", PlayerPrefs.GetInt("Tank")+1);
			}
			if (ControlScript.currentVehicleStatic == 13) {
				PlayerPrefs.SetInt("3Wheeler", PlayerPrefs.GetInt("3Wheeler")+1);
			}
			if (ControlScript.currentVehicleStatic == 14) {
				PlayerPrefs.SetInt("Racer", PlayerPrefs.GetInt("Racer")+1);
			}
			if (ControlScript.currentVehicleStatic == 16) {
				PlayerPrefs.SetInt("MuscleCar", PlayerPrefs.GetInt("MuscleCar")+1);
			}
			if (ControlScript.currentVehicleStatic == 17) {
				PlayerPrefs.SetInt("SportsCar", PlayerPrefs.GetInt("SportsCar")+1);
			}
		}
	}

	/// <summary>
	/// Lets the master switch every client to the chosen map through ChangeMap's two-step swap.
	/// </summary>
	[RPC]
	private void SetMap(int newMap) {
		ChangeMap(newMap);
	}

	/// <summary>
	/// Starts the 10-second countdown on every client: scores and tagged status are cleared, the
	/// tip is chosen, and the map switch happens during the countdown.
	/// </summary>
	[RPC]
	private void SetNextGameMode(string nextMode, int newMap) {
		nextGameMode = nextMode;
		nextGameModeTimer = 10.0f;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").gameObject.SetActive(true);
		countdownText.color = Color.yellow;
		startingInText.text = "Starting in...";
		playerCoins = 0;
		PhotonNetwork.player.SetScore(0);
		taggedZombie = false;
		SetModeTip(nextMode);
		repairTires = true;
		ChangeMap(newMap);
	}

	/// <summary>
	/// For clients joining during a countdown: it sets the queued mode, tip and map but not the
	/// timer, which SetNextGameModeTimerLate sends right after. Clients already counting down get
	/// both RPCs too, so their timers are set back to the master's.
	/// </summary>
	[RPC]
	private void SetNextGameModeLate(string nextMode, int newMap) {//Used for late players who get added after round starts
		nextGameMode = nextMode;
		SetModeTip(nextMode);
		ChangeMap(newMap);
	}

	/// <summary>
	/// Swaps maps in two steps. The first call with the SwitchingStage panel hidden only shows it
	/// and arms a 2-second timer; a later call while it is visible turns off both maps, turns on
	/// the target and drops this car on a random spot 7 units up (FOGArena x and z from -10 to 9,
	/// BlockFort x 120-139 and z 690-709). Numbers other than 0 and 1 log an error and keep the
	/// previous target map.
	/// </summary>
	private void ChangeMap(int newMap) {
		if (newMap == 0) {
			nextMap = MapSelection.FOGArena;
		} else if (newMap == 1) {
			nextMap = MapSelection.BlockFort;
		} else {
			Debug.LogError("Map Selection out of range: " + newMap);
		}
		nextMapNum = newMap;
		if (gameMap != nextMap) {
			if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("SwitchingStage").gameObject.activeSelf == false) {
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("SwitchingStage").gameObject.SetActive(true);
				switchMapTimer = 2.0f;
			} else {
				GameObject playerCont = GameObject.FindGameObjectWithTag("PlayerCar");
				ControlScript.Instance.BlockMap.SetActive(false);
				ControlScript.Instance.ClassicMap.SetActive(false);
				gameMap = nextMap;
				if (gameMap == MapSelection.FOGArena) {
					ControlScript.Instance.ClassicMap.SetActive(true);
					playerCont.transform.position = new Vector3(UnityEngine.Random.Range(-10, 10), 7.0f, UnityEngine.Random.Range(-10, 10));
				} else if (gameMap == MapSelection.BlockFort) {
					ControlScript.Instance.BlockMap.SetActive(true);
					playerCont.transform.position = new Vector3(UnityEngine.Random.Range(120, 140), 7.0f, UnityEngine.Random.Range(690, 710));
				}
			}
		}
	}

	/// <summary>
	/// Sets the countdown to the master's remaining time and applies the same resets as
	/// SetNextGameMode, except the map change, which SetNextGameModeLate already made.
	/// </summary>
	[RPC]
	private void SetNextGameModeTimerLate(float timer) {//syncs timer to late connections.
		nextGameModeTimer = timer;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").gameObject.SetActive(true);
		countdownText.color = Color.yellow;
		startingInText.text = "Starting in...";
		playerCoins = 0;
		PhotonNetwork.player.SetScore(0);
		taggedZombie = false;
		SetModeTip(nextGameMode);
		repairTires = true;
	}

	/// <summary>
	/// The infection tip depends on hostZombie, which the HostZombie RPC sets before the countdown
	/// RPC arrives; a mode not listed here leaves the previous tip text.
	/// </summary>
	private void SetModeTip(string nextMode) {
		if (nextMode == coinMode) {
			modeTipText.text = "Tip: Collect coins as they fall from the sky for points!\nGold coins are rare, but worth more.";
		}
		if (nextMode == infectionMode && hostZombie) {
			modeTipText.text = "Tip: You are the zombie!\nTag everyone else within the time limit to win.";
		}
		if (nextMode == infectionMode && hostZombie == false) {
			modeTipText.text = "Tip: You are a survivor!\nAvoid all the zombies to win.";
		}
	}


	/// <summary>
	/// Master only, called once the countdown ends. The coin budget, 54 on FOGArena or 30 on
	/// BlockFort, is a multiple of the 6-coin wave so the last wave brings it to exactly 0; the
	/// first wave falls 5 seconds in.
	/// </summary>
	private void SetupCoinMode() {
		playerCoins = 0;
		PhotonNetwork.player.SetScore(0);
		if (gameMap == MapSelection.FOGArena) {
			spawningCoins = 54;
		} else if (gameMap == MapSelection.BlockFort) {
			spawningCoins = 30;
		}
		coinTimer = 5.0f;
		modeTimer = coinModeTimeLimit;
		ScenePhotonView.RPC("SyncModeTimer", PhotonTargets.All, modeTimer);
		ScenePhotonView.RPC("UpdateSpawningCoins", PhotonTargets.All, spawningCoins);
	}

	/// <summary>
	/// Infection lasts 180 seconds on FOGArena and 60 fewer on BlockFort; roles were already set by
	/// HostZombie during the countdown.
	/// </summary>
	private void SetupInfectionMode() {
		taggedZombie = false;
		if (gameMap == MapSelection.FOGArena) {
			modeTimer = infectionModeTimeLimit;
		} else if (gameMap == MapSelection.BlockFort) {
			modeTimer = infectionModeTimeLimit-60;
		}
		ScenePhotonView.RPC("SyncModeTimer", PhotonTargets.All, modeTimer);
	}

	/// <summary>
	/// Replaces each client's local round timer with the master's, both at round start and on every
	/// name pass, which also brings drifted clocks back in line.
	/// </summary>
	[RPC]
	private void SyncModeTimer(float timer) {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeTimerLabel").gameObject.SetActive(true);
		modeTimer = timer;
	}

	/// <summary>
	/// Every client clears its own host flag, then the chosen player publishes "HostZombie" and the
	/// others not yet tagged publish "Survivor", replacing the "Zombie" value set on joining. The
	/// zombie recount waits 2 seconds so these property changes reach other clients first.
	/// </summary>
	[RPC]
	public void HostZombie(int zombieID) {
		hostZombie = false;
		if (zombieID == PhotonNetwork.player.ID) {
			hostZombie = true;
			ExitGames.Client.Photon.Hashtable hostInfectionStatus = new ExitGames.Client.Photon.Hashtable();//Photon Hashtable is same as normal hashtable, but networkable
			hostInfectionStatus["InfectedStatus"] = "HostZombie";
			PhotonNetwork.player.SetCustomProperties(hostInfectionStatus);//Sets property in the playerlist to assign host.
		}
		if (hostZombie == false && taggedZombie == false) {
			ExitGames.Client.Photon.Hashtable clientInfectionStatus = new ExitGames.Client.Photon.Hashtable();//Photon Hashtable is same as normal hashtable, but networkable
			clientInfectionStatus["InfectedStatus"] = "Survivor";
			PhotonNetwork.player.SetCustomProperties(clientInfectionStatus);//Sets property in the playerlist to confirm non host.
		}
		updateZombies = true;
		updateZombiesTimer = 2.0f;
	}

	/// <summary>
	/// Local reset to survivor after a round: the status is published as "Survivor", the arrow, tag
	/// notice and every car's ZombieEffect are hidden, and the zombie flags and outcome are
	/// cleared.
	/// </summary>
	private void RemoveZombieEffects() {
		targetArrowObject.SetActive(false);
		ExitGames.Client.Photon.Hashtable playerDatatype = new ExitGames.Client.Photon.Hashtable();//Photon Hashtable is same as normal hashtable, but networkable
		playerDatatype["InfectedStatus"] = "Survivor";//Reset player status back to survivor
		PhotonNetwork.player.SetCustomProperties(playerDatatype);
		taggedZombie = false;
		hostZombie = false;
		zombiesWin = false;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("TagLabel").gameObject.SetActive(false);
		tagLabelTimer = 0.0f;
		gos = GameObject.FindGameObjectsWithTag("EnemyCar");
		foreach (GameObject target in gos) {
			if (target != null) {
				target.transform.Find("ZombieEffect").gameObject.SetActive(false);
			}
		}
		GameObject thisPlayerCar = GameObject.FindGameObjectWithTag("PlayerCar");
		thisPlayerCar.transform.Find("ZombieEffect").gameObject.SetActive(false);
	}

	/// <summary>
	/// Sends the crashed-into player's ID to everyone; only that player's client acts on it in
	/// ZombieCrashedInto.
	/// </summary>
	public void PlayerCrashedInto(int playerID) {
		ScenePhotonView.RPC("ZombieCrashedInto", PhotonTargets.All, playerID);
	}

	/// <summary>
	/// Tags this client only when the ID is its own, an infection round is live, results are not
	/// showing and it is not a zombie yet, so repeated crashes into the same player do nothing.
	/// Tagging publishes "Zombie", shows the effect and asks everyone to recount and name the
	/// tagged player.
	/// </summary>
	[RPC]
	public void ZombieCrashedInto(int playerID) {
		if (playerID == PhotonNetwork.player.ID && taggedZombie == false && gameMode == infectionMode && resultsScreen == false && hostZombie == false) {
			taggedZombie = true;
			ExitGames.Client.Photon.Hashtable playerInfectionStatus = new ExitGames.Client.Photon.Hashtable();//Photon Hashtable is same as normal hashtable, but networkable
			playerInfectionStatus["InfectedStatus"] = "Zombie";
			PhotonNetwork.player.SetCustomProperties(playerInfectionStatus);//Sets property in the playerlist to mark this player as tagged.
			GameObject playerCar = GameObject.FindGameObjectWithTag("PlayerCar");
			playerCar.transform.Find("ZombieEffect").gameObject.SetActive(true);
			Debug.Log("Zombie effect activated from tagging");
			ScenePhotonView.RPC("UpdateZombies", PhotonTargets.All, PhotonNetwork.player.name);
		}
	}

	/// <summary>
	/// Schedules a zombie recount in 2 seconds; when a name is given, it also shows "&lt;name&gt;
	/// was tagged!" for 3 seconds.
	/// </summary>
	[RPC]
	public void UpdateZombies(string taggedName = null) {
		updateZombies = true;
		updateZombiesTimer = 2.0f;
		if (taggedName != null) {
			UILabel tagLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("TagLabel").gameObject.GetComponent<UILabel>();
			tagLabel.text = taggedName + "\nwas tagged!";
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("TagLabel").gameObject.SetActive(true);
			tagLabelTimer = 3.0f;
		}
	}

	/// <summary>
	/// Adds 3 for gold, 2 for silver and 1 for bronze, and nothing for an unknown type, then
	/// publishes the total as the Photon score EndCurrentGame ranks; two golds and a bronze give 7.
	/// </summary>
	public void GiveCoin(string coinType) {
		if (coinType == "Gold") {
			playerCoins += 3;
		} else if (coinType == "Silver") {
			playerCoins += 2;
		} else if (coinType == "Bronze") {
			playerCoins += 1;
		}
		PhotonNetwork.player.SetScore(playerCoins);
	}

	/// <summary>
	/// Puts one coin of the given type back at a random spot on the current map; an unknown type
	/// spawns nothing.
	/// </summary>
	public void ReplaceCoin(string replaceType) {
		Vector3 targetPos = Vector3.zero;
		if (gameMap == MapSelection.FOGArena) {
			targetPos = new Vector3(UnityEngine.Random.Range(-1120, 700), UnityEngine.Random.Range(20, 175), UnityEngine.Random.Range(-620, 290));
		} else if (gameMap == MapSelection.BlockFort) {
			targetPos = new Vector3(UnityEngine.Random.Range(-50, 290), UnityEngine.Random.Range(35, 75), UnityEngine.Random.Range(515, 875));
		}
		if (replaceType == "Gold") {
			PhotonNetwork.InstantiateSceneObject("GoldCoin", RandomCoinPos(), Quaternion.Euler(90.0f, 0.0f, 0.0f), 0, null);
		} else if (replaceType == "Silver") {
			PhotonNetwork.InstantiateSceneObject("SilverCoin", RandomCoinPos(), Quaternion.Euler(90.0f, 0.0f, 0.0f), 0, null);
		} else if (replaceType == "Bronze") {
			PhotonNetwork.InstantiateSceneObject("BronzeCoin", RandomCoinPos(), Quaternion.Euler(90.0f, 0.0f, 0.0f), 0, null);
		}
	}

	/// <summary>
	/// True only while a round timer is running with two or more players and no results screen, so
	/// countdowns and free roam count as not in progress.
	/// </summary>
	public bool GameInProgress() {
		if (modeTimer > 0 && PhotonNetwork.playerList.Length > 1 && resultsScreen == false) {
			return true;
		} else {
			return false;
		}
	}

	public void StartNewMode() {
	}
}
