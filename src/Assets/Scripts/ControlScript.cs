/*
 * Runs a Unity stunt-driving game's menus, vehicle spawning, game-over handling, online garage and
 * in-app store, and acts as the shared hub other scripts read through its static fields. Start
 * copies inspector settings into statics, applies saved PlayerPrefs and switches NGUI panels
 * (children of the object tagged "NGUI") between the free and premium layouts. Menu handlers set
 * currentVehicle, vehicleIndex and the camera flags; once no vehicle exists, OnGUI instantiates
 * one at the selected map's spawn (or adopts the networked "PlayerCar") and hands it to the
 * camera, jump and HUD scripts. Update watches falling, fuel and damage for game over and handles
 * Escape, while FixedUpdate eases the camera between menu poses. Vehicles are raw prefab ids (0,
 * 2, 3 … 17) that GetVehicleName maps from carousel positions 0 to 10, and several actions reload
 * the scene, relying on static fields to carry state across the reload.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using MG.Enums;
using ExitGames.Client.Photon;

public class ControlScript : MonoBehaviour {

	/// <summary>
	/// Inspector switch copied into the static premiumVersion in Start; when false, ads, the banner
	/// and the free-only menu variants are enabled.
	/// </summary>
	public bool premiumVersionToggle;
	/// <summary>
	/// Chooses which store link scheme Start writes into the static link fields and which
	/// IAPVersion string is set; the Amazon branch also hides the notifications button and stores
	/// "Disabled" for notifications.
	/// </summary>
	public bool amazonVersion;
	/// <summary>
	/// Frame time in milliseconds scaled by Time.timeScale, recomputed every Update; e.g. a 0.02 s
	/// frame at timeScale 0.5 gives 10, while frameDelta gives the unscaled 20.
	/// </summary>
	public static float delta;
	public static float frameDelta;
	/// <summary>
	/// Fixed step times 100, set each FixedUpdate; the default 0.02 s step gives 2.
	/// </summary>
	public static float fixedDelta;
	/// <summary>
	/// When true, OnGUI never spawns a vehicle from the menu flow, and Update instead shows the HUD
	/// once the camera script already has a target (unless noHud is set).
	/// </summary>
	public bool noMenu;
	public bool noHud;
	
	/// <summary>
	/// The two playable maps; the static mapSelection decides the spawn point, which map object is
	/// active and whether challenge mode can be chosen.
	/// </summary>
	public enum MapSelection
	{
		FOGArena,
		BlockFort,
	}
	
	/// <summary>
	/// Prefab index of the vehicle to spawn; -1 means none chosen yet, and OnGUI only spawns when
	/// it is not -1.
	/// </summary>
	private int vehicleIndex = -1;
	/// <summary>
	/// Prefab picked for play; it doubles as a spawn gate, because OnGUI spawns only while this is
	/// null, so StartGame and startMultiPlayer clear it to trigger a spawn.
	/// </summary>
	private GameObject vehicle;
	/// <summary>
	/// The live instance: the preview in vehicle select or the garage, or the vehicle being driven.
	/// Its VehicleParent is cached in newVehicleScript.
	/// </summary>
	private GameObject newVehicle;
	private VehicleParent newVehicleScript;
	
	/// <summary>
	/// Prefabs indexed by raw vehicle id, not by carousel position; the menus here only pick ids 0,
	/// 2, 3, 5, 6, 7, 11, 13, 14, 16 and 17.
	/// </summary>
	public GameObject[] vehicles;
	/// <summary>
	/// Default spawn; OnGUI overwrites it with FOGArenaSpawn or BlockMapSpawn before spawning in
	/// single player.
	/// </summary>
	public Vector3 spawnPointSet = new Vector3(0f, 7f, 0f);
	public Vector3 spawnRotation = Vector3.forward;
	/// <summary>
	/// Static copies of the spawn position and facing direction so other scripts can read them;
	/// spawnRot also orients a vehicle teleported back after a fall.
	/// </summary>
	public static Vector3 spawnPoint;
	public static Vector3 spawnRot;
	
	public Transform mainCam;
	/// <summary>
	/// Static handles to the main camera and its CameraScript, set in Start; OnGUI points the
	/// script at each new vehicle.
	/// </summary>
	public static Transform cam;
	public static CameraScript camScript;
	
	public Transform rocketJump;
	/// <summary>
	/// Static RocketJump found on rocketJump in Start; OnGUI sets its target to the spawned
	/// vehicle.
	/// </summary>
	public static RocketJump jumpScript;
	
	public GameObject title;
	
	/// <summary>
	/// Never assigned in this class, so it stays 0 unless set elsewhere; OnGUI copies it to each
	/// vehicle and raises minimum boost values only for types 2, 3 and 4.
	/// </summary>
	private int boostType;
	public bool useMetricUnits;
	/// <summary>
	/// Static copy of useMetricUnits made in Start.
	/// </summary>
	public static bool metricUnits;
	
	public Transform hud;
	public Material[] hudBoostMaterials;
	private HUDScript hudScript;
	/// <summary>
	/// Static copy of hudBoostMaterials, published in Start.
	/// </summary>
	public static Material[] boostMaterials;
	public static Transform tireMark;
	public Transform tireMarkObject;
	
	/// <summary>
	/// Tire mark settings published as statics in Start from the *Set fields below.
	/// </summary>
	public static int tireMarkLength;
	public static int tireMarkQuality;
	public static int tireMarkTime;
	
	/// <summary>
	/// Copied into each spawned vehicle's autoShift by OnGUI.
	/// </summary>
	private bool automaticShift = true;
	public bool setBoostPower = true;
	/// <summary>
	/// Height below which Update teleports the vehicle back to the active map's spawn and zeroes
	/// its motion.
	/// </summary>
	public float fallLimit = -50f;
	
	public int tireMarkLengthSet = 100;
	public int tireMarkQualitySet = 10;
	public int tireMarkTimeSet = 10000;
	
	/// <summary>
	/// Input Manager axis and button names; Start copies them into the static fields below so other
	/// scripts can read them without a reference. restartButton is also read directly by Update.
	/// </summary>
	public string accelAxis = "Accel";
	public string gasAxis = "Gas";
	public string brakeAxis = "Brake";
	public string steerAxis = "Horizontal";
	public string flipAxis = "Vertical";
	public string rollAxis = "Roll";
	public string boostButton = "Boost";
	public string ebrakeButton = "EBrake";
	public string upShiftButton = "UpShift";
	public string downShiftButton = "DownShift";
	
	public static string accelAxisStatic;
	public static string gasAxisStatic;
	public static string brakeAxisStatic;
	public static string steerAxisStatic;
	public static string flipAxisStatic;
	public static string rollAxisStatic;
	public static string boostButtonStatic;
	public static string ebrakeButtonStatic;
	public static string upShiftButtonStatic;
	public static string downShiftButtonStatic;
	
	public string camAxisX = "CameraX";
	public string camAxisY = "CameraY";
	public string changeCamModeButton = "Camera Mode";
	public string changeCamPosButton = "Camera Pos";
	public string lookBackButton = "Fire2";
	public string resetButton = "Reset";
	public string respawnButton = "Respawn";
	public string restartButton = "Restart";
	
	public static string camAxisXStatic;
	public static string camAxisYStatic;
	public static string changeCamModeButtonStatic;
	public static string changeCamPosButtonStatic;
	public static string lookBackButtonStatic;
	public static string resetButtonStatic;
	public static string respawnButtonStatic;
	public static string restartButtonStatic;
	
	/// <summary>
	/// Static so the free or premium state survives scene reloads; Start overwrites it from
	/// premiumVersionToggle.
	/// </summary>
	public static bool premiumVersion = false;
	/// <summary>
	/// Set by Respawn just before the scene reloads; because it is static, OnGUI in the reloaded
	/// scene sees it, skips the main menu and respawns the same vehicle.
	/// </summary>
	public static bool respawning = false;
	/// <summary>
	/// Overwritten in Start depending on amazonVersion; also the fallback target for the
	/// internal-ad buttons.
	/// </summary>
	public static string moreGamesLink = "http://www.examplegames.example/tag/unity";
	/// <summary>
	/// Click target of the latest banner ad; "default" means none has arrived, and the IAS buttons
	/// then open moreGamesLink instead.
	/// </summary>
	public string adURL = "default";
	public string gameThriveAppId = string.Empty;
	public string googleProjectNumber = string.Empty;
	
	/// <summary>
	/// While true, Update saves a screenshot each time screenshotTimer passes screenshotTimerMax,
	/// so every 4 seconds with the default.
	/// </summary>
	public static bool screenshotOption = false;
	public static float screenshotTimer = 0f;
	public static float screenshotTimerMax = 4f;
	
	/// <summary>
	/// Raw prefab id of the selected vehicle; ApplyColour uses it to pick which child renderers to
	/// tint, and GetVehicleName overwrites it as a side effect.
	/// </summary>
	private int currentVehicle;
	public bool adShown;
	public bool adLoaded;
	public Material skyboxMaterial;
	public GameObject realSky;
	/// <summary>
	/// Static copy that survives scene reloads; Start restores currentVehicle from it.
	/// </summary>
	public static int currentVehicleStatic = 0;
	/// <summary>
	/// Quality level saved in "GraphicsLevel" (0 Low, 1 Good, otherwise High); level 0 replaces the
	/// skybox with realSky and hides shadows and some props at spawn.
	/// </summary>
	public static int graphicsLevel = 0;
	/// <summary>
	/// Set by GraphicsToggle; SettingsBack then saves the level and reloads the scene so it takes
	/// effect.
	/// </summary>
	public bool settingsChanged;
	/// <summary>
	/// Set by OnGUI while Escape is held in game; Update waits 0.2 s before returning to the menu.
	/// </summary>
	public bool backButton;
	public float backButtonTimer;
	public float escapeTimer;
	public GameObject tankFireButton;
	public GameObject tankTutorial;
	/// <summary>
	/// Static tint applied by ApplyColour; in the free version Start forces yellow when the saved
	/// vehicle is id 16.
	/// </summary>
	public static Color vehicleColour = Color.white;
	/// <summary>
	/// Pose the camera eases to in vehicle select, and the point it orbits around.
	/// </summary>
	public Transform camTargetVS;
	public Transform camLookAtVS;
	/// <summary>
	/// Camera movement flags consumed by FixedUpdate; each one clears itself once its target height
	/// is reached.
	/// </summary>
	public bool moveCamVS;
	public bool moveCamDefault;
	public bool moveCamGarage;
	public bool orbitCamVS;
	/// <summary>
	/// Fixed camera poses for the main menu and the garage, and the pose of the garage preview
	/// vehicle.
	/// </summary>
	private Vector3 camPosDefault = new Vector3(30f, 10f, -20f);
	private Quaternion camRotDefault = Quaternion.Euler(11.8f, 7f, 1f);
	private Vector3 camPosGarage = new Vector3(253.5f, 1.78f, -37f);
	private Quaternion camRotGarage = Quaternion.Euler(14f, 143f, 1f);
	private Vector3 vehiclePosGarage = new Vector3(256f, 0f, -48f);
	private Quaternion vehicleRotGarage = Quaternion.Euler(0f, 16f, 0f);
	/// <summary>
	/// Carousel position 0 to maxVehicles; GetVehicleName converts it to a prefab id and display
	/// name.
	/// </summary>
	public int vehicleSelection;
	/// <summary>
	/// Where the vehicle-select preview is spawned and the direction it faces.
	/// </summary>
	public Vector3 spawnPointVS = new Vector3(-65f, 28f, -228f);
	public Vector3 spawnRotationVS = new Vector3(100f, 0f, -145f);
	/// <summary>
	/// Static; when true coin pickups stay in the classic map and the highscore label reads
	/// enabled. The free version forces it on for the classic map, and Block Fort and multiplayer
	/// force it off.
	/// </summary>
	public static bool challengeMode = false;
	/// <summary>
	/// Static access point, assigned in Start.
	/// </summary>
	public static ControlScript Instance;
	/// <summary>
	/// Networking root, activated by ModeSelect and by the garage return path and deactivated by
	/// OnlineLobbyBack.
	/// </summary>
	public GameObject PhotonObject;
	/// <summary>
	/// True from startMultiPlayer until BacktoMenu; it changes how the spawn, colour, back button
	/// and Escape paths behave.
	/// </summary>
	public bool multiPlayer;
	private static bool firstRun = true;
	/// <summary>
	/// Prefab id read from the "MultiPlayerVehicle" pref when multiplayer starts.
	/// </summary>
	public int multiPlayerVehicle = 0;
	public GameObject[] multiPlayerVehicles;
	public GameObject GarageObjects;
	
	/// <summary>
	/// Highest carousel position, inclusive: 10 gives 11 entries, 0 to 10, matching GetVehicleName.
	/// </summary>
	public int maxVehicles = 10;
	
	/// <summary>
	/// -1 means idle. The first game over sets it to maxPopupTimer, Update counts it down, and when
	/// it reaches 0 or below the premium popup opens and it returns to -1.
	/// </summary>
	public float popupTimer = -1f;
	public float maxPopupTimer = 1f;
	/// <summary>
	/// Static; while true the next failure shows the premium popup instead of the game-over panel.
	/// Start clears it for premium or when the user opted out through "PremiumPopup".
	/// </summary>
	public static bool firstGameOver = true;
	
	/// <summary>
	/// Set by Start to "free" or "paid" depending on the store variant and premium toggle.
	/// </summary>
	public string IAPVersion = string.Empty;
	
	public static string premiumLink = "https://play.google.com/store/apps/details?id=com.examplegames.StuntSimulator";
	public static string stuntCarArenaLink = "https://play.google.com/store/apps/details?id=com.examplegames.StuntCarDrivingSimulator";
	public static MapSelection mapSelection;
	public Color multiPlayerColour = Color.gray;
	
	/*		IAP STORE		*/
	public GameObject ClassicMap;
	/// <summary>
	/// ClassicMap and BlockMap are the two map roots; OnGUI switches to BlockMap for Block Fort,
	/// and Update checks which one is active to pick the respawn point after a fall.
	/// </summary>
	public GameObject BlockMap;
	/// <summary>
	/// Record which garage popup OpenIAPStore hid, so CloseIAPStore can reopen it.
	/// </summary>
	private bool suspendTuningPage;
	private bool suspendAppearancePage;
	/// <summary>
	/// Static so it survives the reload started by BackToGarage; Update in the new scene then waits
	/// for the Loading panel to close and opens the garage.
	/// </summary>
	private static bool QuitToGarage = false;
	/// <summary>
	/// Set when the garage is reopened after a reload.
	/// </summary>
	public static bool LoginFromGarage = false;
	/// <summary>
	/// Spawn points per map, used by OnGUI when spawning and by Update when recovering a fallen
	/// vehicle.
	/// </summary>
	public Vector3 FOGArenaSpawn = new Vector3(0f, 7f, 0f);
	public Vector3 BlockMapSpawn = new Vector3(130f, 7f, 700f);
	
	//Framerate Tracker
	public float updateInterval = 0.5f;
	/// <summary>
	/// Last averaged frame rate, recomputed every updateInterval seconds (0.5 by default) and used
	/// to colour the FPS label.
	/// </summary>
	public float fpsTemp;
	private float accum = 0.0f; // FPS accumulated over the interval
	private float frames = 0; // Frames drawn over the interval
	/// <summary>
	/// Starts at 0, so the first measured frame already produces a reading and resets it to
	/// updateInterval.
	/// </summary>
	private float timeleft;
	
	
	/// <summary>
	/// Subscribes to banner events only in the free version. On the first scene load premiumVersion
	/// still holds its initial false, because Start assigns it later.
	/// </summary>
	void OnEnable()
	{
		if (!premiumVersion)
		{
			MoreGamers.OnBannerReceived += HandleBannerReceived;
		}
    }

    void OnDisable()
    {
		if (!premiumVersion)
		{

			MoreGamers.OnBannerReceived -= HandleBannerReceived;
		}
    }
	
	/// <summary>
	/// Stores the banner's click URL so the IAS buttons open it instead of the fallback link.
	/// </summary>
	void HandleBannerReceived(object sender, MG.Events.EventBannerArgs args)
    {
        adURL = args.ClickURL;
    }
	
	/// <summary>
	/// Order matters: store links and Instance first, then statics other scripts read, then
	/// PlayerPrefs defaults, a possible reload for the quality level, and finally the free or
	/// premium menu layout.
	/// </summary>
	void Start ()
	{
		if (!amazonVersion)
		{
			moreGamesLink = "https://play.google.com/store/apps/developer?id=ExampleGames";
			premiumLink = "https://play.google.com/store/apps/details?id=com.examplegames.StuntSimulator";
			stuntCarArenaLink = "https://play.google.com/store/apps/details?id=com.examplegames.StuntCarDrivingSimulator";
			if (!premiumVersionToggle)
			{
				IAPVersion = "free";
			}
		}
		
		else
		{
			moreGamesLink = "amzn://apps/android?s=ExampleGames";
			premiumLink = "amzn://apps/android?p=com.examplegames.StuntSimulator";
			// The Amazon build has no notifications option: the button is hidden and the stored
			// preference is forced to "Disabled".
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("NotificationsButton").gameObject.SetActive(false);
			PlayerPrefs.SetString("Notifications", "Disabled");
			if (premiumVersionToggle)
			{
				IAPVersion = "paid";
			}
		}
		
		// Set this instance to the static instance;
		Instance = this;
		// Registers the static HandleNotification as the callback for incoming push messages.
		GameThrive.Init(gameThriveAppId, googleProjectNumber, HandleNotification);
	
		premiumVersion = premiumVersionToggle;
		currentVehicle = currentVehicleStatic;
		
		accelAxisStatic = accelAxis;
		gasAxisStatic = gasAxis;
		brakeAxisStatic = brakeAxis;
		steerAxisStatic = steerAxis;
		flipAxisStatic = flipAxis;
		rollAxisStatic = rollAxis;
		boostButtonStatic = boostButton;
		ebrakeButtonStatic = ebrakeButton;
		upShiftButtonStatic = upShiftButton;
		downShiftButtonStatic = downShiftButton;
		
		camAxisXStatic = camAxisX;
		camAxisYStatic = camAxisY;
		changeCamModeButtonStatic = changeCamModeButton;
		changeCamPosButtonStatic = changeCamPosButton;
		lookBackButtonStatic = lookBackButton;
		resetButtonStatic = resetButton;
		respawnButtonStatic = respawnButton;
		restartButtonStatic = restartButton;
		
		spawnPoint = spawnPointSet;
		spawnRot = spawnRotation;
		cam = mainCam;
		
		boostMaterials = hudBoostMaterials;
		
		metricUnits = useMetricUnits;
		
		tireMark = tireMarkObject;
		tireMarkLength = tireMarkLengthSet;
		tireMarkQuality = tireMarkQualitySet;
		tireMarkTime = tireMarkTimeSet;
		
		// cam and hud are optional, so their scripts are looked up only when assigned; rocketJump
		// has no such check and must be set.
		if (cam)
		{
			camScript = cam.GetComponent<CameraScript>();
		}
		
		if (hud)
		{
			hudScript = hud.GetComponent<HUDScript>();
		}
		
		jumpScript = rocketJump.GetComponent<RocketJump>();
		
		if (!premiumVersion)
		{
			// Preloads an interstitial in the free version so Respawn and BacktoMenu can show it.
			AdmobAd.Instance().LoadInterstitialAd(true);
		}
		
		// Default prefs for first launch: graphics level 2 (High), audio 0 (muted), highscore 0
		// and the premium popup not yet opted out.
		if (!PlayerPrefs.HasKey("Highscore"))
		{
			PlayerPrefs.SetInt("Highscore", 0);
		}
		
		if (!PlayerPrefs.HasKey("GraphicsLevel"))
		{
			PlayerPrefs.SetInt("GraphicsLevel", 2);
		}
		
		if (!PlayerPrefs.HasKey("AudioLevel"))
		{
			PlayerPrefs.SetInt("AudioLevel", 0);
		}
		
		if (!PlayerPrefs.HasKey("PremiumPopup"))
		{
			PlayerPrefs.SetInt("PremiumPopup", 0);
		}
		
		// A stored 1 means the user chose "do not show again", so failures go straight to the
		// game-over panel.
		if (PlayerPrefs.GetInt("PremiumPopup") == 1)
		{
			firstGameOver = false;
		}
		
		graphicsLevel = PlayerPrefs.GetInt("GraphicsLevel");
		// The audio pref holds 0 or 1, used directly as the listener volume.
		AudioListener.volume = PlayerPrefs.GetInt("AudioLevel");
		
		// If the saved level differs from the active one, the menu is swapped for a loading panel,
		// the level is applied and the scene reloads; in the reloaded scene the levels match, so
		// this runs only once. The rest of Start still executes this frame.
		if (QualitySettings.GetQualityLevel() != graphicsLevel)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("LoadingGraphics").gameObject.SetActive(true);
			QualitySettings.SetQualityLevel(graphicsLevel, false);
			Application.LoadLevel(Application.loadedLevel);
		}
		
		// The lowest level drops the skybox material and shows the realSky object instead.
		if (graphicsLevel == 0)
		{
			RenderSettings.skybox = null;
			realSky.gameObject.SetActive(true);
		}
		
		UILabel highscoreLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").transform.Find("Highscore").GetComponent<UILabel>();
		// "n0" formats with group separators and no decimals, e.g. 12345 shows as "12,345" in an
		// English culture.
		highscoreLabel.text = "Highscore:\n" + PlayerPrefs.GetInt("Highscore").ToString("n0");
		
		// Free layout: swaps titles and buttons for their "Free" variants, shows more-games
		// buttons, locks colour and mode choices and shows the banner.
		if (!premiumVersion)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").transform.Find("Title").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").transform.Find("TitleFree").gameObject.SetActive(true);
			
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").transform.Find("StartButton").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").transform.Find("StartButtonFree").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").transform.Find("MoreGamesButton").gameObject.SetActive(true);
			
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").transform.Find("RetryButton").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").transform.Find("MoreGamesButton").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").transform.Find("RetryButtonFree").gameObject.SetActive(true);
			
			UILabel title = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("Title").transform.Find("ChangeColour").GetComponent<UILabel>();
			title.text = "Only available in Premium Version";
			
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButton").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ColourButton").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButtonFree").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelpFree").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("PremiumButton").gameObject.SetActive(true);
			
			// In the free version challenge mode is on exactly when the classic map is selected.
			challengeMode = MapSelection.FOGArena == mapSelection;
			if (!premiumVersion)
			{
				MoreGamers.Instance.banner(BannerSize.SmartBanner);
			}
			
			if (currentVehicleStatic == 16)
			{
				vehicleColour = Color.yellow;
			}
		}
		
		else
		{
			// Premium players never see the premium popup, and the internal-ad backgrounds are
			// hidden.
			firstGameOver = false;
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").transform.Find("IASBG").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").transform.Find("IASBG").gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Result handler for the rewarded video: Failed and Skipped show the error label with a
	/// message, Finished shows the success label and deposits 15 credits.
	/// </summary>
	public void videoCallback (ShowResult videoResult)
	{
		UILabel lab = GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("VideoErrorLabel").gameObject.GetComponent<UILabel>();
		//if result is failed then video failed to finish
		if (videoResult == ShowResult.Failed)
		{
			//tell player that the video failed
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("VideoErrorLabel").gameObject.SetActive(true);
			lab.text = "Video failed";
		}
 
		else if (videoResult == ShowResult.Skipped)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("VideoErrorLabel").gameObject.SetActive(true);
			lab.text = "Video skipped!";
		}
		//if video finished showing then give the reward
		else if (videoResult == ShowResult.Finished)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("VideoSuccessLabel").gameObject.SetActive(true);
			CurrencyManager.Instance.Deposit(15);
		}
	}
	
	/// <summary>
	/// Clears earlier store messages, then shows a video only if one is ready; when none is ready
	/// nothing is shown and no label changes.
	/// </summary>
	public void ShowVideoAd()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("ErrorLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("VideoSuccessLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("VideoErrorLabel").gameObject.SetActive(false);
		
			
		//check if video is ready
		if (Advertisement.isReady(null)) 
		{
			//set callback function
			ShowOptions options = new ShowOptions();
			options.resultCallback += videoCallback;
			//show ad
			Advertisement.Show(null, options);
		}
	}
	
	/// <summary>
	/// Runs the garage return after a reload, the multiplayer FPS meter, the delayed back button,
	/// screenshots, timing statics, restart, fall recovery, game over, the premium popup timer, the
	/// HUD for noMenu, and Escape handling, in that order.
	/// </summary>
	void Update ()
	{
		if (QuitToGarage)
		{
			// Waits until the Loading panel is gone so the garage opens in the fully loaded scene;
			// PhotonObject is activated and LoginFromGarage set for the login flow.
			if (!GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.activeSelf)
			{
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(false);
				OnlineGarage();
				QuitToGarage = false;
				PhotonObject.SetActive(true);
				LoginFromGarage = true;
			}
		}
		
		// The FPS meter runs only while PingLabel is visible, which startMultiPlayer turns on.
		// Each frame adds its instantaneous rate; after 30 frames of 1/60 s at timeScale 1, accum
		// is 1800 and the average is 60.
		if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("PingLabel").gameObject.activeSelf)
		{
			UILabel fpsLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("FPSLabel").GetComponent<UILabel>();
		
			timeleft -= Time.deltaTime;
			accum += Time.timeScale / Time.deltaTime;
			++frames;
		
			if( timeleft <= 0.0 )
			{
				fpsLabel.text = "FPS: " + (accum / frames).ToString("n0");
				fpsTemp = accum / frames;
				timeleft = updateInterval;
				accum = 0.0F;
				frames = 0;
			}
			
			// Above 19 FPS the label is white, 10 to 19 is yellow, and 9 or below is red.
			if (fpsTemp > 19)
			{
				fpsLabel.color = Color.white;
			}
			
			else if (fpsTemp > 9)
			{
				fpsLabel.color = Color.yellow;
			}
			
			else
			{
				fpsLabel.color = Color.red;
			}
		}
		
		// Escape sets backButton in OnGUI; after 0.2 s the game returns to the menu, but only in
		// single player. In multiplayer the flag is simply cleared.
		if (backButton)
		{
			backButtonTimer += Time.deltaTime;
			
			if (backButtonTimer >= 0.2)
			{
				backButton = false;
				backButtonTimer = 0f;
				
				if (!multiPlayer)
				{
					BacktoMenu();
				}
			}
		}
		
		if (screenshotOption)
		{
			screenshotTimer += Time.deltaTime;
			
			if (screenshotTimer > screenshotTimerMax)
			{
				StartCoroutine(ScreenshotManager.Save("Screenshot", "StuntCarSimScreenshots", false));
				screenshotTimer = 0f;
			}
		}
		
		delta = Time.deltaTime * 1000f * Time.timeScale;
		frameDelta = Time.deltaTime * 1000f;
	
		// Restart reloads the current scene; timeScale is reset first so a paused or slowed game
		// does not carry over.
		if (Input.GetButtonDown(restartButton))
		{
			Time.timeScale = 1;
			Application.LoadLevel(Application.loadedLevel);
		}
	
		if (newVehicle)
		{
			// Falling below fallLimit teleports the vehicle to the spawn of whichever map is
			// active; if neither map is active only the rotation and velocities are reset. The
			// crashing flag is raised on the vehicle script.
			if (newVehicle.transform.position.y < fallLimit)
			{
				if (ClassicMap.activeSelf)
				{
					newVehicle.rigidbody.MovePosition(FOGArenaSpawn);
				}
				
				else if (BlockMap.activeSelf)
				{
					newVehicle.rigidbody.MovePosition(BlockMapSpawn);
				}
				
				newVehicle.rigidbody.MoveRotation(Quaternion.LookRotation(spawnRot, Vector3.up));
				newVehicle.rigidbody.velocity = Vector3.zero;
				newVehicle.rigidbody.angularVelocity = Vector3.zero;
				newVehicleScript.crashing = true;
			}
			
			// Out of fuel or fully damaged ends the run, but only after the first game over, only
			// if the game-over panel is not already shown, and only while the HUD is active.
			// Hiding the HUD below makes this run once.
			if (newVehicleScript.fuel <= 0 || newVehicleScript.damage >= 1f)
			{
				if (!firstGameOver)
				{
					if (!GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").gameObject.activeSelf)
					{
						if (hud.gameObject.activeSelf)
						{
							UILabel reasonLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").transform.Find("FailedReason").transform.Find("Label").GetComponent<UILabel>();
							if (newVehicleScript.fuel <= 0)
							{
								reasonLabel.text = "Out of fuel!";
							}
							
							else
							{
								reasonLabel.text = "Too much damage!";
							}
							
							GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(false);
							GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").gameObject.SetActive(true);
							hud.gameObject.SetActive(false);
							// Final score is points plus survival time, e.g. 1200 + 45.6 = 1245.6,
							// shown as "1,246" but saved as highscore by truncation as 1245.
							float totalScore = newVehicleScript.score + newVehicleScript.survivalTime;
							UILabel totalScoreLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").transform.Find("TotalScoreText").transform.Find("Label").GetComponent<UILabel>();
							totalScoreLabel.text = "Total Score:\n" + totalScore.ToString("n0");
			
							if (totalScore > PlayerPrefs.GetInt("Highscore"))
							{
								PlayerPrefs.SetInt("Highscore", (int)totalScore);
							}
							
							UILabel highScoreLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").transform.Find("HighScoreText").transform.Find("Label").GetComponent<UILabel>();
							highScoreLabel.text = "HighScore:\n" + PlayerPrefs.GetInt("Highscore").ToString("n0");
							
							// Releases every control so the vehicle does not keep driving behind
							// the game-over panel.
							newVehicleScript.GasPedalOff();
							newVehicleScript.BrakePedalOff();
							newVehicleScript.LeftOff();
							newVehicleScript.RightOff();
							newVehicleScript.BoostOff();
						}
					}
				}
			}
			
			// The first failure hides the in-game UI and HUD and arms the popup timer instead;
			// clearing firstGameOver sends later failures to the branch above. The HUD is then
			// inactive, so that branch does not also fire for this run.
			if (newVehicleScript.fuel <= 0 || newVehicleScript.damage >= 1f) 	
			{
				if (firstGameOver)
				{
					GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(false);
					hud.gameObject.SetActive(false);
					popupTimer = maxPopupTimer;
					firstGameOver = false;
				}
			}
			
			if (popupTimer > 0f)
			{
				popupTimer -= Time.deltaTime;
			}
			
			// The interval (-1, 0] is reached once per countdown; setting -1 stops it from
			// repeating.
			if (popupTimer <= 0f && popupTimer > -1f)
			{
				popupTimer = -1f;
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("PremiumPopup").gameObject.SetActive(true);
			}
			
		}
		
		if (hud)
		{
			// Without menus, the HUD is turned on as soon as the camera has a target, and it
			// follows that target.
			if (noMenu && !noHud)
			{
				if (!hud.gameObject.activeSelf)
				{
					if (camScript.target)
					{
						hud.gameObject.SetActive(true);
						hudScript.target = camScript.target;
						hudScript.Start();
					}
				}
			}
		}
		
		// Escape closes the first active panel in this list, so order matters: the login popup is
		// checked inside ModeSelect, and RestorePopup is closed before its parent Settings panel.
		// On the main menu Escape quits the application.
		if(Input.GetKeyDown (KeyCode.Escape))
		{
			if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.activeSelf)
			{
				Application.Quit();
			}
			else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.activeSelf)
			{
				if (!GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginPopup").gameObject.activeSelf)
				{
					ModeSelectBack();
				}
				else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginPopup").gameObject.activeSelf)
				{
					LoginBack();
				}
			}
			else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("RestorePopup").gameObject.activeSelf)
			{
				CloseRestorePopup();
			}
			else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").gameObject.activeSelf)
			{
				SettingsBack();
			}
			else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").gameObject.activeSelf)
			{
				MapSelectBack();
			}
			else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").gameObject.activeSelf)
			{
				VehicleSelectBack();
			}
			else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("Stats").gameObject.activeSelf)
			{
				StatisticsBack();
			}
			else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("UpdatesPopup").gameObject.activeSelf)
			{
				UpdatesPopup.Instance.ClosePopup();
			}
			else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("FAQ").gameObject.activeSelf)
			{
				FAQBack();
			}
			else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("DailyLoginPopup").gameObject.activeSelf)
			{
				CloseDailyBonusPopup();
			}
			else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.activeSelf)
			{
				OnlineModeBack();
			}
			else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").gameObject.activeSelf)
			{
				CloseIAPStore();
			}
			else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").gameObject.activeSelf)
			{
				OnlineGarageBack();
			}
		}
	}
	
	/// <summary>
	/// Shows an interstitial in the free version, puts up the Loading panel, marks respawning so
	/// the reloaded scene spawns the same vehicle directly, and reloads with normal time.
	/// </summary>
	void Respawn()
	{
		if (!premiumVersion)
		{
			AdmobAd.Instance().ShowInterstitialAd();
		}
		
		// Hide the in game UI.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(true);
		respawning = true;
	    // Reset time scale.
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel);
		hud.gameObject.SetActive(false);
		
		// Releases all controls on the current vehicle script.
		newVehicleScript.GasPedalOff();
		newVehicleScript.BrakePedalOff();
		newVehicleScript.LeftOff();
		newVehicleScript.RightOff();
		newVehicleScript.BoostOff();
	}
	
	/// <summary>
	/// Marks the static flag before BacktoMenu reloads the scene, so Update in the new scene opens
	/// the garage.
	/// </summary>
	public void BackToGarage()
	{
		QuitToGarage = true;
		BacktoMenu();
	}
	
	/// <summary>
	/// Returns to the main menu by reloading the scene: clears tempScore, shows "Loading", resets
	/// timeScale, removes the banner in the free version and, in multiplayer, hides the online
	/// labels and clears multiPlayer.
	/// </summary>
	public void BacktoMenu()
	{
		if (!premiumVersion)
		{
			AdmobAd.Instance().ShowInterstitialAd();
		}
		
		newVehicleScript.tempScore = 0;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(true);
		UILabel loadingLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").transform.Find("Label").GetComponent<UILabel>();
		loadingLabel.text = "Loading";
	    // Reset time scale.
		Time.timeScale = 1;
		
		if (!premiumVersion)
		{
			AdmobAd.Instance().DestroyBannerAd();
		}
		
		if (multiPlayer)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("PingLabel").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("FPSLabel").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerList").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeLabel").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeTimerLabel").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("GoLabel").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerUpdateLabel").gameObject.SetActive(false);
			multiPlayer = false;
		}
		
		Application.LoadLevel(Application.loadedLevel);
		hud.gameObject.SetActive(false);
		
		newVehicleScript.GasPedalOff();
		newVehicleScript.BrakePedalOff();
		newVehicleScript.LeftOff();
		newVehicleScript.RightOff();
		newVehicleScript.BoostOff();
	}
	
	/// <summary>
	/// Destroys the preview and clears vehicle so OnGUI spawns the selected prefab at the map
	/// spawn; the camera script is re-enabled and the orbit flags are stopped.
	/// </summary>
	void StartGame()
	{
		Destroy(newVehicle);
		camScript.enabled = true;
		vehicleIndex = currentVehicle;
		currentVehicleStatic = currentVehicle;
		
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(true);
		
		// Id 11 is the tank, which gets a fire button and its tutorial.
		if (currentVehicle == 11)
		{
			tankFireButton.SetActive(true);
			tankTutorial.SetActive(true);
		}
		
		moveCamVS = false;
		orbitCamVS = false;
		vehicle = null;
	}
	
	/// <summary>
	/// Opens vehicle select for the current map, sets up the mode buttons, starts the camera move,
	/// spawns a preview of currentVehicle and sets the carousel position and label to match.
	/// </summary>
	void VehicleSelect()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").gameObject.SetActive(true);
		
		// Block Fort is free-roam only, so challenge mode is forced off and every mode button is
		// replaced by the free-roam notice.
		if (MapSelection.BlockFort == mapSelection)
		{
			challengeMode = false;
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButton").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButtonFree").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelpFree").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("FreeRoamOnly").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("FreeRoamOnlyHelp").gameObject.SetActive(true);
		}
		
		else if (MapSelection.FOGArena == mapSelection)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("FreeRoamOnly").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("FreeRoamOnlyHelp").gameObject.SetActive(false);
			// On the classic map the free version locks challenge mode on and shows the free
			// button variants; premium shows the real toggle.
			if (!premiumVersion)
			{
				challengeMode = true;
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButton").gameObject.SetActive(false);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").gameObject.SetActive(false);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButtonFree").gameObject.SetActive(true);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelpFree").gameObject.SetActive(true);
			}
			
			else
			{
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButton").gameObject.SetActive(true);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").gameObject.SetActive(true);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButtonFree").gameObject.SetActive(false);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelpFree").gameObject.SetActive(false);
			}
		}
		
		// The gameplay camera is paused while FixedUpdate eases it to camTargetVS; orbitCamVS
		// starts with it.
		camScript.enabled = false;
		moveCamVS = true;
		moveCamDefault = false;
		
		vehicleIndex = currentVehicle;
		currentVehicleStatic = currentVehicle;
		vehicle = vehicles[vehicleIndex];
		newVehicle = Instantiate(vehicle, spawnPointVS, Quaternion.LookRotation(spawnRotationVS, Vector3.up)) as GameObject;
		newVehicleScript = newVehicle.GetComponent<VehicleParent>();
		
		UILabel vehicleLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("VehicleName").transform.Find("Label").GetComponent<UILabel>();
		
		// Inverse of GetVehicleName: maps a prefab id to its carousel position and label, e.g. id
		// 11 gives position 6, "Tank". Ids not listed leave vehicleSelection and the label
		// unchanged.
		if (currentVehicle == 0)
		{
			vehicleSelection = 0;
			vehicleLabel.text = "RWD Car";
		}
		
		if (currentVehicle == 2)
		{
			vehicleSelection = 1;
			vehicleLabel.text = "Bike";
		}
		
		if (currentVehicle == 3)
		{
			vehicleSelection = 2;
			vehicleLabel.text = "MonoBike";
		}
		
		if (currentVehicle == 5)
		{
			vehicleSelection = 3;
			vehicleLabel.text = "Limo";
		}
		
		if (currentVehicle == 6)
		{
			vehicleSelection = 4;
			vehicleLabel.text = "Mini";
		}
		
		if (currentVehicle == 7)
		{
			vehicleSelection = 5;
			vehicleLabel.text = "Monster Truck";
		}
		
		if (currentVehicle == 11)
		{
			vehicleSelection = 6;
			vehicleLabel.text = "Tank";
		}
		if (currentVehicle == 13)
		{
			vehicleSelection = 7;
			vehicleLabel.text = "3 Wheeler";
		}
		
		if (currentVehicle == 14)
		{
			vehicleSelection = 8;
			vehicleLabel.text = "Racer";
		}
		
		if (currentVehicle == 16)
		{
			vehicleSelection = 9;
			vehicleLabel.text = "Muscle Car";
		}
		
		if (currentVehicle == 17)
		{
			vehicleSelection = 10;
			vehicleLabel.text = "Sports Car";
		}
		
		ApplyColour();
		UILabel modeLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButton").transform.Find("Label").GetComponent<UILabel>();
		UILabel modeLabelFree = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").transform.Find("Label").GetComponent<UILabel>();
		UISprite modeSprite = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").GetComponent<UISprite>();
		
		// Same label and colour update as ModeToggle, applied for the current challengeMode.
		if (challengeMode)
		{
			modeLabel.text = "Challenge Mode";
			modeLabelFree.text = "Highscore Enabled";
			modeSprite.color = new Color(0f, 0.75f, 0f, 1f);
		}
		
		else
		{
			modeLabel.text = "Free-roam Mode";
			modeLabelFree.text = "Highscore Disabled";
			modeSprite.color = new Color(0.6f, 0.6f, 0.6f, 1f);
		}
	}
	
	/// <summary>
	/// Opens the store page for the premium version.
	/// </summary>
	public void BuyPremiumVersion()
	{
		Application.OpenURL(premiumLink);
	}
	
	public void GoToStuntCarArena()
	{
		Application.OpenURL(stuntCarArenaLink);
	}
	
	/// <summary>
	/// Opens the premium store page, then closes the popup as ClosePremiumPopup does.
	/// </summary>
	public void BuyPremiumVersionPopup()
	{
		Application.OpenURL(premiumLink);
		ClosePremiumPopup();
	}
	
	/// <summary>
	/// Hides the popup, marks the first game over as handled and brings the HUD back.
	/// </summary>
	public void ClosePremiumPopup()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("PremiumPopup").gameObject.SetActive(false);
		firstGameOver = false;
		hud.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Saves the opt-out; the next Start reads it and clears firstGameOver.
	/// </summary>
	public void DoNotShowPremiumPopup()
	{
		PlayerPrefs.SetInt("PremiumPopup", 1);
		ClosePremiumPopup();
	}
	
	/// <summary>
	/// Flips challenge mode and updates the button label, help text and help colour (green when on,
	/// gray when off).
	/// </summary>
	public void ModeToggle()
	{
		challengeMode = !challengeMode;
		UILabel modeLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButton").transform.Find("Label").GetComponent<UILabel>();
		UILabel modeLabelFree = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").transform.Find("Label").GetComponent<UILabel>();
		UISprite modeSprite = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").GetComponent<UISprite>();
		
		if (challengeMode)
		{
			modeLabel.text = "Challenge Mode";
			modeLabelFree.text = "Highscore Enabled";
			modeSprite.color = new Color(0f, 0.75f, 0f, 1f);
		}
		
		else
		{
			modeLabel.text = "Free-roam Mode";
			modeLabelFree.text = "Highscore Disabled";
			modeSprite.color = new Color(0.6f, 0.6f, 0.6f, 1f);
		}
	}
	
	/// <summary>
	/// Shows mode select and activates the networking object; both multiplayer buttons start
	/// disabled.
	/// </summary>
	public void ModeSelect()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(true);
		if (!PhotonObject.activeSelf)
		{
			PhotonObject.SetActive(true);
		}
		
		UIButton multiPlayerOnlineButton = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MultiPlayerOnlineButton").GetComponent<UIButton>();
		multiPlayerOnlineButton.isEnabled = false;
		UIButton multiPlayerLocalButton = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MultiPlayerLocalButton").GetComponent<UIButton>();
		multiPlayerLocalButton.isEnabled = false;
	}
	
	void ModeSelectMultiPlayerLocal()
	{
	}
	
	/// <summary>
	/// Hides mode select, shows the Photon controller panel and starts multiplayer.
	/// </summary>
	void ModeSelectMultiPlayerOnline()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("PhotonController").gameObject.SetActive(true);
		startMultiPlayer();
	}
	
	void LoginButton()
	{
		LoginBack();
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Closes the login popup and its error label and re-enables the colliders of the mode select
	/// buttons.
	/// </summary>
	public void LoginBack()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginPopup").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginError").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("SinglePlayerButton").gameObject.collider.enabled = true;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MultiPlayerOnlineButton").gameObject.collider.enabled = true;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MenuButton").gameObject.collider.enabled = true;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("StatsButton").gameObject.collider.enabled = true;
	}
	
	/// <summary>
	/// Closes the daily bonus, shows the lobby vehicle platform and, once per version number, opens
	/// the updates popup, storing that version so it does not show again.
	/// </summary>
	public void CloseDailyBonusPopup()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("DailyLoginPopup").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").transform.Find("GarageButton").transform.Find("Vehicles").gameObject.SetActive(true);
		if (PlayerPrefs.GetString("UpdatesPopup") != RandomMatchmaker.Instance.versionNumber)
		{
			PlayerPrefs.SetString("UpdatesPopup", RandomMatchmaker.Instance.versionNumber);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("UpdatesPopup").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Opens the updates popup, records the current version as seen and sets the FAQ scroll panel
	/// depth to 0.
	/// </summary>
	public void OpenUpdatesPopup()
	{
		PlayerPrefs.SetString("UpdatesPopup", RandomMatchmaker.Instance.versionNumber);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("UpdatesPopup").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("FAQ").transform.Find("FAQList").transform.Find("Scroll View").GetComponent<UIPanel>().depth = 0;
	}
	
	/// <summary>
	/// Returns from mode select to the main menu.
	/// </summary>
	void ModeSelectBack()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Returns from the online lobby to mode select.
	/// </summary>
	public void OnlineModeBack()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Shows the lobby model matching the "MultiPlayerVehicle" pref: every platform model is hidden
	/// first, then exactly the matching one is shown with its position and name. A missing pref
	/// reads 0, which gives the RWD Car.
	/// </summary>
	public void ShowCurrentVehicle()
	{
		Transform vehicleList = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").transform.Find("GarageButton").transform.Find("Vehicles");
		UILabel vehicleLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").transform.Find("GarageButton").transform.Find("VehicleName").GetComponent<UILabel>();
		vehicleList.transform.Find("RWDCar").gameObject.SetActive(false);
		vehicleList.transform.Find("Lotus").gameObject.SetActive(false);
		vehicleList.transform.Find("Monowheel").gameObject.SetActive(false);
		vehicleList.transform.Find("Endear").gameObject.SetActive(false);
		vehicleList.transform.Find("Monster Truck").gameObject.SetActive(false);
		vehicleList.transform.Find("MuscleCar").gameObject.SetActive(false);
		vehicleList.transform.Find("Limo").gameObject.SetActive(false);
		vehicleList.transform.Find("Tank").gameObject.SetActive(false);
		vehicleList.transform.Find("Racer").gameObject.SetActive(false);
		vehicleList.transform.Find("Mini").gameObject.SetActive(false);
		vehicleList.transform.Find("Bike").gameObject.SetActive(false);
		if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 0)
		{
			vehicleList.transform.Find("RWDCar").gameObject.SetActive(true);
			vehicleSelection = 0;
			vehicleLabel.text = "RWD Car";
		}
		
		if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 2)
		{
			vehicleList.transform.Find("Bike").gameObject.SetActive(true);
			vehicleSelection = 1;
			vehicleLabel.text = "Bike";
		}
		
		if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 3)
		{
			vehicleList.transform.Find("Monowheel").gameObject.SetActive(true);
			vehicleSelection = 2;
			vehicleLabel.text = "MonoBike";
		}
		
		if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 5)
		{
			vehicleList.transform.Find("Limo").gameObject.SetActive(true);
			vehicleSelection = 3;
			vehicleLabel.text = "Limo";
		}
		
		if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 6)
		{
			vehicleList.transform.Find("Mini").gameObject.SetActive(true);
			vehicleSelection = 4;
			vehicleLabel.text = "Mini";
		}
		
		if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 7)
		{
			vehicleList.transform.Find("Monster Truck").gameObject.SetActive(true);
			vehicleSelection = 5;
			vehicleLabel.text = "Monster Truck";
		}
		
		if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 11)
		{
			vehicleList.transform.Find("Tank").gameObject.SetActive(true);
			vehicleSelection = 6;
			vehicleLabel.text = "Tank";
		}
		
		if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 13)
		{
			vehicleList.transform.Find("Endear").gameObject.SetActive(true);
			vehicleSelection = 7;
			vehicleLabel.text = "3 Wheeler";
		}
		
		if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 14)
		{
			vehicleList.transform.Find("Racer").gameObject.SetActive(true);
			vehicleSelection = 8;
			vehicleLabel.text = "Racer";
		}
		
		if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 16)
		{
			vehicleList.transform.Find("MuscleCar").gameObject.SetActive(true);
			vehicleSelection = 9;
			vehicleLabel.text = "Muscle Car";
		}
		
		if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 17)
		{
			vehicleList.transform.Find("Lotus").gameObject.SetActive(true);
			vehicleSelection = 10;
			vehicleLabel.text = "Sports Car";
		}
		
		// With the garage closed and not in multiplayer, ApplyColour tints the lobby platform
		// model chosen by the pref.
		ApplyColour();
	}
	
	/// <summary>
	/// Opens the garage: pauses the gameplay camera and eases it to the garage pose, then spawns
	/// the saved multiplayer vehicle on the garage platform and fills in its name, stats and colour
	/// button.
	/// </summary>
	public void OnlineGarage()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").gameObject.SetActive(true);
		camScript.enabled = false;
		moveCamDefault = false;
		moveCamGarage = true;
		GarageObjects.SetActive(true);
		
		currentVehicle = PlayerPrefs.GetInt("MultiPlayerVehicle");
		vehicleIndex = currentVehicle;
		currentVehicleStatic = currentVehicle;
		vehicle = vehicles[vehicleIndex];
		newVehicle = Instantiate(vehicle, vehiclePosGarage, vehicleRotGarage) as GameObject;
		newVehicleScript = newVehicle.GetComponent<VehicleParent>();
		
		UILabel vehicleLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("VehicleName").transform.Find("Label").GetComponent<UILabel>();
		
		if (currentVehicle == 0)
		{
			vehicleSelection = 0;
			vehicleLabel.text = "RWD Car";
		}
		
		if (currentVehicle == 2)
		{
			vehicleSelection = 1;
			vehicleLabel.text = "Bike";
		}
		
		if (currentVehicle == 3)
		{
			vehicleSelection = 2;
			vehicleLabel.text = "MonoBike";
		}
		
		if (currentVehicle == 5)
		{
			vehicleSelection = 3;
			vehicleLabel.text = "Limo";
		}
		
		if (currentVehicle == 6)
		{
			vehicleSelection = 4;
			vehicleLabel.text = "Mini";
		}
		
		if (currentVehicle == 7)
		{
			vehicleSelection = 5;
			vehicleLabel.text = "Monster Truck";
		}
		
		if (currentVehicle == 11)
		{
			vehicleSelection = 6;
			vehicleLabel.text = "Tank";
		}
		if (currentVehicle == 13)
		{
			vehicleSelection = 7;
			vehicleLabel.text = "3 Wheeler";
		}
		
		if (currentVehicle == 14)
		{
			vehicleSelection = 8;
			vehicleLabel.text = "Racer";
		}
		
		if (currentVehicle == 16)
		{
			vehicleSelection = 9;
			vehicleLabel.text = "Muscle Car";
		}
		
		if (currentVehicle == 17)
		{
			vehicleSelection = 10;
			vehicleLabel.text = "Sports Car";
		}
		
		ApplyColour();
		ShowVehicleStats(vehicleLabel.text);
		RefreshColourButton();
		UILabel modeLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButton").transform.Find("Label").GetComponent<UILabel>();
		UILabel modeLabelFree = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").transform.Find("Label").GetComponent<UILabel>();
		UISprite modeSprite = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").GetComponent<UISprite>();
		
		// The vehicle loaded from the pref is one the player already uses, so the lock overlays
		// start hidden.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Closes the garage. It returns to the lobby only if Photon is still in JoinedLobby; otherwise
	/// it shows a "Connection Lost" error popup. Both upgrade popups are closed, the preview is
	/// destroyed and the lobby model is refreshed.
	/// </summary>
	public void OnlineGarageBack()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PurchasePopup").gameObject.SetActive(false);
		
		if (PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(true);
		}
		else
		{
			UILabel errorCode = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorCode").gameObject.GetComponent<UILabel>();
			UILabel errorMessage = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorMessage").gameObject.GetComponent<UILabel>();
			errorCode.text = "Error: 408";
			errorMessage.text = "Connection Lost.";
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").gameObject.SetActive(true);
		}
		
		CloseAppearancePopup();
		CloseTuningPopup();
		
		moveCamGarage = false;
		moveCamDefault = true;
		GarageObjects.SetActive(false);
		
		Destroy(newVehicle);
		ShowCurrentVehicle();
	}
	
	/// <summary>
	/// Steps the garage carousel left, wrapping from 0 to maxVehicles (0 becomes 10, Sports Car, id
	/// 17). GetVehicleName sets currentVehicle for the new preview. An unlocked vehicle becomes the
	/// saved multiplayer vehicle; a locked one shows the padlock and price and restores
	/// currentVehicle to the previous id, while the preview and vehicleIndex stay on the locked
	/// vehicle.
	/// </summary>
	public void OnlineGarageLeft()
	{
		Destroy(newVehicle);
		
		// Captured before GetVehicleName overwrites currentVehicle, so a locked choice can revert
		// to it.
		int tempcurrentVehicle = currentVehicleStatic;
		
		UILabel vehicleLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("VehicleName").transform.Find("Label").GetComponent<UILabel>();
		UILabel vehiclePrice = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").transform.Find("BuyLabel").GetComponent<UILabel>();
		
		vehicleSelection--;
		if (vehicleSelection < 0)
		{
			vehicleSelection = maxVehicles;
		}
		
		vehicleLabel.text = GetVehicleName();
		vehicleIndex = currentVehicle;
		currentVehicleStatic = currentVehicle;
		vehicle = vehicles[vehicleIndex];
		newVehicle = Instantiate(vehicle, vehiclePosGarage, vehicleRotGarage) as GameObject;
		newVehicleScript = newVehicle.GetComponent<VehicleParent>();
		
		ApplyColour();
		ShowVehicleStats(vehicleLabel.text);
		RefreshColourButton();
		if (OnlineVehicleManager.Instance.isUnlocked(vehicleLabel.text))
		{
			PlayerPrefs.SetInt("MultiPlayerVehicle", currentVehicle);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.SetActive(false);
		}
		
		else
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.SetActive(true);
			currentVehicle = tempcurrentVehicle;
			currentVehicleStatic = tempcurrentVehicle;
			vehiclePrice.text = "Buy:\n" + OnlineVehicleManager.Instance.GetPrice(vehicleLabel.text);
		}
	}
	
	/// <summary>
	/// Same as OnlineGarageLeft but steps right, wrapping from maxVehicles back to 0.
	/// </summary>
	public void OnlineGarageRight()
	{
		Destroy(newVehicle);
		
		int tempcurrentVehicle = currentVehicleStatic;
		
		UILabel vehicleLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("VehicleName").transform.Find("Label").GetComponent<UILabel>();
		UILabel vehiclePrice = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").transform.Find("BuyLabel").GetComponent<UILabel>();
		
		vehicleSelection++;
		if (vehicleSelection > maxVehicles)
		{
			vehicleSelection = 0;
		}
		
		vehicleLabel.text = GetVehicleName();
		vehicleIndex = currentVehicle;
		currentVehicleStatic = currentVehicle;
		vehicle = vehicles[vehicleIndex];
		newVehicle = Instantiate(vehicle, vehiclePosGarage, vehicleRotGarage) as GameObject;
		newVehicleScript = newVehicle.GetComponent<VehicleParent>();
		
		ApplyColour();
		ShowVehicleStats(vehicleLabel.text);
		RefreshColourButton();
		if (OnlineVehicleManager.Instance.isUnlocked(vehicleLabel.text))
		{
			PlayerPrefs.SetInt("MultiPlayerVehicle", currentVehicle);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.SetActive(false);
		}
		
		else
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.SetActive(true);
			currentVehicle = tempcurrentVehicle;
			currentVehicleStatic = tempcurrentVehicle;
			vehiclePrice.text = "Buy:\n" + OnlineVehicleManager.Instance.GetPrice(vehicleLabel.text);
		}
	}
	
	/// <summary>
	/// Fills the stat labels from a fixed table keyed by display name; a name not in the table
	/// shows zeros for all three.
	/// </summary>
	void ShowVehicleStats(string vehicleName)
	{
		UILabel vehicleAcceleration = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("VehicleStats").transform.Find("Scroll View").transform.Find("Acceleration").GetComponent<UILabel>();
		UILabel vehicleTopSpeed = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("VehicleStats").transform.Find("Scroll View").transform.Find("TopSpeed").GetComponent<UILabel>();
		UILabel vehicleHandling = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("VehicleStats").transform.Find("Scroll View").transform.Find("Handling").GetComponent<UILabel>();
		
		int tempVehicleAcceleration = 0;
		int tempVehicleTopSpeed = 0;
		int tempVehicleHandling = 0;
		
		if (vehicleName == "RWD Car")
		{
			tempVehicleAcceleration = 4;
			tempVehicleTopSpeed = 5;
			tempVehicleHandling = 5;
		}
		
		if (vehicleName == "Bike")
		{
			tempVehicleAcceleration = 7;
			tempVehicleTopSpeed = 7;
			tempVehicleHandling = 8;
		}
		
		if (vehicleName == "MonoBike")
		{
			tempVehicleAcceleration = 5;
			tempVehicleTopSpeed = 2;
			tempVehicleHandling = 6;
		}
		
		if (vehicleName == "Limo")
		{
			tempVehicleAcceleration = 3;
			tempVehicleTopSpeed = 5;
			tempVehicleHandling = 4;
		}
		
		if (vehicleName == "Mini")
		{
			tempVehicleAcceleration = 6;
			tempVehicleTopSpeed = 4;
			tempVehicleHandling = 6;
		}
		
		if (vehicleName == "Monster Truck")
		{
			tempVehicleAcceleration = 5;
			tempVehicleTopSpeed = 3;
			tempVehicleHandling = 3;
		}
		
		if (vehicleName == "Tank")
		{
			tempVehicleAcceleration = 4;
			tempVehicleTopSpeed = 3;
			tempVehicleHandling = 6;
		}
		
		if (vehicleName == "3 Wheeler")
		{
			tempVehicleAcceleration = 4;
			tempVehicleTopSpeed = 4;
			tempVehicleHandling = 5;
		}
		
		if (vehicleName == "Racer")
		{
			tempVehicleAcceleration = 10;
			tempVehicleTopSpeed = 9;
			tempVehicleHandling = 8;
		}
		
		if (vehicleName == "Muscle Car")
		{
			tempVehicleAcceleration = 5;
			tempVehicleTopSpeed = 6;
			tempVehicleHandling = 5;
		}
		
		if (vehicleName == "Sports Car")
		{
			tempVehicleAcceleration = 6;
			tempVehicleTopSpeed = 8;
			tempVehicleHandling = 6;
		}
		
		vehicleAcceleration.text = "Acceleration: " + tempVehicleAcceleration;
		vehicleTopSpeed.text = "Top Speed: " + tempVehicleTopSpeed;
		vehicleHandling.text = "Handling: " + tempVehicleHandling;
	}
	
	/// <summary>
	/// Buys the previewed vehicle if the balance covers its price, then saves vehicleIndex (the
	/// previewed prefab id) as the multiplayer vehicle and unlocks the upgrade buttons. Otherwise
	/// it reports the shortfall, e.g. price 2000 with balance 1500 reads "you need 500 more".
	/// </summary>
	public void BuyVehicle()
	{
		UILabel popupTitle = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PurchasePopup").transform.Find("Title").GetComponent<UILabel>();
		UILabel popupMessage = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PurchasePopup").transform.Find("Message").GetComponent<UILabel>();
		if (CurrencyManager.Instance.CheckBalance() >= OnlineVehicleManager.Instance.GetPrice(GetVehicleName()))
		{
			OnlineVehicleManager.Instance.BuyVehicle(GetVehicleName());
			currentVehicle = vehicleIndex;
			currentVehicleStatic = vehicleIndex;
			PlayerPrefs.SetInt("MultiPlayerVehicle", currentVehicle);
			
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PurchasePopup").gameObject.SetActive(true);
			popupTitle.text = "Purchased!";
			popupMessage.text = "Congratulations!\nYou now own the " + GetVehicleName();
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").gameObject.SetActive(false);
		}
		
		else
		{
			int remainingAmount = OnlineVehicleManager.Instance.GetPrice(GetVehicleName()) - CurrencyManager.Instance.CheckBalance();
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PurchasePopup").gameObject.SetActive(true);
			popupTitle.text = "Can't afford!";
			popupMessage.text = "Sorry, you need " + remainingAmount + " more to unlock the " + GetVehicleName();
		}
	}
	
	/// <summary>
	/// The colour button is shown only after the BasicPaint upgrade has been bought for this
	/// vehicle.
	/// </summary>
	public void RefreshColourButton()
	{
		if (OnlineVehicleManager.Instance.GetUpgradeLevel(GetVehicleName(), "BasicPaint") == 0)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("ColourChange").gameObject.SetActive(false);
		}
		
		else
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("ColourChange").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Opens only when the vehicle is owned, which the hidden UpgradesLocked overlay signals.
	/// </summary>
	public void OpenAppearancePopup()
	{
		if (!GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.activeSelf)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("AppearancePopup").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("AppearancePopup").transform.Find("NotEnoughCreditsLabel").gameObject.SetActive(false);
			RefreshAppearancePage();
		}
	}
	
	public void CloseAppearancePopup()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("AppearancePopup").gameObject.SetActive(false);
		RefreshColourButton();
	}
	
	/// <summary>
	/// The child object names double as upgrade keys. A level of 0 shows the cost and buy button;
	/// anything above shows "Purchased" and the tip.
	/// </summary>
	public void RefreshAppearancePage()
	{
		Transform viewList = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("AppearancePopup").transform.Find("UpgradeList").transform.Find("Scroll View");
		Transform basicPaint = viewList.transform.Find("BasicPaint");
		Transform[] upgradeTransforms = new Transform[]{basicPaint};
		
		for (int i = 0; i < upgradeTransforms.Length; i++)
		{
			if (OnlineVehicleManager.Instance.GetUpgradeLevel(GetVehicleName(), upgradeTransforms[i].name) == 0)
			{
				upgradeTransforms[i].transform.Find("Purchased").gameObject.SetActive(false);
				upgradeTransforms[i].transform.Find("Tip").gameObject.SetActive(false);
				upgradeTransforms[i].transform.Find("Cost").gameObject.SetActive(true);
				upgradeTransforms[i].transform.Find("BuyButton").gameObject.SetActive(true);
			}
			
			else
			{
				upgradeTransforms[i].transform.Find("Purchased").gameObject.SetActive(true);
				upgradeTransforms[i].transform.Find("Tip").gameObject.SetActive(true);
				upgradeTransforms[i].transform.Find("Cost").gameObject.SetActive(false);
				upgradeTransforms[i].transform.Find("BuyButton").gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Hides both "not enough credits" labels, then delegates the purchase; the popups are not
	/// refreshed here.
	/// </summary>
	public void BuyUpgrade(string upgradeName)
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("AppearancePopup").transform.Find("NotEnoughCreditsLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("TuningPopup").transform.Find("NotEnoughCreditsLabel").gameObject.SetActive(false);
		OnlineVehicleManager.Instance.ApplyUpgrade(GetVehicleName(), upgradeName);
	}
	
	/// <summary>
	/// Opens the tuning popup only for an owned vehicle and redraws it.
	/// </summary>
	public void OpenTuningPopup()
	{
		if (!GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.activeSelf)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("TuningPopup").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("TuningPopup").transform.Find("NotEnoughCreditsLabel").gameObject.SetActive(false);
			RefreshTuningPage();
		}
	}
	
	public void CloseTuningPopup()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("TuningPopup").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// For each of the four upgrades, BuyButton1 to BuyButton5 are disabled, then only the button
	/// equal to the current level is re-enabled with its cost. E.g. level 3 enables BuyButton3;
	/// level 6 shows "Purchased"; level 0 enables none and leaves Purchased and Cost as they were.
	/// </summary>
	public void RefreshTuningPage()
	{
		Transform viewList = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("TuningPopup").transform.Find("UpgradeList").transform.Find("Scroll View");
		Transform topSpeed = viewList.transform.Find("TopSpeed");
		Transform acceleration = viewList.transform.Find("Acceleration");
		Transform handling = viewList.transform.Find("Handling");
		Transform brakes = viewList.transform.Find("Brakes");
		Transform[] upgradeTransforms = new Transform[]{topSpeed,acceleration,handling,brakes};
		
		for (int i = 0; i < upgradeTransforms.Length; i++)
		{
			for (int n = 1; n < 7; n++)
			{
				if (n < 6)
				{
					upgradeTransforms[i].transform.Find("BuyButton" + n).gameObject.GetComponent<UIButton>().isEnabled = false;
				}
				if (OnlineVehicleManager.Instance.GetUpgradeLevel(GetVehicleName(), upgradeTransforms[i].name) == n && n < 6)
				{
					Debug.Log("Enabling button " + n);
					upgradeTransforms[i].transform.Find("Purchased").gameObject.SetActive(false);
					upgradeTransforms[i].transform.Find("Cost").gameObject.SetActive(true);
					upgradeTransforms[i].transform.Find("BuyButton" + n).gameObject.GetComponent<UIButton>().isEnabled = true;
					UILabel costLabel = upgradeTransforms[i].transform.Find("Cost").GetComponent<UILabel>();
					costLabel.text = OnlineVehicleManager.Instance.GetUpgradeCost(GetVehicleName(), upgradeTransforms[i].name) + " Credits";
				}
				
				else if (OnlineVehicleManager.Instance.GetUpgradeLevel(GetVehicleName(), upgradeTransforms[i].name) == n && n == 6)
				{
					upgradeTransforms[i].transform.Find("Purchased").gameObject.SetActive(true);
					upgradeTransforms[i].transform.Find("Cost").gameObject.SetActive(false);
				}
			}
		}
	}
	
	public void ClosePurchasePopup()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PurchasePopup").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Web players get the web store panel; the message labels reset are still those of the regular
	/// store. If a garage popup is open it is hidden and remembered (tuning is checked first, so at
	/// most one is remembered).
	/// </summary>
	public void OpenIAPStore()
	{
		if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStoreWeb").gameObject.SetActive(true);
		}
		else
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").gameObject.SetActive(true);
		}
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("ErrorLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("VideoSuccessLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("VideoErrorLabel").gameObject.SetActive(false);
		
		if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("TuningPopup").gameObject.activeSelf)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("TuningPopup").gameObject.SetActive(false);
			suspendTuningPage = true;
		}
		
		else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("AppearancePopup").gameObject.activeSelf)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("AppearancePopup").gameObject.SetActive(false);
			suspendAppearancePage = true;
		}
		
		RefreshIAPStore();
	}
	
	/// <summary>
	/// Redraws both upgrade pages because purchases may have changed balance or levels, hides both
	/// store panels and reopens whichever popup OpenIAPStore hid.
	/// </summary>
	public void CloseIAPStore()
	{
		RefreshTuningPage();
		RefreshAppearancePage();
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStoreWeb").gameObject.SetActive(false);
		
		if (suspendTuningPage)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("TuningPopup").gameObject.SetActive(true);
			suspendTuningPage = false;
		}
		
		else if (suspendAppearancePage)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("AppearancePopup").gameObject.SetActive(true);
			suspendAppearancePage = false;
		}
	}
	
	/// <summary>
	/// Shows the price for "unlockall" or marks it purchased and disables its button; credit pack
	/// prices are looked up by each child object's name.
	/// </summary>
	public void RefreshIAPStore()
	{
		Transform viewList = GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("StoreList").transform.Find("Scroll View");
		Transform unlockAll = viewList.transform.Find("unlockall");
		UILabel costLabel;
		if (!CurrencyManager.Instance.UnlockedAll())
		{
			unlockAll.transform.Find("Purchased").gameObject.SetActive(false);
			unlockAll.transform.Find("Cost").gameObject.SetActive(true);
			costLabel = unlockAll.transform.Find("Cost").GetComponent<UILabel>();
			costLabel.text = CurrencyManager.Instance.GetIAPCost("unlockall");
		}
		
		else
		{
			unlockAll.transform.Find("Purchased").gameObject.SetActive(true);
			unlockAll.transform.Find("Cost").gameObject.SetActive(false);
			unlockAll.transform.Find("BuyButton").GetComponent<UIButton>().isEnabled = false;
		}
		
		Transform credits500 = viewList.transform.Find("500credits");
		Transform credits2000 = viewList.transform.Find("2000credits");
		Transform credits5000 = viewList.transform.Find("5000credits");
		Transform[] upgradeTransforms = new Transform[]{credits500, credits2000, credits5000};
		for (int i = 0; i < upgradeTransforms.Length; i++)
		{
			costLabel = upgradeTransforms[i].transform.Find("Cost").GetComponent<UILabel>();
			costLabel.text = CurrencyManager.Instance.GetIAPCost(upgradeTransforms[i].gameObject.name);
		}
		
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("ErrorLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("VideoSuccessLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("VideoErrorLabel").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Clears the store messages, then delegates the purchase.
	/// </summary>
	public void BuyIAP(string purchaseName)
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("ErrorLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("VideoSuccessLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("VideoErrorLabel").gameObject.SetActive(false);
		CurrencyManager.Instance.BuyIAP(purchaseName);
	}
	
	/// <summary>
	/// Ignored during a match; otherwise leaves the lobby, deactivates the networking object and
	/// returns to mode select.
	/// </summary>
	void OnlineLobbyBack()
	{
		if (!multiPlayer)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(false);
			PhotonObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Closes the disconnect or kick popup; outside a match it returns to mode select, during one
	/// it goes back to the menu with a reload.
	/// </summary>
	void DisconnectedBack()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("DisconnectPopup").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("KickedPopup").gameObject.SetActive(false);
		if (!multiPlayer)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(true);
		}
		
		else
		{
			BacktoMenu();
		}
		
	}
	
	/// <summary>
	/// Moves from mode select to the FAQ panel.
	/// </summary>
	public void FAQPage()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("FAQ").gameObject.SetActive(true);
	}
	
	public void FAQBack()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("FAQ").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Opens map select and draws the current map.
	/// </summary>
	public void MapSelect()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").gameObject.SetActive(true);
		MapSelectRefresh();
	}
	
	public void MapSelectBack()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// With two maps, left and right both swap to the other one.
	/// </summary>
	public void MapSelectLeft()
	{	
		if (MapSelection.BlockFort == mapSelection)
		{
			mapSelection = MapSelection.FOGArena;
		}
		
		else if (MapSelection.FOGArena == mapSelection)
		{
			mapSelection = MapSelection.BlockFort;
		}
		
		MapSelectRefresh();
	}
	
	public void MapSelectRight()
	{	
		if (MapSelection.BlockFort == mapSelection)
		{
			mapSelection = MapSelection.FOGArena;
		}
		
		else if (MapSelection.FOGArena == mapSelection)
		{
			mapSelection = MapSelection.BlockFort;
		}
		
		MapSelectRefresh();
	}
	
	/// <summary>
	/// Hides both previews and the free-roam notice, then shows only those for the current map.
	/// </summary>
	void MapSelectRefresh()
	{
		UILabel mapName = GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").transform.Find("MapName").transform.Find("Label").gameObject.GetComponent<UILabel>();
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").transform.Find("LevelBG").transform.Find("Classic").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").transform.Find("LevelBG").transform.Find("Blocks").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").transform.Find("FreeRoamOnly").gameObject.SetActive(false);
		if (MapSelection.FOGArena == mapSelection)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").transform.Find("LevelBG").transform.Find("Classic").gameObject.SetActive(true);
			mapName.text = "Classic Map";
		}
		
		else if (MapSelection.BlockFort == mapSelection)
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").transform.Find("LevelBG").transform.Find("Blocks").gameObject.SetActive(true);
			mapName.text = "Block Arena";
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").transform.Find("FreeRoamOnly").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Leaves vehicle select: eases the camera back to the menu pose, stops orbiting and destroys
	/// the preview.
	/// </summary>
	void VehicleSelectBack()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").gameObject.SetActive(true);
		moveCamDefault = true;
		moveCamVS = false;
		orbitCamVS = false;
		Destroy(newVehicle);
	}
	
	/// <summary>
	/// Maps carousel position 0 to 10 to a display name and, as a side effect, sets currentVehicle
	/// to the matching prefab id, e.g. 6 gives "Tank" and id 11. Callers read currentVehicle only
	/// after calling it. Any other position returns "Null" and leaves currentVehicle unchanged.
	/// </summary>
	string GetVehicleName()
	{
		string vehicleName = string.Empty;
		if (vehicleSelection == 0)
		{
			currentVehicle = 0;
			vehicleName = "RWD Car";
		}
		
		else if (vehicleSelection == 1)
		{
			currentVehicle = 2;
			vehicleName = "Bike";
		}
		
		else if (vehicleSelection == 2)
		{
			currentVehicle = 3;
			vehicleName = "MonoBike";
		}
		
		else if (vehicleSelection == 3)
		{
			currentVehicle = 5;
			vehicleName = "Limo";
		}
		
		else if (vehicleSelection == 4)
		{
			currentVehicle = 6;
			vehicleName = "Mini";
		}
		
		else if (vehicleSelection == 5)
		{
			currentVehicle = 7;
			vehicleName = "Monster Truck";
		}
		
		else if (vehicleSelection == 6)
		{
			currentVehicle = 11;
			vehicleName = "Tank";
		}
		
		else if (vehicleSelection == 7)
		{
			currentVehicle = 13;
			vehicleName = "3 Wheeler";
		}
		
		else if (vehicleSelection == 8)
		{
			currentVehicle = 14;
			vehicleName = "Racer";
		}
		
		else if (vehicleSelection == 9)
		{
			currentVehicle = 16;
			vehicleName = "Muscle Car";
		}
		
		else if (vehicleSelection == 10)
		{
			currentVehicle = 17;
			vehicleName = "Sports Car";
		}
		
		else 
		{
			vehicleName = "Null";
		}
		
		return vehicleName;
	}
	
	/// <summary>
	/// Steps the vehicle-select carousel left with wrap-around, replaces the preview with the new
	/// prefab and tints it.
	/// </summary>
	void VehicleSelectLeft()
	{
		Destroy(newVehicle);
		
		UILabel vehicleLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("VehicleName").transform.Find("Label").GetComponent<UILabel>();
		
		vehicleSelection--;
		if (vehicleSelection < 0)
		{
			vehicleSelection = maxVehicles;
		}
		
		vehicleLabel.text = GetVehicleName();
		vehicleIndex = currentVehicle;
		currentVehicleStatic = currentVehicle;
		vehicle = vehicles[vehicleIndex];
		newVehicle = Instantiate(vehicle, spawnPointVS, Quaternion.LookRotation(spawnRotationVS, Vector3.up)) as GameObject;
		newVehicleScript = newVehicle.GetComponent<VehicleParent>();
		
		ApplyColour();
	}
	
	/// <summary>
	/// Steps right, wrapping from maxVehicles to 0, and replaces the preview.
	/// </summary>
	void VehicleSelectRight()
	{
		Destroy(newVehicle);
		
		UILabel vehicleLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("VehicleName").transform.Find("Label").GetComponent<UILabel>();
		
		vehicleSelection++;
		if (vehicleSelection > maxVehicles)
		{
			vehicleSelection = 0;
		}
		
		vehicleLabel.text = GetVehicleName();
		vehicleIndex = currentVehicle;
		currentVehicleStatic = currentVehicle;
		vehicle = vehicles[vehicleIndex];
		newVehicle = Instantiate(vehicle, spawnPointVS, Quaternion.LookRotation(spawnRotationVS, Vector3.up)) as GameObject;
		newVehicleScript = newVehicle.GetComponent<VehicleParent>();
		
		ApplyColour();
	}
	
	/// <summary>
	/// Advances the colour through White, Black, Blue, Cyan, Gray, Green, Magenta, Red, Yellow and
	/// back to White. Outside vehicle select the stored colour name for this vehicle is cycled;
	/// inside it the static vehicleColour is cycled. A value not in the cycle is left as it is.
	/// </summary>
	public void VehicleSelectColour()
	{
		if (!GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").gameObject.activeSelf)
		{
			if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "White")
			{
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Black");
			}
			
			else if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Black")
			{
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Blue");
			}
			
			else if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Blue")
			{
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Cyan");
			}
			
			else if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Cyan")
			{
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Gray");
			}
			
			else if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Gray")
			{
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Green");
			}
			
			else if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Green")
			{
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Magenta");
			}
			
			else if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Magenta")
			{
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Red");
			}
			
			else if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Red")
			{
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Yellow");
			}
			
			else if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Yellow")
			{
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "White");
			}
		}
		
		else
		{
			if (vehicleColour == Color.white)
			{
				vehicleColour = Color.black;
			}
			
			else if (vehicleColour == Color.black)
			{
				vehicleColour = Color.blue;
			}
			
			else if (vehicleColour == Color.blue)
			{
				vehicleColour = Color.cyan;
			}
			
			else if (vehicleColour == Color.cyan)
			{
				vehicleColour = Color.gray;
			}
			
			else if (vehicleColour == Color.gray)
			{
				vehicleColour = Color.green;
			}
			
			else if (vehicleColour == Color.green)
			{
				vehicleColour = Color.magenta;
			}
			
			else if (vehicleColour == Color.magenta)
			{
				vehicleColour = Color.red;
			}
			
			else if (vehicleColour == Color.red)
			{
				vehicleColour = Color.yellow;
			}
			
			else if (vehicleColour == Color.yellow)
			{
				vehicleColour = Color.white;
			}
		}
		
		ApplyColour();
	}
	
	/// <summary>
	/// Picks the object to tint, then tints its renderers by currentVehicle. The default target is
	/// newVehicle with the static vehicleColour. Outside vehicle select (and except single-player
	/// in game) the colour comes from the stored name; in multiplayer the target becomes the
	/// "PlayerCar"; with the garage closed and not in multiplayer it becomes the lobby platform
	/// model.
	/// </summary>
	public void ApplyColour()
	{
		GameObject tempVehicle = newVehicle;
		if (!GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").gameObject.activeSelf)
		{
			// In a single-player game (InGame active, no multiplayer) the stored colours are
			// skipped, so the colour picked in vehicle select stays on the driven vehicle.
			bool normalUpdate = true;
			if (!multiPlayer)
			{
				if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.activeSelf)
				{
					normalUpdate = false;
				}
			}
			if (normalUpdate)
			{
				if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "White")
				{
					vehicleColour = Color.white;
				}
				
				if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Black")
				{
					vehicleColour = Color.black;
				}
				
				if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Blue")
				{
					vehicleColour = Color.blue;
				}
				
				if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Cyan")
				{
					vehicleColour = Color.cyan;
				}
				
				if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Gray")
				{
					vehicleColour = Color.gray;
				}
				
				if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Green")
				{
					vehicleColour = Color.green;
				}
				
				if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Magenta")
				{
					vehicleColour = Color.magenta;
				}
				
				if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Red")
				{
					vehicleColour = Color.red;
				}
				
				if (OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Yellow")
				{
					vehicleColour = Color.yellow;
				}
				
				if (multiPlayer)
				{
					tempVehicle = GameObject.FindGameObjectWithTag("PlayerCar");
				}
				
				Transform garagePlatforms = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").transform.Find("GarageButton").transform.Find("Vehicles");
				
				if (!GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").gameObject.activeSelf)
				{
					if (!multiPlayer)
					{
						if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 0)
						{
							tempVehicle = garagePlatforms.transform.Find("RWDCar").gameObject;
						}
						
						if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 2)
						{
							tempVehicle = garagePlatforms.transform.Find("Bike").gameObject;
						}
						
						if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 3)
						{
							tempVehicle = garagePlatforms.transform.Find("Monowheel").gameObject;
						}
						
						if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 5)
						{
							tempVehicle = garagePlatforms.transform.Find("Limo").gameObject;
						}
						
						if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 6)
						{
							tempVehicle = garagePlatforms.transform.Find("Mini").gameObject;
						}
						
						if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 7)
						{
							tempVehicle = garagePlatforms.transform.Find("Monster Truck").gameObject;
						}
						
						if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 11)
						{
							tempVehicle = garagePlatforms.transform.Find("Tank").gameObject;
						}
						
						if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 13)
						{
							tempVehicle = garagePlatforms.transform.Find("Endear").gameObject;
						}
						
						if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 14)
						{
							tempVehicle = garagePlatforms.transform.Find("Racer").gameObject;
						}
						
						if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 16)
						{
							tempVehicle = garagePlatforms.transform.Find("MuscleCar").gameObject;
						}
						
						if (PlayerPrefs.GetInt("MultiPlayerVehicle") == 17)
						{
							tempVehicle = garagePlatforms.transform.Find("Lotus").gameObject;
						}
					}
				}
			}
		}
		
		// Ids below 12 share a single "Renderer" child (the tank, 11, also has a turret cube). 13,
		// 14, 16 and 17 have their own part layouts, while 12, 15 and anything above 17 are not
		// tinted.
		if (currentVehicle < 12)
		{
			tempVehicle.transform.Find("Renderer").renderer.material.color = vehicleColour;
			
			if (currentVehicle == 11)
			{
				tempVehicle.transform.Find("Turret").transform.Find("Cube").renderer.material.color = vehicleColour;
			}
		}
		
		else if (currentVehicle == 13)
		{
			// The three-wheeler's fixed-colour parts are set explicitly alongside the tinted body
			// panels.
			tempVehicle.transform.Find("brakelights").renderer.material.color = Color.red;
			tempVehicle.transform.Find("Model").transform.Find("black").renderer.material.color = Color.black;
			tempVehicle.transform.Find("Model").transform.Find("blinkerleft").renderer.material.color = Color.yellow;
			tempVehicle.transform.Find("Model").transform.Find("blinkerright").renderer.material.color = Color.yellow;
			tempVehicle.transform.Find("Model").transform.Find("body").renderer.material.color = vehicleColour;
			tempVehicle.transform.Find("Model").transform.Find("doorleft").renderer.material.color = vehicleColour;
			tempVehicle.transform.Find("Model").transform.Find("doorright").renderer.material.color = vehicleColour;
			tempVehicle.transform.Find("Model").transform.Find("exhaust").renderer.material.color = Color.gray;
			tempVehicle.transform.Find("Model").transform.Find("front").renderer.material.color = vehicleColour;
			tempVehicle.transform.Find("Model").transform.Find("front2").renderer.material.color = vehicleColour;
			tempVehicle.transform.Find("Model").transform.Find("frontbumper").renderer.material.color = Color.white;
			tempVehicle.transform.Find("Model").transform.Find("gray").renderer.material.color = Color.gray;
			tempVehicle.transform.Find("Model").transform.Find("handles").renderer.material.color = Color.gray;
			tempVehicle.transform.Find("Model").transform.Find("hatch").renderer.material.color = vehicleColour;
			tempVehicle.transform.Find("Model").transform.Find("headlights").renderer.material.color = Color.white;
			tempVehicle.transform.Find("Model").transform.Find("hood").renderer.material.color = vehicleColour;
			tempVehicle.transform.Find("Model").transform.Find("licenseplate").renderer.material.color = Color.yellow;
			tempVehicle.transform.Find("Model").transform.Find("mirrors").renderer.material.color = Color.cyan;
			tempVehicle.transform.Find("Model").transform.Find("rearbumper").renderer.material.color = Color.white;
			tempVehicle.transform.Find("Model").transform.Find("reverselights").renderer.material.color = Color.white;
			tempVehicle.transform.Find("Model").transform.Find("trim").renderer.material.color = Color.gray;
			
			// The windows are cyan unless the body itself is cyan, in which case they turn white
			// so they stay distinct.
			if (vehicleColour != Color.cyan)
			{
				tempVehicle.transform.Find("Model").transform.Find("windows").renderer.material.color = Color.cyan;
			}
			
			else
			{
				tempVehicle.transform.Find("Model").transform.Find("windows").renderer.material.color = Color.white;
			}
		}
		
		else if (currentVehicle == 14)
		{
			tempVehicle.transform.Find("frontwingdetail").renderer.material.color = vehicleColour;
			tempVehicle.transform.Find("body").renderer.material.color = vehicleColour;
			tempVehicle.transform.Find("mirrors").renderer.material.color = Color.cyan;
			tempVehicle.transform.Find("rearwingsupport").renderer.material.color = vehicleColour;
			tempVehicle.transform.Find("grille").renderer.material.color = Color.black;
			tempVehicle.transform.Find("steeringwheel").renderer.material.color = Color.black;
			tempVehicle.transform.Find("detail").renderer.material.color = Color.black;
		}
		
		else if (currentVehicle == 16)
		{
			// Only the second material of this model takes the tint.
			tempVehicle.transform.Find("CorvetteCR7").renderer.materials[1].color = vehicleColour;
		}
		
		else if (currentVehicle == 17)
		{
			tempVehicle.transform.Find("CarBody").renderer.material.color = vehicleColour;
		}
	}
	
	/// <summary>
	/// Opens the more-games page and records an analytics event tagged with the screen it came
	/// from.
	/// </summary>
	void MoreGamesMainMenu()
	{
		Application.OpenURL(moreGamesLink);
		Analytics.gua.sendEventHit("More Games", "ButtonClicked", "Main Menu", -1);
	}
	
	void MoreGamesGameOver()
	{
		Application.OpenURL(moreGamesLink);
		Analytics.gua.sendEventHit("More Games", "ButtonClicked", "Game Over", -1);
	}
	
	/// <summary>
	/// Opens the banner's click URL and logs it if one was received; otherwise opens the more-games
	/// page without logging.
	/// </summary>
	void IASMainMenu()
	{
		if (adURL != "default")
		{
			Application.OpenURL(adURL);
			Analytics.gua.sendEventHit("Internal Advertisements", "AdClicked", adURL + " - Main Menu", -1);
		}
		else
		{
            Application.OpenURL(moreGamesLink);
		}
	}
	
	void IASGameOver()
	{
		if (adURL != "default")
		{
			Application.OpenURL(adURL);
			Analytics.gua.sendEventHit("Internal Advertisements", "AdClicked", adURL + " - Game Over", -1);
		}
		else
		{
			Application.OpenURL(moreGamesLink);
		}
	}
	
	/// <summary>
	/// Opens settings and writes the current graphics, sound and notification states into the
	/// button labels.
	/// </summary>
	void Settings()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").gameObject.SetActive(true);
		
		UILabel graphicsLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("GraphicsButton").transform.Find("Label").GetComponent<UILabel>();
		UILabel soundLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("SoundButton").transform.Find("Label").GetComponent<UILabel>();
		UILabel notificationsLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("NotificationsButton").transform.Find("Label").GetComponent<UILabel>();
		
		if (graphicsLevel == 0)
		{
			graphicsLabel.text = "Graphics Quality: Low";
		}
		
		else if (graphicsLevel == 1)
		{
			graphicsLabel.text = "Graphics Quality: Good";
		}
		
		else
		{
			graphicsLabel.text = "Graphics Quality: High";
		}
		
		if (AudioListener.volume == 0f)
		{
			soundLabel.text = "Sound Effects:\nOff";
		}
		
		else
		{
			soundLabel.text = "Sound Effects:\nOn";
		}
		
		if (PlayerPrefs.GetString("Notifications") == "Enabled")
		{
			notificationsLabel.text = "Notifications:\nOn";
		}
		
		else
		{
			notificationsLabel.text = "Notifications:\nOff";
		}
	}
	
	/// <summary>
	/// Saves the graphics level and reloads the scene if it changed, so Start applies it; otherwise
	/// it just returns to the main menu.
	/// </summary>
	public void SettingsBack()
	{
		if (settingsChanged)
		{
			settingsChanged = false;
			PlayerPrefs.SetInt("GraphicsLevel", graphicsLevel);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ApplyChanges").gameObject.SetActive(true);
			Application.LoadLevel(Application.loadedLevel);
		}
		
		else
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(true);
		}
	}
	
	public void CloseRestorePopup()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("RestorePopup").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Picks the favourite vehicle from the spawn counts OnGUI saves. The comparison is strictly
	/// greater, so on a tie the earlier vehicle wins: RWDCar 3, Bike 5, Tank 5 gives Bike. Missing
	/// keys count as 0.
	/// </summary>
	public void Statistics()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Stats").gameObject.SetActive(true);
		
		UILabel statsLabel1 = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Stats").transform.Find("StatsLabel1").GetComponent<UILabel>();
		
		int highestUsed = PlayerPrefs.GetInt("RWDCar");
		statsLabel1.text = "Favourite Vehicle:\nRWD Car";
		
		if (PlayerPrefs.GetInt("Bike") > highestUsed)
		{
			highestUsed = PlayerPrefs.GetInt("Bike");
			statsLabel1.text = "Favourite Vehicle:\nBike";
		}
		
		if (PlayerPrefs.GetInt("MonoBike") > highestUsed)
		{
			highestUsed = PlayerPrefs.GetInt("MonoBike");
			statsLabel1.text = "Favourite Vehicle:\nMonoBike";
		}
		
		if (PlayerPrefs.GetInt("Limo") > highestUsed)
		{
			highestUsed = PlayerPrefs.GetInt("Limo");
			statsLabel1.text = "Favourite Vehicle:\nLimo";
		}
		
		if (PlayerPrefs.GetInt("Mini") > highestUsed)
		{
			highestUsed = PlayerPrefs.GetInt("Mini");
			statsLabel1.text = "Favourite Vehicle:\nMini";
		}
		
		if (PlayerPrefs.GetInt("MonsterTruck") > highestUsed)
		{
			highestUsed = PlayerPrefs.GetInt("MonsterTruck");
			statsLabel1.text = "Favourite Vehicle:\nMonster Truck";
		}
		
		if (PlayerPrefs.GetInt("Tank") > highestUsed)
		{
			highestUsed = PlayerPrefs.GetInt("Tank");
			statsLabel1.text = "Favourite Vehicle:\nTank";
		}
		
		if (PlayerPrefs.GetInt("3Wheeler") > highestUsed)
		{
			highestUsed = PlayerPrefs.GetInt("3Wheeler");
			statsLabel1.text = "Favourite Vehicle:\n3 Wheeler";
		}
		
		if (PlayerPrefs.GetInt("Racer") > highestUsed)
		{
			highestUsed = PlayerPrefs.GetInt("Racer");
			statsLabel1.text = "Favourite Vehicle:\nRacer";
		}
		
		if (PlayerPrefs.GetInt("MuscleCar") > highestUsed)
		{
			highestUsed = PlayerPrefs.GetInt("MuscleCar");
			statsLabel1.text = "Favourite Vehicle:\nMuscle Car";
		}
		
		if (PlayerPrefs.GetInt("SportsCar") > highestUsed)
		{
			highestUsed = PlayerPrefs.GetInt("SportsCar");
			statsLabel1.text = "Favourite Vehicle:\nSports Car";
		}
		
		UILabel bonusDropsLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Stats").transform.Find("BonusDropsLabel").GetComponent<UILabel>();
		bonusDropsLabel.text = "Air Drops Collected:\n" + PlayerPrefs.GetInt("BonusDropsCollected");
		
		Transform statsList = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Stats").transform.Find("StatsList").transform.Find("Scroll View").transform;
		
		UILabel statsLabel = statsList.Find("CoinWins").GetComponent<UILabel>();
		statsLabel.text = "1st Place Wins:\n" + PlayerPrefs.GetInt("CoinWins");
		
		statsLabel = statsList.Find("CoinBest").GetComponent<UILabel>();
		statsLabel.text = "Best Coin Score:\n" + PlayerPrefs.GetInt("CoinBest");
		
		statsLabel = statsList.Find("ZombieWins").GetComponent<UILabel>();
		statsLabel.text = "Wins as Zombie:\n" + PlayerPrefs.GetInt("InfectionZombieWins");
		
		statsLabel = statsList.Find("SurvivorWins").GetComponent<UILabel>();
		statsLabel.text = "Wins as Survivor:\n" + PlayerPrefs.GetInt("InfectionSurvivorWins");
		
		statsLabel = statsList.Find("ZombieTags").GetComponent<UILabel>();
		statsLabel.text = "Players Tagged:\n" + PlayerPrefs.GetInt("InfectionZombieTags");
	}
	
	public void StatisticsBack()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Stats").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Steps the level through 0 to 2 and back to 0, because 1 is bumped to 2; the Good label
	/// appears only when 1 was loaded from the pref. The quality is applied at once and
	/// settingsChanged makes SettingsBack save it.
	/// </summary>
	void GraphicsToggle()
	{
		
		graphicsLevel++;
		
		if (graphicsLevel == 1)
		{
			graphicsLevel = 2;
		}
		
		if (graphicsLevel == 3)
		{
			graphicsLevel = 0;
		}
		
		UILabel graphicsLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("GraphicsButton").transform.Find("Label").GetComponent<UILabel>();
		
		if (graphicsLevel == 0)
		{
			graphicsLabel.text = "Graphics Quality: Low";
		}
		
		else if (graphicsLevel == 1)
		{
			graphicsLabel.text = "Graphics Quality: Good";
		}
		
		else
		{
			graphicsLabel.text = "Graphics Quality: High";
		}
		
		QualitySettings.SetQualityLevel(graphicsLevel, false);
		
		settingsChanged = true;
	}
	
	/// <summary>
	/// Flips the volume between 0 and 1 (1 - v) and stores it as an int for Start to read back.
	/// </summary>
	void SoundToggle()
	{
		AudioListener.volume = 1f - AudioListener.volume;
		
		PlayerPrefs.SetInt("AudioLevel", (int)AudioListener.volume);
		
		UILabel soundLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("SoundButton").transform.Find("Label").GetComponent<UILabel>();
		
		if (AudioListener.volume == 0f)
		{
			soundLabel.text = "Sound Effects:\nOff";
		}
		
		else
		{
			soundLabel.text = "Sound Effects:\nOn";
		}
	}
	
	/// <summary>
	/// Any stored value other than "Enabled" counts as off, so the first toggle switches
	/// notifications on. The new state is saved locally and sent as a tag to the notification
	/// service.
	/// </summary>
	public void NotificationsToggle()
	{
		UILabel notificationsLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("NotificationsButton").transform.Find("Label").GetComponent<UILabel>();
		
		if (PlayerPrefs.GetString("Notifications") == "Enabled")
		{
			PlayerPrefs.SetString("Notifications", "Disabled");
			GameThrive.SendTag("Notifications", "Disabled");
			notificationsLabel.text = "Notifications:\nOff";
		}
		
		else
		{
			PlayerPrefs.SetString("Notifications", "Enabled");
			GameThrive.SendTag("Notifications", "Enabled");
			notificationsLabel.text = "Notifications:\nOn";
		}
	}
	
	void ScreenshotSaved()
	{
		
	}
	
	/// <summary>
	/// Only the tank (id 11) fires, through the first object named "Turret" in the scene.
	/// </summary>
	void Fire()
	{
		if (currentVehicle == 11)
		{
			GameObject fireTurret = GameObject.Find("Turret");
			EvtenoTurret evtenoTurret = fireTurret.GetComponent<EvtenoTurret>();
			evtenoTurret.Fire();
		}
	}
	
	/// <summary>
	/// Enters a match with the saved multiplayer vehicle: switches to the in-game and multiplayer
	/// UI, forces challenge mode off and clears vehicle so OnGUI adopts the networked "PlayerCar".
	/// </summary>
	public void startMultiPlayer()
	{
		multiPlayer = true;
		camScript.enabled = true;
		multiPlayerVehicle = PlayerPrefs.GetInt("MultiPlayerVehicle");
		vehicleIndex = multiPlayerVehicle;
		currentVehicle = multiPlayerVehicle;
		currentVehicleStatic = multiPlayerVehicle;
		
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(true);
		
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("PingLabel").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("FPSLabel").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerList").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeLabel").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").transform.Find("ResetButton").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").transform.Find("MenuButton").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").transform.Find("CameraButton").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MenuButtonMultiplayer").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("CameraButtonMultiplayer").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GarageButtonMultiplayer").gameObject.SetActive(true);
		
		challengeMode = false;
		
		if (currentVehicleStatic == 11)
		{
			tankFireButton.SetActive(true);
			tankTutorial.SetActive(true);
		}
		moveCamVS = false;
		orbitCamVS = false;
		vehicle = null;
	}
	
	/// <summary>
	/// Releases every on-screen control on the current vehicle, if there is one.
	/// </summary>
	public void DisableMobileControls()
	{
		Debug.Log("Disabling controls");
		if (newVehicleScript != null)
		{
			newVehicleScript.GasPedalOff();
			newVehicleScript.BrakePedalOff();
			newVehicleScript.LeftOff();
			newVehicleScript.RightOff();
			newVehicleScript.BoostOff();
		}
	}
	
	/// <summary>
	/// Static so it can be passed to the notification library in Start; shows the message in the
	/// main menu's update notice.
	/// </summary>
	static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
		Debug.Log("HandleNotification: " + message);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").transform.Find("UpdateNotification").gameObject.SetActive(true);
		UILabel updateLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").transform.Find("UpdateNotification").transform.Find("Label").GetComponent<UILabel>();
		updateLabel.text = message;
	}
	
	/// <summary>
	/// Each step moves the camera 10% of the remaining distance toward its target, e.g. 20 units
	/// away becomes 18. Each move stops once the height is within 0.01 of the target, measured from
	/// the side it approaches from: upward for vehicle select, downward for the garage, either
	/// direction for the default pose, which then re-enables the gameplay camera.
	/// </summary>
	void FixedUpdate ()
	{
		fixedDelta = Time.fixedDeltaTime * 100f;
		
		if (moveCamVS)
		{
			if (mainCam.position.y < camTargetVS.position.y - 0.01f)
			{
				mainCam.position = Vector3.Lerp(mainCam.position, camTargetVS.position, 0.1f);
				mainCam.rotation = Quaternion.Slerp(mainCam.rotation, camTargetVS.rotation, 0.1f);
			}
			
			else
			{
				moveCamVS = false;
			}
			
			// Orbiting starts on the first step of the vehicle-select move and continues after it
			// ends, until another handler clears orbitCamVS.
			orbitCamVS = true;
		}
		
		if (orbitCamVS == true)
		{
			mainCam.LookAt(camLookAtVS);
			// Circles the preview by strafing right at 1.5 units per second while facing
			// camLookAtVS.
			mainCam.Translate(Vector3.right * Time.deltaTime * 1.5f);
		}
		
		if (moveCamGarage)
		{
			if (mainCam.position.y > camPosGarage.y + 0.01f)
			{
				mainCam.position = Vector3.Lerp(mainCam.position, camPosGarage, 0.1f);
				mainCam.rotation = Quaternion.Slerp(mainCam.rotation, camRotGarage, 0.1f);
			}
			
			else
			{
				moveCamGarage = false;
			}
		}
		
		if (moveCamDefault)
		{
			if (mainCam.position.y > camPosDefault.y + 0.01f)
			{
				mainCam.position = Vector3.Lerp(mainCam.position, camPosDefault, 0.1f);
				mainCam.rotation = Quaternion.Slerp(mainCam.rotation, camRotDefault, 0.1f);
			}
			
			else if (mainCam.position.y < camPosDefault.y - 0.01f)
			{
				mainCam.position = Vector3.Lerp(mainCam.position, camPosDefault, 0.1f);
				mainCam.rotation = Quaternion.Slerp(mainCam.rotation, camRotDefault, 0.1f);
			}
			
			else
			{
				moveCamDefault = false;
				camScript.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Spawns the play vehicle once nothing exists yet (no prefab chosen and no instance) and menus
	/// are on. Either a respawn or a chosen vehicleIndex triggers it, then the new vehicle is
	/// connected to the colour, pickup, graphics, boost, camera and HUD systems. The method can run
	/// several times per frame, but setting vehicle stops it from spawning again.
	/// </summary>
	void OnGUI ()
	{
		if (!vehicle && !noMenu && newVehicle == null)
		{
			// After a Respawn reload this skips the main menu and shows the in-game UI for the
			// same vehicle.
			if (respawning)
			{
				respawning = false;
				vehicleIndex = currentVehicle;
				currentVehicleStatic = currentVehicle;
			
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(false);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(true);
				if (currentVehicle == 11)
				{
					tankFireButton.SetActive(true);
					tankTutorial.SetActive(true);
				}
			}
		
			if (vehicleIndex != -1)
			{
				vehicle = vehicles[vehicleIndex];
			
				// Single player spawns at the selected map's spawn point; Block Fort also swaps
				// the active map object.
				if (!multiPlayer)
				{
					if (MapSelection.FOGArena == mapSelection)
					{
						spawnPointSet = this.FOGArenaSpawn;
					}
					
					else if (MapSelection.BlockFort == mapSelection)
					{
						ClassicMap.SetActive(false);
						BlockMap.SetActive(true);
						spawnPointSet = this.BlockMapSpawn;
					}
					
					spawnPoint = spawnPointSet;
					newVehicle = Instantiate(vehicle, spawnPointSet, Quaternion.LookRotation(spawnRotation, Vector3.up)) as GameObject;
				
					// Counts spawns per vehicle in PlayerPrefs; Statistics uses these counts to
					// pick the favourite.
					if (currentVehicle == 0)
					{
						PlayerPrefs.SetInt("RWDCar", PlayerPrefs.GetInt("RWDCar") + 1);
					}
				
					if (currentVehicle == 2)
					{
						PlayerPrefs.SetInt("Bike", PlayerPrefs.GetInt("Bike") + 1);
					}
				
					if (currentVehicle == 3)
					{
						PlayerPrefs.SetInt("MonoBike", PlayerPrefs.GetInt("MonoBike") + 1);
					}
				
					if (currentVehicle == 5)
					{
						PlayerPrefs.SetInt("Limo", PlayerPrefs.GetInt("Limo") + 1);
					}
				
					if (currentVehicle == 6)
					{
						PlayerPrefs.SetInt("Mini", PlayerPrefs.GetInt("Mini") + 1);
					}
				
					if (currentVehicle == 7)
					{
						PlayerPrefs.SetInt("MonsterTruck", PlayerPrefs.GetInt("MonsterTruck") + 1);
					}
				
					if (currentVehicle == 11)
					{
						PlayerPrefs.SetInt("Tank", PlayerPrefs.GetInt("Tank") + 1);
					}
				
					if (currentVehicle == 13)
					{
						PlayerPrefs.SetInt("3Wheeler", PlayerPrefs.GetInt("3Wheeler") + 1);
					}
				
					if (currentVehicle == 14)
					{
						PlayerPrefs.SetInt("Racer", PlayerPrefs.GetInt("Racer") + 1);
					}
				
					if (currentVehicle == 16)
					{
						PlayerPrefs.SetInt("MuscleCar", PlayerPrefs.GetInt("MuscleCar") + 1);
					}
				
					if (currentVehicle == 17)
					{
						PlayerPrefs.SetInt("SportsCar", PlayerPrefs.GetInt("SportsCar") + 1);
					}
				}
				
				else
				{
					// Multiplayer uses the player object created by the network code and resets
					// the tint to white.
					newVehicle = GameObject.FindGameObjectWithTag("PlayerCar");
					vehicleColour = Color.white;
				}
				
				// Nothing below runs if no "PlayerCar" was found.
				if (newVehicle != null)
				{
					newVehicleScript = newVehicle.GetComponent<VehicleParent>();
					Debug.Log("newVehicleScript: " + newVehicleScript);
					newVehicleScript.autoShift = automaticShift;
					newVehicleScript.boostType = boostType;
					ApplyColour();
					
					// Hide the coin pickups if it's not challenge mode or multiplayer.
					if (!challengeMode && !multiPlayer && MapSelection.FOGArena == mapSelection)
					{
						GameObject.Find("StandardPickups").gameObject.SetActive(false);
					}
				
					// Low graphics hides vehicle shadows, plus some classic-map props in single
					// player.
					if (graphicsLevel == 0)
					{
						if (multiPlayer)
						{
							newVehicle.transform.Find("PhotonToggle").transform.Find("Shadow").gameObject.SetActive(false);
						}
					
						else if (MapSelection.FOGArena == mapSelection)
						{
							newVehicle.transform.Find("Shadow").gameObject.SetActive(false);
							GameObject.Find("Ballpit").gameObject.transform.Find("Balls").gameObject.SetActive(false);
							GameObject.Find("Cones").gameObject.SetActive(false);
						}
					}
					
					// Raises boost values to minimums per boost type without lowering higher ones,
					// e.g. type 2 keeps a burn rate of 7 but raises 2 to 5.
					if (setBoostPower)
					{
						if (boostType == 2)
						{
							newVehicleScript.boostBurnRate = Mathf.Max(5.0f, newVehicleScript.boostBurnRate);
							newVehicleScript.boostPower = Mathf.Max(0.8f, newVehicleScript.boostPower);
						}
						
						if (boostType == 3)
						{
							newVehicleScript.boostBurnRate = Mathf.Max(3f, newVehicleScript.boostBurnRate);
						}
						
						if (boostType == 4)
						{
							newVehicleScript.boostBurnRate = Mathf.Max(3f, newVehicleScript.boostBurnRate);
							newVehicleScript.boostPower = Mathf.Max(2f, newVehicleScript.boostPower);
						}
					}
					
					// The camera and HUD scripts have Start called again so they pick up the new
					// target.
					camScript.target = newVehicle.transform;
					jumpScript.target = newVehicle.transform;
					camScript.Start();
					
					if (hud && !noHud)
					{
						hud.gameObject.SetActive(true);
						hudScript.target = newVehicle.transform;
						hudScript.Start();
					}
					
					if (title)
					{
						title.SetActive(false);
					}
				}
			}
		}
		
		else if (GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.activeSelf && (Input.GetKey("escape")))
		{
			// Holding Escape during play arms the back button; Update waits 0.2 s before returning
			// to the menu.
			backButton = true;
			Debug.Log("Back");
		}
	}
}
