/*
 * Runs one play session of a submarine game and acts as the scene's central manager. It waits
 * until aa.instance.bootsequence reaches 1, prepares the HUD and settings, then connects through
 * Photon: online for multiplayer, or in an offline "solo" room otherwise. Once a room is joined it
 * spawns the player's sub as a networked object, tunes the sub's physics and camera, and fades the
 * HUD in. A string gameState steers everything: Update reads keyboard, mouse or touch input and
 * HUD taps for the current state, FixedUpdate turns the stored move values into Rigidbody forces,
 * and setgameState swaps HUD screens and time scale. Photon disconnect callbacks send the flow to
 * the menu, a replay, an exit or a reconnect, and purchase and ad callbacks change stored torpedo
 * counts and flags.
 */
using UnityEngine;
using System.Collections;


public class GameManager : Photon.MonoBehaviour
{
	/// <summary>
	/// Cached singleton for the instance property; it is filled lazily on first access rather than
	/// in Awake.
	/// </summary>
	private static GameManager s_Instance;
	/// <summary>
	/// Set by initPhoton from aa.instance.gameMode; OnJoinedLobby acts on the lobby only when this
	/// is true.
	/// </summary>
	public bool multi = false;
	private bool restartingMission = false;
	public bool showDbug = false;
	public bool showWaterParticles = false;
	public bool showWaterRays = false;
	public bool showOutsideFog = false;
	/// <summary>
	/// Blocks loadMainMenu from running twice and tells OnDisconnectedFromPhoton to load the menu
	/// scene; initGame clears it.
	/// </summary>
	private bool loadingMainMenu = false;
	private bool reconnected = false;
	/// <summary>
	/// Set by replayMission so the disconnect that follows goes back through startpoint; initGame
	/// clears it once the new session is built.
	/// </summary>
	private bool replaying = false;
	/// <summary>
	/// Set when the "exiting" state is entered, so a later disconnect also ends in exitGame instead
	/// of a reconnect.
	/// </summary>
	private bool exiting = false;
	/// <summary>
	/// Keeps OnApplicationPause from handling a second pause until a resume has cleared it.
	/// </summary>
	private bool isPaused = false;
	/// <summary>
	/// Starts false, so OnApplicationFocus ignores a loss of focus that comes before any gain of
	/// focus.
	/// </summary>
	private bool isFocus = false;
	
	private int photonConnectAttempts = 0;
	/// <summary>
	/// Set when focus is lost or the master client is dropped; in the editor a disconnect while
	/// this is set exits the game instead of reconnecting.
	/// </summary>
	private bool lostFocus = false;
	/// <summary>
	/// While true, the pause and focus handlers neither drop the master client nor show the pause
	/// screen.
	/// </summary>
	private bool showingAd = false;
	
	/// <summary>
	/// Time.time at setup; exitGame adds the difference to the stored total play time.
	/// </summary>
	private float timeStarted;
	public GameObject SoundManagerListener;
	
	public GameObject xmarker;
	public GameObject fish;
	
	
	/// <summary>
	/// Seconds a boost lasts after each speedBoost call. speedBoostTimeCount holds the Time.time
	/// deadline and speedBoostAmount the extra forward speed, capped at 400.
	/// </summary>
	public float speedBoostTime;
	private float speedBoostTimeCount;
	private float speedBoostAmount;
	public bool inAquaTron;
	public bool hfog = false;
	public GameObject mistFar;
	
	/// <summary>
	/// Checked before a purchase starts; each success and fail callback below sets it back to
	/// false.
	/// </summary>
	public bool IABpurchasing = false;
	
	/// <summary>
	/// When true, modal screens set Time.timeScale to 0 through freezeTime, and hidehudscreens
	/// restores it to 1.
	/// </summary>
	public bool freezeTimeOnMenus = false;
	public LayerMask periscopeAimAtLayers;
	
	public GameObject waterTesting;
	public GameObject waterLQday;
	public GameObject waterUnderDayTime;
	public GameObject waterLQnight;
	public GameObject waterUnderNightTime;
	
	public Material iceWakeDay;
	public Material iceWakeNight;
	
	public GameObject camFog;
	
	/// <summary>
	/// Distance to whatever lies under the sub on layer 8, refreshed by checkDepth at most once
	/// every depthCheckTime seconds.
	/// </summary>
	public float depthToBottom;
	public float depthCheckTime;
	private float depthCheckTimeCount;
	
	private float photonReconnectCount;
	private bool wasConnected;
	private bool gamePaused;
	
	private bool showunder;
	private bool showabove;
	
	private string xml;
	private string guiState = "init";
	
	public int myId = 0;
	public GameObject sub1_Shang;
	public GameObject sub2_Astute;
	public GameObject sub3_U212;
	public GameObject sub4_Typhoon;
	public GameObject sub5_Seawolf;
	public GameObject sub6_Borei;
	public GameObject sub7_Akula;
	
	public int testPlayer = -1;
	public bool showHudGui = true;
	/// <summary>
	/// Defaults to true; in that case setSubSpecs ends by calling setFast, which replaces the
	/// per-sub speeds with fixed test values.
	/// </summary>
	public bool fastTest = true;
	/// <summary>
	/// Read by setQuality at setup; applySettings later switches the same water objects from the
	/// saved graphics setting.
	/// </summary>
	public bool HQ = true;
	public float torpedoForce = 5000;
	public float photonReconnectTime = 15;
	private string theRoomName = "SubZone";
	
	//double tap stuff:
	private bool doubleTapPendingLeft = false;
	/// <summary>
	/// True after a first tap on that fire button; a second tap before the deadline in
	/// doubleTapCountLeft or doubleTapCountRight fires the tube in getButtonClickMulti.
	/// </summary>
	private bool doubleTapPendingRight = false;
	public float networkLerpTime = 10;
	public float doubleTapTime = 1;
	/// <summary>
	/// Time.time deadlines for the pending double taps; once Time.time passes one, the matching
	/// pending flag is dropped.
	/// </summary>
	private float doubleTapCountLeft = 1;
	private float doubleTapCountRight = 1;
	
	public float fadeControlTime = 1;
	public bool animControls = false;
	/// <summary>
	/// Touch finger ids that began the left and right steering gestures; only moves from the same
	/// finger update the matching pad.
	/// </summary>
	private int leftFingerId;
	private int rightFingerId;	
	private bool didTapButton = false;
	
	// modal screens
	public bool modalScreens = false;
	
	public GameObject steerLeftOutline;
	public GameObject steerLeftPad;
	public GameObject steerRightOutline;
	public GameObject steerRightPad;
	/// <summary>
	/// World points where the current left and right steering gestures began; the pads are kept
	/// within 1.5 units of these.
	/// </summary>
	private Vector3 outlinePosLeft;
	private Vector3 outlinePosRight;
	
	private SmoothFollowCS smoothfollow;
	
	public GameObject spawnSphere1;
	public GameObject spawnSphere2;
	public GameObject spawnSphere3;
	public GameObject spawnSphere4;
	public GameObject waterLQ;
	public GameObject waterHQ;
	public Camera  cameraHud;
	public Camera  cameraPeriscope;
	public Camera  cameraMain;
	public Camera cameraFog;
	public GameObject cameraRadar;
	
	/// <summary>
	/// Toggled by the radar button; showRadar reads it each playing frame to show or hide the radar
	/// camera.
	/// </summary>
	private bool radar = false;
	private GameObject[] radarObs;
	public GameObject radarObject;
	public GameObject subShang;
	/// <summary>
	/// World y at which showRadar places the radar camera above the main camera's x and z.
	/// </summary>
	public float radarHeight = 1500;
	
	/// <summary>
	/// Minimum seconds between radar camera repositions.
	/// </summary>
	public float timeRadar;
	private float timeRadarCount;
	
	public Light lightUnderwater;
	public Color lightUnderwaterColorAbove;
	public Color lightUnderwaterColorUnder;
	public Color fogColorAboveWater;
	public Color loliteButtonColor;
	/// <summary>
	/// Only "active" lets Update read steering input and the space key; setPlayerState("dead") also
	/// moves gameState to "dead".
	/// </summary>
	private string playerState = "active";
	/// <summary>
	/// Either "normal" or "periscope"; in periscope mode Update divides turning input by 6 and
	/// forward and dive input by 4.
	/// </summary>
	public string subMode = "normal";
	public float cameraFarClip = 500f;
	/// <summary>
	/// Camera y below which setUnderwaterStuff treats the view as underwater.
	/// </summary>
	public float cameraWaterLevel = 0.2f;
	public GameObject goFollow;
	public GameObject periscope;
	private bool periscopeActive = false;
	public GameObject hudscreenPause;
	public GameObject hudscreenDisconnected;
	public GameObject hudscreenOptions;
	public GameObject hudscreenSettings;
	public GameObject hudscreenInventory;
	public GameObject hudscreenDead;
	public GameObject hudscreenPlayers;
	/// <summary>
	/// Zoom step from 1 to 5, reset to 1 whenever the periscope opens or the player dies.
	/// </summary>
	private int periscopeZoom = 1;
	public GameObject hudbDead;
	public GameObject hudFireLeft;
	public GameObject hudFireRight;
	public TextMesh hudtextPlayerName;
	public TextMesh hudtextGameName;
	public GameObject hudSalvage;
	public GameObject hudSalvageBar;
	public GameObject hudControls;
	public GameObject hudPeriscope;
	public GameObject periscopeAimer;
	public GameObject hudNonPeriscopeButtons;
	public TextMesh periscopeText;
	/// <summary>
	/// Last object the periscope ray reported; the left tube homes on it in preference to a
	/// nearest-target search.
	/// </summary>
	private GameObject periscopeTarget = null;
	public GameObject periscopeSub;
	public GameObject hudGui;
	public GameObject hudsubzone;
	
	private bool savePrefs = false;
	/// <summary>
	/// Which side of the surface the camera is on, updated only when setUnderwaterStuff sees a
	/// crossing.
	/// </summary>
	public bool underwater = false;
	private bool gounder = false;
	
	public GameObject waterParticles;
	
	public GameObject waterRays;
	
	public GameObject snow;
	
	
    public Color seacolor;
    public Color skycolor;
    public Color nightSkycolor;
    public Color nightSeacolor;

    /// <summary>
    /// Far clip distance worked out by setFog from the current fog settings.
    /// </summary>
    public float camclip;


	public GameObject outsideFogMainCamera;
    public GameObject outsideFog;
    private bool tweeningPeriscope = false;
	
    public Light lightMain;
	
	public Transform prop;
	
	public ParticleSystem propWash;
	
	public JoystickCS leftJoystick;
	public JoystickCS rightJoystick;
	
	public float origDrag;
	public float forwardSpeed;
	
	public float rotateSpeed;
	public float diveSpeed;
	public float force;
	
	/// <summary>
	/// Control values written by the input readers in Update, about -1 to 1 each, and consumed by
	/// FixedUpdate as turn, thrust and dive.
	/// </summary>
	private float moveforwardreverse ;
	private float moveleftright ;
	private float moveupdown;
	
	/// <summary>
	/// Cached from the spawned sub in initPlayer; FixedUpdate, moveStuff and most per-frame code
	/// depend on them being set.
	/// </summary>
	private Rigidbody rb;
	private Transform tr;
	
	/// <summary>
	/// Plain forces used in the surface band of FixedUpdate: down above upperblimit, up between the
	/// two limits.
	/// </summary>
	public float waterForceDown = 2000f;
	public float waterForceUp = 2000f;
	
	/// <summary>
	/// fastRiseLimiter scales vertical speed on each physics step inside the surface band; 0.85
	/// takes 4 down to 3.4 in one step.
	/// </summary>
	public float forceLimiter = 0.98f;
	public float fastRiseLimiter = 0.85f;
	
	/// <summary>
	/// Vertical speeds below minVel count as resting; FixedUpdate zeroes them when there is no dive
	/// input.
	/// </summary>
	public float minVel = 0.01f;
	public float minY = 0.01f;
	
	/// <summary>
	/// Torque scales for rolling while turning and pitching while diving or rising.
	/// </summary>
	public float bankFactor = 0.25f;
	public float tiltFactor = 0.25f;
	
	public float periscopeDepth = 1.0f;
	/// <summary>
	/// Bounds of the surface band in FixedUpdate: at or above upperblimit the sub is pushed down,
	/// between the two it is lifted, and below lowerblimit only dive input moves it up or down.
	/// </summary>
	public float upperblimit = 0.5f;
	public float lowerblimit = -0.5f;
	
	private float maxVelocity = 10f;
	private float sqrMaxVelocity = 10f;
	
	/// <summary>
	/// Copied from aa.instance.platform; "android" selects touch input and touch HUD taps, any
	/// other value selects mouse and keyboard.
	/// </summary>
	private string platform = string.Empty;
	
	private bool onTerrain = false;
	
	public GameObject player;
	
	private GameObject[] spawnSpots;
	
	/// <summary>
	/// Main state string: "boot", "init", "starting", "playing", the screen states, "dead",
	/// "reconnecting", "replaying" and "restarting single" all appear below.
	/// </summary>
	private string gameState = "boot";
	
	public AudioClip soundcannonshoot;
	public AudioClip soundprojectileexplode;
	public AudioClip soundjump;
	public AudioClip soundmineexplode;
	public GameObject blackFader;
	public GameObject hudFrame;
	
	//AdMob
	private float addelayDuration = 3;
	
	private float addelayStart;
	private float addelayRemain;
	
	private bool shouldshowads = true;
	public bool showAdMob = false;
	public bool showAdMobMainScreen = false;
	public bool showAdMobMenus = false;
	public bool showAdBuddiz = false;
	public int showInterAdDelay = 100;
	private bool admobShow = true;
	private bool adbuddizShow = true;
	private bool showingads = false;

	private Vector3 vtemp;


	//temps from updat (419)
	private RaycastHit hit;
	private float tapposx;
	private Ray touchRay;
	private RaycastHit touchHit;
	private Vector2 touchPosition;
	
	private bool tap;
	private string tapButtonName;
	private GameObject tapGO;
	private GameObject tapPendingGO;
	private GameObject[] hudButtons;
	private GameObject[] hudCheckboxes;
	private GameObject[] hudRadioButtons;
	
	/// <summary>
	/// Per-shot delay set by setSubSpecs; coolDownLeft and coolDownRight count down in Update and
	/// block their tube while above 0.
	/// </summary>
	public float torpedoCoolDown = 1f;
	public float coolDownLeft = 0;
	public float coolDownRight = 0;
	
	private Transform subFirePointLeft;
	private Transform subFirePointRight;
	
	/// <summary>
	/// Seconds between periscope aiming raycasts.
	/// </summary>
	private float periscopeRaycastFrequency = 1;
	
	public float timeStartDelay = 1;
	private float timeStartDelayCount;
	
	public float checkPhotonTime = 1f;
	private string prevState = string.Empty;
	public int missionNumber = 1;
	
	public int timesPlayed = 0;
	
	public float timeConnect = 0;
	private float timeConnectCount;
	/// <summary>
	/// Counts connectToPhoton attempts; more than five makes a disconnect fall back to single
	/// player.
	/// </summary>
	private int connectTrys = 0;
	
	/// <summary>
	/// Seconds added to Time.time when the dead screen appears, stored in deadTimeCount.
	/// </summary>
	public float deadTime;
	private float deadTimeCount;
	
	private float delayActivateRemoteCount;
	public float delayActivateRemote = 3;
	
	/// <summary>
	/// Returns the scene's GameManager, finding it on first use and creating a new GameObject with
	/// one if the scene has none.
	/// </summary>
	public static GameManager instance
	{
		get
		{
			if( s_Instance == null)
			{
				// FindObjectOfType returns null when no active GameManager exists, which leads to
				// the creation branch below.
				s_Instance = FindObjectOfType(typeof (GameManager)) as GameManager;
			}

			
			// If it is still null, create a new instance
			if( s_Instance == null )
			{
				// A generated manager has none of its inspector references set, so most of its
				// methods would fail until they are assigned.
				GameObject obj = new GameObject("GameManager");
				s_Instance = obj.AddComponent(typeof (GameManager)) as GameManager;
				Debug.Log ("Could not locate an GameManager object.  GameManager was Generated Automaticly.");
			}
			
			return s_Instance;
		}
	}

	/// <summary>
	/// Sets gameState to "init" and starts the boot poll; the name-based StartCoroutine lets boot
	/// stop it by name.
	/// </summary>
	void Start()
	{
		print ("=============== start gamemanager ======================");
		print (">>>>>> GameManager.start()");
		gameState = "init";
		StartCoroutine ("firstboot");
	}
	
	
	/// <summary>
	/// Polls aa.instance.bootsequence; until it equals 1, it yields a frame and starts a fresh copy
	/// of itself by name, and once it is 1 it calls boot.
	/// </summary>
	private IEnumerator firstboot () 
	{
		print ("GameManager.firstboot()");
		if (aa.instance.bootsequence == 1)
		{
			boot ();
		}
		else
		{
			yield return new WaitForSeconds(0);
			StartCoroutine ("firstboot");
		}
	}
	
	//very 1st instructions at first activation of game
	private void boot () 
	{
		print ("GameManager.boot()");
		
		//set level=mainmenu
		aa.instance.gameLevel = "main";
		
		// Stops the polling chain by name so no further firstboot copies run.
		StopCoroutine ("firstboot");
		
		gameState = "starting";
		initGeneralSettings();
		startpoint ();
	}
	
	/// <summary>
	/// Every listed state leads to initPhoton; a state not listed, such as "init" or "playing",
	/// does nothing here.
	/// </summary>
	private void startpoint () 
	{
		print ("GameManager startpoint...gameState=" + gameState);
		switch (gameState)
		{
			case "starting":
				initPhoton ();
				break;
			
			case "reconnecting":
				initPhoton ();
				break;
			
			case "replaying":
				initPhoton ();
				break;
			
			case "replaying2":
				initPhoton ();
				break;
			
			case "restarting single":
				initPhoton ();
				break;
		}
	}
	
	/// <summary>
	/// Clears the ad flag and connects as startpoint would have.
	/// </summary>
	public void OnAdComplete_GameStart() 
	{
		showingAd = false;
		initPhoton ();
	}
	
	/// <summary>
	/// Reached from OnJoinedRoom; logs the connection details, then builds the session.
	/// </summary>
	public void OnPhotonInitSuccess() 
	{
		print ("GameManager.OnPhotonInitSuccess()");
		
		checknetwork ();
		initGame ();
	}
	
	/// <summary>
	/// Runs once from boot before any connection and caches scene objects that later steps need.
	/// </summary>
	private void initGeneralSettings () 
	{
		print ("GameManager.initGeneralSettings()");
		
		timeStarted = Time.time;
		
		// The 0.0001 second tweens act as instant setters: black fader opaque, title squashed and
		// visible, death banner hidden.
		LeanTween.alpha (blackFader, 1, 0.0001f);
		LeanTween.scale (hudsubzone, new Vector3(1,0.26f,1), 0.0001f);
		LeanTween.alpha (hudsubzone, 1, 0.0001f);
		LeanTween.alpha (hudbDead, 0, 0.0001f);
		
		//GA Screen for gameMode and current ship
		aa.instance.gaScreen (aa.instance.gameMode + " in sub " + PlayerManager.instance.getModelName(aa.instance.ppcurrentSub));
		
		//load saved info about subs
		PlayerManager.instance.getSavedSubInfo();
		
		platform = aa.instance.platform;
		
		// FindGameObjectsWithTag returns only active objects, so HUD controls inactive at this
		// point are left out of these arrays, which loliteButtons, initSettingsScreen and
		// saveSettings iterate.
		hudButtons = GameObject.FindGameObjectsWithTag ("hudbtn");
		hudCheckboxes = GameObject.FindGameObjectsWithTag ("hudcheckbox");
		hudRadioButtons = GameObject.FindGameObjectsWithTag ("hudradiobutton");
		
		waterTesting.active = false;
		
		RenderSettings.fog = true;
		
		setQuality ();
		
		// Needed before setSubSpecs, which writes the follow distances for the chosen sub.
		smoothfollow = cameraMain.GetComponent<SmoothFollowCS>();
		
	}
	
	
	
	/// <summary>
	/// Hands this client's Photon player id to MasterManager and starts the weather and player
	/// managers before any subs or ships exist.
	/// </summary>
	private void initNetworkScripts()
	{
		print ("GameManager.initNetworkScripts()");
		
		//give masterManager the playr's id.. this will be the clientID who can have master clienthstatus
		//if master disconnects, then player with highst 2nd will become master...
		MasterManager.instance.setID (PhotonNetwork.player.ID);
		
		WeatherManager.instance.StartUp ();
		
		//needs to be before create fish etc..
		PlayerManager.instance.StartUp ();
	}
	
	/// <summary>
	/// Order matters: createSub sets player, setSubSpecs needs player and smoothfollow, initPlayer
	/// caches rb and tr that initGameSettings uses, and startGame sets "playing" last so
	/// FixedUpdate starts moving the sub only after setup.
	/// </summary>
	private void initGame () 
	{
		print ("============= GameManager.initGame =============");
		lostFocus = false;
		replaying = false;
		loadingMainMenu = false;
		gamePaused = false;
		
		initNetworkScripts ();
		createSub();
		setSubSpecs();
		
		initShips ();
		
		initPlayer();
		
		initGameSettings();
		
		startGame ();
		print ("============= GameManager.End initGame =============");
	}
	
	/// <summary>
	/// Creates the chosen sub through PhotonNetwork.Instantiate at the origin in group 0 so other
	/// clients in the room get it too; spawnPlayerPosition moves it later. A value outside 1 to 6
	/// matches no case and leaves player as it was.
	/// </summary>
	private void createSub()
	{
		print ("Creating sub #" + aa.instance.ppcurrentSub);
		switch (aa.instance.ppcurrentSub)
		{
		case 1:
			// The resource name must match a prefab that Photon can load by this exact string.
			player = PhotonNetwork.Instantiate ("sub1_Shang", new Vector3(0,0,0), Quaternion.identity, 0); 
			print ("Creating A...");
			break;
		
		case 2:
			player = PhotonNetwork.Instantiate ("sub2_Astute", new Vector3(0,0,0), Quaternion.identity, 0); 
			break;
			
		case 3:
			player = PhotonNetwork.Instantiate ("sub3_U212", new Vector3(0,0,0), Quaternion.identity, 0); 
			break;
			
		case 4:
			player = PhotonNetwork.Instantiate ("sub4_Typhoon", new Vector3(0,0,0), Quaternion.identity, 0); 
			break;
		
		case 5:
			player = PhotonNetwork.Instantiate ("sub5_Seawolf", new Vector3(0,0,0), Quaternion.identity, 0); 
			break;
		
		case 6:
			player = PhotonNetwork.Instantiate ("sub6_Borei", new Vector3(0,0,0), Quaternion.identity, 0); 
			break;
		}
		
		print ("Creating B...");
	}
	
	/// <summary>
	/// Sets per-sub camera follow and handling values; subs 4 and 5 also tune their ShipStabilzer.
	/// Each case reads the sub's Rigidbody from player, so createSub must have run first.
	/// </summary>
	private void setSubSpecs()
	{
		print ("setSubspecs #" + aa.instance.ppcurrentSub);
		switch (aa.instance.ppcurrentSub)
		{
		case 1:
			smoothfollow.height = 1f;
			smoothfollow.distance = 7f;
			smoothfollow.heightDamping = 2.0f;
			smoothfollow.rotationDamping = 1f;
			forwardSpeed = 150.0f;
			
			rotateSpeed = 25.0f;
			diveSpeed = 80.0f;	
			player.GetComponent<Rigidbody>().mass = 900;	
			player.GetComponent<Rigidbody>().drag = 0.4f;
			torpedoCoolDown = 1f;
			break;
		
		case 2:	
			smoothfollow.height = 1.2f;
			smoothfollow.distance = 9f;
			
			smoothfollow.rotationDamping = 0.4f;
			forwardSpeed = 160.0f;
			rotateSpeed = 22f;
			diveSpeed = 90f;	
			player.GetComponent<Rigidbody>().mass = 1200;	
			player.GetComponent<Rigidbody>().drag = 0.5f;
			torpedoCoolDown = 0.7f;
			break;
		
		case 3:
			smoothfollow.height = 1f;
			smoothfollow.distance = 4.5f;
			
			smoothfollow.rotationDamping = 0.4f;
			forwardSpeed = 130.0f;
			rotateSpeed = 30f;
			diveSpeed = 80f;	
			player.GetComponent<Rigidbody>().mass = 1000;	
			player.GetComponent<Rigidbody>().drag = 0.5f;
			torpedoCoolDown = 1f;
			break;
		
		case 4:
			smoothfollow.height = 1f;
			smoothfollow.distance = 10f;
			smoothfollow.heightDamping = 2f;
			smoothfollow.rotationDamping = 0.4f;
			forwardSpeed = 150f;
			rotateSpeed = 20f;
			diveSpeed = 100f;
			player.transform.GetComponent<ShipStabilzer>().stability = 22f;
			player.transform.GetComponent<ShipStabilzer>().speed = 133f;
			player.GetComponent<Rigidbody>().mass = 2000;	
			player.GetComponent<Rigidbody>().drag = 0.6f;
			torpedoCoolDown = 0.6f;
			break;
		
		case 5:
			smoothfollow.height = 1f;
			smoothfollow.distance = 11f;
			smoothfollow.heightDamping = 2f;
			smoothfollow.rotationDamping = 0.5f;
			forwardSpeed = 220.0f;
			rotateSpeed = 30f;
			diveSpeed = 140f;	
			player.GetComponent<Rigidbody>().mass = 1500;	
			player.GetComponent<Rigidbody>().drag = 0.5f;
			torpedoCoolDown = 0.3f;
			player.transform.GetComponent<ShipStabilzer>().stability = 44f;
			player.transform.GetComponent<ShipStabilzer>().speed = 133f;
			break;
		
		case 6:
			smoothfollow.height = 1f;
			smoothfollow.distance = 8f;
			smoothfollow.heightDamping = 2f;
			smoothfollow.rotationDamping = 0.6f;
			forwardSpeed = 180f;
			rotateSpeed = 35f;
			diveSpeed = 125f;	
			player.GetComponent<Rigidbody>().mass = 1900;	
			player.GetComponent<Rigidbody>().drag = 0.5f;
			torpedoCoolDown = 0.1f;
			break;
		}	
		
		// With fastTest true, setFast overwrites the speeds just set with 1111 forward, 44 turn
		// and 5555 dive.
		if (fastTest)
		{
			setFast();	
		}
	}
		
	/// <summary>
	/// Wires the spawned sub into PlayerManager, the camera and the cached physics references. If
	/// there is no sub, it loads "menu2" instead.
	/// </summary>
	private void initPlayer () 
	{
		print ("============= GameManager.initPlayer =============");
		
		
		if (!player) 
		{
			print ("ERROR player is null " + player);
			Application.LoadLevel ("menu2");
		}
		else
		{
			PlayerManager.instance.initLocalPlayerProperies();
			PlayerManager.instance.player = player;
			
			player.GetComponent<ShipStabilzer>().enabled = true;
			
			// Gravity stays off while the sub is at or below y 0.15; FixedUpdate turns it on above
			// that height so the sub falls back.
			player.GetComponent<Rigidbody>().useGravity = false;
			player.GetComponent<Rigidbody>().isKinematic = false;
			
			smoothfollow.target = player.transform;
			
			spawnPlayerPosition ();
			
			// Snapping the camera to the sub stops the smooth follow from sweeping in from its old
			// place.
			cameraMain.transform.position = player.transform.position;
			cameraMain.transform.rotation = player.transform.rotation;
			
			
			subFirePointLeft = player.transform.Find ("subFirePointLeft");
			subFirePointRight = player.transform.Find ("subFirePointRight");
			
			rb = player.GetComponent<Rigidbody>();	
			tr = player.transform;
			
			Transform obcon = tr.Find ("obcon");
			obcon.gameObject.active = false;
		}
		
		print ("============= end GameManager.initPlayer =============");
	}
	
	/// <summary>
	/// Resets the sub and the HUD to a fresh start, stops looping sounds, and applies the weather
	/// look and saved settings; it needs rb and tr from initPlayer.
	/// </summary>
	private void initGameSettings () 
	{
		hideSteeringLeft ();
		hideSteeringRight ();
		
		//set to neurtal position
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		
		rb.useGravity = false;
		rb.isKinematic = false;
		
		// Levels the sub; FixedUpdate later damps pitch that leaves the 15 to 50 degree range in
		// either direction.
		tr.eulerAngles = Vector3.zero;
		rb.drag = 0.4f;
		rb.angularDrag = 0.4f;
		
		playerState = "active";
		
		radar = false;
		
		loliteButtons();
		
		hidehudscreens ();
		hudControls.active = false;
		hudPeriscope.active = false;
		
		switchcams ("main");
		
		waterParticles.active = false;
		waterRays.active = false;
		
		periscopeTarget = null;
		periscopeSub.active = false;
		
		SoundManager.instance.stopSoundEffects ("SubDead");
		SoundManager.instance.stopSoundEffects ("underwater");
		SoundManager.instance.stopSoundEffects ("surface");
		
		PlayerManager.instance.hudShowRoom ();
		
		setFog ();
		setColors ();
		setDayNight ();
		
		initSettingsScreen ();
		applySettings ();
	}
	
	/// <summary>
	/// Counts the play, shows the HUD, fades the black cover out over 1 second and zooms the title
	/// away over 3 seconds, then enters "playing".
	/// </summary>
	private void startGame () 
	{
		print ("gammanager.startgame");
		timesPlayed++;
		
		showHud ();
		// easeInQuad starts slowly, so the scene shows mostly near the end of the second.
		LeanTween.alpha (blackFader, 0, 1).setEase (LeanTweenType.easeInQuad);
		LeanTween.scale (hudsubzone, new Vector3(20,5.2f,1), 3).setEase (LeanTweenType.easeInQuad);
		LeanTween.alpha (hudsubzone, 0, 3).setEase (LeanTweenType.easeInQuad);
		
		gameState = "playing";
	}
	
	/// <summary>
	/// The gauges object is shown only when showHudGui is set, which applySettings ties to the
	/// saved gauges setting.
	/// </summary>
	private void showHud ()
	{
		print ("GameManager.showhud");
		cameraHud.gameObject.active = true;
		cameraRadar.active = true;
		hudControls.active = true;
		if (showHudGui){
			hudGui.active = true;
		}
	}
	
	/// <summary>
	/// Hides every modal screen, the salvage bar, the controls and the gauges, and puts time back
	/// to normal speed when menus freeze it.
	/// </summary>
	private void hidehudscreens ()
	{
		hudscreenPause.active = false;
		hudscreenDisconnected.active = false;
		hudscreenSettings.active = false;
		hudscreenOptions.active = false;
		hudscreenInventory.active = false;
		hudscreenDead.active = false;
		hudSalvage.active = false;
		hudControls.active = false;
		hudGui.active = false;
		hudscreenPlayers.active = false;
		hideSteeringLeft ();
		hideSteeringRight ();
		// Restoring timeScale here undoes freezeTime whenever screens are swapped.
		if (freezeTimeOnMenus)
		{
			Time.timeScale = 1f;
		}
	}
	
	/// <summary>
	/// Called when a modal screen opens; it has an effect only when freezeTimeOnMenus is set.
	/// </summary>
	private void freezeTime ()
	{
		if (freezeTimeOnMenus)
		{
			Time.timeScale = 0f;
		}
	}
	
	// UNIQUEID SETUP
	
	private static string GetId() 
	{
		return System.Guid.NewGuid().ToString();
	}
	
	/// <summary>
	/// Stores the id given by a caller; no other method here reads myId.
	/// </summary>
	public void setId (int theId)
	{
		myId = theId;
	}
	
	/// <summary>
	/// Runs the per-frame work for the current gameState. While playing it handles input, the
	/// underwater look, radar, depth and cooldowns; the screen states only watch for escape and HUD
	/// taps.
	/// </summary>
	void Update () 
	{
		switch (gameState)
		{
		case "playing":
			// Clearing first means a value lasts only for frames in which an input reader writes
			// it.
			moveforwardreverse = moveleftright = moveupdown = 0;
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				print("ESC key up, update playing================");
				setgameState ("gamepaused");
				AdController.showAds();
			}
			else
			{
				if (playerState == "active"){
					getInputs ();
					
					// Periscope control is finer: a full turn of 1 becomes about 0.167 and full
					// thrust becomes 0.25.
					if (subMode == "periscope") 
					{
						if (moveleftright != 0f) 
						{
							moveleftright /= 6f;	
						}
						if (moveforwardreverse != 0f)  
						{
							moveforwardreverse /= 4f;
						}
						if (moveupdown != 0f)  
						{
							moveupdown /= 4f;
						}
					}
					
					// speedBoostTimeCount starts at 0, so without a boost this keeps
					// speedBoostAmount at 0 each frame.
					if (Time.time > speedBoostTimeCount)
					{
						speedBoostOff();
					}
				}
				
				setUnderwaterStuff ();
				
				moveStuff();
				showRadar ();
				checkDepth ();
				
				
				// The counters keep dropping below zero; fireTorpedo only tests whether they are
				// above 0.
				coolDownLeft -= Time.deltaTime;
				coolDownRight -= Time.deltaTime;
				
				if (playerState == "active") {		
					// The space key fires the straight-running right tube on non-touch platforms.
					if (platform != "android" && Input.GetKeyDown ("space"))
					{
						fireTorpedo ("right");
					}
				}
			}
			
			break;
		
		case "gamepaused":
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				print ("ESC keyup update gamepaused ================");
				setgameState ("playing");
			}
			else
			{
				getButtonClickSingle();
			}
			break;
		
		case "optionsScreen":
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				setgameState ("playing");
			}
			else
			{
				getButtonClickSingle();
			}
			break;
		
		case "playerScreen":
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				setgameState ("playing");
			}
			else
			{
				getButtonClickSingle();
			}
			break;
		
		// AdController.showAds is called on each frame spent here, and escape is ignored, so only
		// HUD buttons leave this state.
		case "dead":
			AdController.showAds();
			
			if (Input.GetKeyUp(KeyCode.Escape))
			{
			}
			else
			{
				getButtonClickSingle();
			}
			break;
		
		case "settingsScreen":
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				setgameState ("playing");
			}
			else
			{
				getButtonClickSingle();
			}
			break;
		
		case "inventoryScreen":
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				setgameState ("playing");
			}
			else
			{
				getButtonClickSingle();
			}
			break;
		
		case "reconnecting":
			if (Input.GetKeyUp(KeyCode.Escape))
			{
			}
			else
			{
				getButtonClickSingle();
			}
			break;
		}
	}

	/// <summary>
	/// Stores the state, reports it through aa.instance.gaScreen, then opens or closes screens for
	/// it. States without their own work, such as "dying" and "ingameAd", change only gameState.
	/// </summary>
	public void setgameState (string thestate)
	{
		gameState = thestate;
		aa.instance.gaScreen(gameState);
		
		switch (thestate)
		{
		case "playing":
			modalScreens = false;
			
			gamePaused = false;
			print ("switched to playing");
			hidehudscreens ();
			hudControls.active = true;
			if (showHudGui){
				hudGui.active = true;
			}
			break;
			
		case "dying":
			break;
		
		case "exiting":
			exiting = true;
			exitGame ();
			break;
		
		case "gamepaused":
			gamePaused = true;
			
			hidehudscreens();
			showScreen (hudscreenPause);
			break;
		
		case "dead":
			SoundManager.instance.stopSoundEffects ("surface");
			SoundManager.instance.stopSoundEffects ("SubDamageAlarm");
			SoundManager.instance.playSoundEffects ("SubDead", 0.5f, 0);
			
			hidehudscreens();
			if (radar)
			{
				radar = false;
				showRadar ();
			}
			
			if (subMode == "periscope")
			{
				periscopeZoom = 1;
				hidePeriscope ();
			}
			
			
			showScreen (hudscreenDead);
			
			PlayerManager.instance.showKilledBy();
			
			break;
		
		case "optionsScreen":
			gamePaused = true;
			
			hidehudscreens();
			showScreen (hudscreenOptions);
			loliteButtons();
			break;
		
		case "settingsScreen":
			hidehudscreens();
			initSettingsScreen ();
			showScreen (hudscreenSettings);
			loliteButtons();
			break;
		
		case "playerScreen":
			hidehudscreens();
			PlayerManager.instance.showHudPlayers();
			showScreen (hudscreenPlayers);
			loliteButtons();
			break;
		
		case "inventoryScreen":
			gamePaused = true;
			hidehudscreens();
			showScreen (hudscreenInventory);
			loliteButtons();
			break;
		
		// Saves prefs and sub info before reconnecting, resets the retry counters, and then calls
		// startpoint, which runs initPhoton because gameState is now "reconnecting".
		case "reconnecting":
			
			gamePaused = true;
			
			//save important user info
			aa.instance.savePlayerPrefs();
			PlayerManager.instance.setSavedSubInfo();
			
			hidehudscreens();
			showScreen (hudscreenDisconnected);
			loliteButtons();
			// OnDisconnectedFromPhoton falls back to single player once this passes 5.
			connectTrys = 0;
			timeConnectCount = 0;
			print ("should be back in update...state=reconnecting");
			startpoint ();
			break;
		
		case "loading mainmenu":
			gamePaused = true;
			loadMainMenu();
			break;
		
		case "ingameAd":
			break;
		
		case "storefront":
			gamePaused = true;
			break;
		}
	}
	
	/// <summary>
	/// Clears the move values, then lets the platform's reader fill them.
	/// </summary>
	private void getInputs ()
	{
		moveforwardreverse = moveleftright = moveupdown = 0;
		
		if (platform == "android")
		{
			getInputAndroid ();
		}
		else
		{
			getInputWeb ();
		}
	}
	
    /// <summary>
    /// Rebuilds x from its size and sign: -0.4 becomes 0.4 × -1 = -0.4, and 0 gives 0 × -1, which
    /// is still zero.
    /// </summary>
    private float joyStickInputHorz(JoystickCS joystick)
    {
        Vector2 xy = new Vector2(Mathf.Abs(joystick.position.x), Mathf.Abs(joystick.position.y));
        float pn =  (joystick.position.x > 0) ? 1 : -1;
        return xy.x * pn;
    }

    /// <summary>
    /// Same rebuild for y: 0.7 gives 0.7 × 1 = 0.7.
    /// </summary>
    private float joyStickInputVert(JoystickCS joystick)
    {
        Vector2 xy = new Vector2(Mathf.Abs(joystick.position.x), Mathf.Abs(joystick.position.y));
        float pn =  (joystick.position.y > 0) ? 1 : -1;
        return xy.y * pn;
    }

	/// <summary>
	/// Turns the move values into forces and keeps the sub near the surface when it is not diving.
	/// It runs for "playing", or for another state not excluded above while gamePaused is set.
	/// </summary>
	void FixedUpdate()
	{
		if (gameState == "starting")
		{
			return;
		}
		
		if (gameState == "restarting single")
		{
			return;
		}
		
		
		if (gameState == "dead" || gameState == "replaying")
		{
			return;
		}
		
		if (gameState == "boot connecting" || gameState == "reconnecting" || gameState == "loading mainmenu")
		{
			return;
		}
		
		// Paused screens get through here; their input is zeroed below, so the sub only settles
		// under the buoyancy rules.
		if (gameState != "playing" && gamePaused == false)
		{
			return;
		}
		
		// Keeps stale input from moving the sub while a paused screen is open.
		if (gameState != "playing")
		{
			moveleftright = moveupdown = moveforwardreverse = 0;
		}
		
		if (!tr || tr == null)
		{
			return;
		}
		
		//KILL REPEAT OVER WORLD COLLIDER
		if (tr.position.y > 1)
		{
			// Adds no forces above y 1; gravity switched on by an earlier step still pulls the sub
			// down.
			return;
		}
		
		// eulerAngles.x runs 0 to 360, so 300 to 345 is nose tilted 15 to 60 degrees one way and
		// 15 to 50 the other; pitch spin is cut by 5% and input to 80% on each step in those
		// ranges.
		if (tr.eulerAngles.x > 300 && tr.eulerAngles.x < 345)
		{
			rb.angularVelocity = new Vector3(rb.angularVelocity.x * 0.95f, rb.angularVelocity.y, rb.angularVelocity.z);
				
			moveleftright *= 0.8f;
			moveupdown *= 0.8f;
			moveforwardreverse *= 0.8f;
		}
		else if (tr.eulerAngles.x > 15 && tr.eulerAngles.x < 50)
		{
			rb.angularVelocity = new Vector3(rb.angularVelocity.x * 0.95f, rb.angularVelocity.y, rb.angularVelocity.z);
			
			moveleftright *= 0.8f;
			moveupdown *= 0.8f;
			moveforwardreverse *= 0.8f;
		}

		// Above y 0.15 gravity pulls the sub back to the water; below it the sub holds depth
		// unless forces move it.
		if (tr.position.y > 0.15)
		{
			rb.useGravity = true;
		}
		else
		{
			rb.useGravity = false;
		}
		
		//sideways
		if (Mathf.Abs(moveleftright) > 0.0f) 
		{
			// On terrain the turn rate is a fifth: with full input, rotateSpeed 25 and a 0.02
			// step, 0.5 degrees per step becomes 0.1.
			if (onTerrain)
			{
				tr.eulerAngles = new Vector3(tr.eulerAngles.x, 
				                             tr.eulerAngles.y + moveleftright * Time.fixedDeltaTime * (rotateSpeed / 5f),
				                             tr.eulerAngles.z);	
			}
			else
			{
				tr.eulerAngles = new Vector3(tr.eulerAngles.x, 
				                             tr.eulerAngles.y + moveleftright * Time.fixedDeltaTime * rotateSpeed,
				                             tr.eulerAngles.z);	
			}
						
			// The sub rolls into turns only when deeper than 3 units.
			if (tr.position.y < -3f)
			{
				rb.AddRelativeTorque(0, 0, moveleftright * bankFactor);
			}
		}
		
		// Inside this zone thrust and dive are quartered and the sub jitters by up to 0.5 units in
		// x and z on each physics step.
		if (inAquaTron)
		{
			moveforwardreverse *= 0.25f;
			moveupdown *= 0.25f;
			tr.position = new Vector3 (
				tr.position.x + Random.Range(-0.5f, 0.5f),
				tr.position.y,
				tr.position.z + Random.Range(-0.5f, 0.5f)
			);
		}
		
		//forward or reverse
		if (Mathf.Abs(moveforwardreverse) > 0.0f) 
		{
			// Acceleration mode ignores mass; full input with forwardSpeed 150, no boost and a
			// 0.02 step gives an acceleration of 150 × 0.02 = 3.
			float thespeed = forwardSpeed + speedBoostAmount;
			rb.AddRelativeForce(moveforwardreverse * Vector3.forward * thespeed * Time.fixedDeltaTime, ForceMode.Acceleration);

			//I'm backing up
			if (moveforwardreverse > 0)
			{
			}
			else if (onTerrain)
			{
				// Reversing on terrain adds twice the force again, three times in total.
				rb.AddRelativeForce(moveforwardreverse * Vector3.forward * thespeed * 2 * Time.fixedDeltaTime, ForceMode.Acceleration);
			}
		}
		
		//cancel out slip
		if (moveforwardreverse != 0 && moveleftright != 0 && !onTerrain)
		{
			// When thrusting and turning together off terrain, the sideways part of the velocity
			// is pushed back, scaled by half the mass, so the sub does not skid.
			rb.AddForce (-Vector3.Project(rb.velocity, tr.right) * (rb.mass/2));
		}
		

		// Surface band: at or above upperblimit a settling force pulls the sub down unless it is
		// diving, in which case dive acceleration and nose-down torque apply.
		if (tr.position.y >= upperblimit)
		{
			if (moveupdown >= 0)
			{
				if (Mathf.Abs(rb.velocity.y) > minVel)
				{
					force = waterForceDown;
					rb.AddForce (Vector3.down * force, ForceMode.Force);
				}
			}
			else
			{
				rb.AddForce (Vector3.down * diveSpeed * Time.fixedDeltaTime, ForceMode.Acceleration);
				rb.AddRelativeTorque(Mathf.Abs(moveupdown) * tiltFactor, 0, 0);
			}
		}
		else if (tr.position.y >= lowerblimit)
		{
			// Between the limits, no dive input means lift: waterForceUp pushes up on input or
			// whenever the sub still moves vertically.
			if (moveupdown >= 0)
			{
				if (moveupdown > 0)
				{
					force = waterForceUp;
					rb.AddForce (Vector3.up * force, ForceMode.Force);
				}
				else if (Mathf.Abs(rb.velocity.y) > minVel)
				{
					force = waterForceUp;
					rb.AddForce (Vector3.up * force, ForceMode.Force);
				}


				// Vertical speed is scaled by fastRiseLimiter, and a random roll torque up to 120
				// times that speed makes the sub rock as it rises; a negative speed just swaps the
				// range ends.
				float thevelocity = rb.velocity.y;
				vtemp = new Vector3(rb.velocity.x, thevelocity * fastRiseLimiter, rb.velocity.z);
				rb.velocity = vtemp;
				
				rb.AddRelativeTorque(0, 0, Random.Range(-120f * thevelocity, 120f * thevelocity),  ForceMode.Force);
			}
			else
			{
				rb.AddForce(Vector3.down * diveSpeed * Time.fixedDeltaTime, ForceMode.Acceleration);
				rb.AddRelativeTorque(Mathf.Abs(moveupdown) * tiltFactor, 0, 0);
			}
		}
		else
		{
			// Below lowerblimit there is no buoyancy, so with no dive input the sub keeps its
			// depth.
			if (moveupdown == 0)
			{
			}
			else if (moveupdown > 0)
			{
				rb.AddForce(Vector3.up * diveSpeed * Time.fixedDeltaTime, ForceMode.Acceleration);
				rb.AddRelativeTorque(-moveupdown * tiltFactor, 0, 0);
			}
			else
			{
				rb.AddForce(Vector3.down * diveSpeed * Time.fixedDeltaTime, ForceMode.Acceleration);
				rb.AddRelativeTorque(Mathf.Abs(moveupdown) * tiltFactor, 0, 0);
			}
		}
		
		//chek to sit on surface..
		if (Mathf.Abs(rb.velocity.y) < minVel)
		{
			// A near-still sub with no dive input is stopped vertically, so it rests instead of
			// drifting.
			if (moveupdown == 0)
			{
				vtemp = new Vector3(rb.velocity.x, 0, rb.velocity.z);
				rb.velocity = vtemp;
			}
		}
		else
		{
			// Otherwise vertical speed is limited to ±5: a rise of 7 becomes 5 and a fall of -8
			// becomes -5.
			if (rb.velocity.y > 0)
			{
				if (rb.velocity.y > 5)
				{
					vtemp = new Vector3(rb.velocity.x, 5f, rb.velocity.z);
					rb.velocity = vtemp;
				}
			}
			else
			{
				if (rb.velocity.y < -5)
				{
					vtemp = new Vector3(rb.velocity.x, -5f, rb.velocity.z);
					rb.velocity = vtemp;
				}
			}
		}
	}
	
	/// <summary>
	/// Picks a point within 3 units of spawnSphere1 and flattens it onto the water plane at y 0.
	/// </summary>
	private Vector3 randSpawnPoint()
	{
		Vector3 spawnJitter = spawnSphere1.transform.position + Random.insideUnitSphere * 3f;
		spawnJitter = new Vector3(spawnJitter.x, 0, spawnJitter.z);
		
		return spawnJitter;
	}
	
	/// <summary>
	/// Random.Range(0, 100) with ints gives 0 to 99: 76–99 picks sphere 1, 51–75 sphere 2, 26–50
	/// sphere 3 and 0–25 sphere 4. The sub lands within 44 units of that sphere at y 0 and takes
	/// its rotation.
	/// </summary>
	private void spawnPlayerPosition()
	{
		int intSpawn = Random.Range(0, 100);
		
		Vector3 spawnJitter = Vector3.zero;
		
		if (intSpawn > 75){
			spawnJitter = spawnSphere1.transform.position + Random.insideUnitSphere * 44f;
			spawnJitter = new Vector3(spawnJitter.x, 0, spawnJitter.z);
			
			player.transform.position = spawnJitter;
			player.transform.rotation = spawnSphere1.transform.rotation;
		}
		else if (intSpawn > 50)
		{
			spawnJitter = spawnSphere2.transform.position + Random.insideUnitSphere * 44f;
			spawnJitter = new Vector3(spawnJitter.x, 0, spawnJitter.z);
			
			player.transform.position = spawnJitter;
			player.transform.rotation = spawnSphere2.transform.rotation;
		}
		else if (intSpawn > 25)
		{
			spawnJitter = spawnSphere3.transform.position + Random.insideUnitSphere * 44f;
			spawnJitter = new Vector3(spawnJitter.x, 0, spawnJitter.z);
			
			player.transform.position = spawnJitter;
			player.transform.rotation = spawnSphere3.transform.rotation;
		}
		else
		{
			spawnJitter = spawnSphere4.transform.position + Random.insideUnitSphere * 44f;
			spawnJitter = new Vector3(spawnJitter.x, 0, spawnJitter.z);
			
			player.transform.position = spawnJitter;
			player.transform.rotation = spawnSphere4.transform.rotation;
		}
	}
	
	/// <summary>
	/// Casts from the HUD camera through a screen point and returns the first collider's name, or
	/// an empty string on a miss; it reuses the shared touchRay and hit fields.
	/// </summary>
	private string checktap (Vector2 touchPosition)
	{
		
		touchRay = cameraHud.ScreenPointToRay(touchPosition);
		
		if(Physics.Raycast(touchRay, out hit))
		{
			return hit.collider.name;
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Same cast, returning the hit GameObject or null, which callers test before reading its layer
	/// and name.
	/// </summary>
	private GameObject checktap2 (Vector2 touchPosition)
	{
		
		touchRay = cameraHud.ScreenPointToRay(touchPosition);
		
		if(Physics.Raycast(touchRay, out hit))
		{
			return hit.collider.gameObject;
		}
		
		return null;
	}
	
	/// <summary>
	/// Routes a HUD object's name to its action. Names with no case, and the empty admob and test
	/// cases, do nothing, so renaming a HUD object silently breaks its button.
	/// </summary>
	private void tapbutton (string thebutton)
	{
		print ("tap button name=" + thebutton);
		hideSteeringLeft ();
		hideSteeringRight ();
		
		// The steering pads were hidden first so that a press landing on a button does not leave a
		// pad showing.
		switch (thebutton)
		{
			
		//Storefront ____________
		case "hudbtnTest":
			
			break;
			
		case "hudbtnTest2":
			
			break;
			
		case "hudbtnPurchaseSpecial":
			purchaseSpecial ();
			break;
			
		case "hudbtnPurchase2000":
			purchase2000 ();
			break;
			
		case "hudbtnPurchase1000":
			purchase1000 ();
			break;
			
		case "btnFire":
			break;
			
		//________ top/pause/menu buttons_________________
			
		case "hudbtnMainMenu":
			setgameState ("loading mainmenu");
			break;
		
		case "hudbtnReplayMission":
			replayMission();
			break;
			
		//_______________ player buttons _____________
			
		case "hudbtnFireRight":
			print ("fireright");
			fireTorpedo ("right");
			break;
			
		case "hudbtnFireLeft":
			print ("fireleft");
			fireTorpedo ("left");
			break;
			
		//________shared screen main buttons_____________
		case "hudbtnResumeGame":
			setgameState ("playing");
			break;
			
		//________ CLOSE buttons ___________
		case "hudbtnCloseScreenOptions":
			hideScreen (hudscreenOptions);
			break;
			
		case "hudbtnCloseScreenPlayers":
			hideScreen (hudscreenPlayers);
			break;
			
		case "hudbtnCloseScreenSettings":
			hideScreen (hudscreenSettings);
			saveSettings();
			break;
			
		case "hudbtnCloseScreenInventory":
			hideScreen (hudscreenInventory);
			break;

		case "hudbtnChangeSettings":
			setgameState ("settingsScreen");
			break;

		case "hudbtnPlayers":
			setgameState ("playerScreen");
			break;
			
		case "hudbtnChangeInventory":
			setgameState ("inventoryScreen");
			break;

		case "hudbtnCloseScreenPause":
			resumePlayAfterPause ();
			hideScreen (hudscreenPause);
			break;
		
		case "hudbtnContinueGame":
			resumePlayAfterPause ();
			hideScreen (hudscreenPause);
			break;
		
		case "hudbtnRestartMission":
			replayMission();
			break;
			
		case "hudbtnExitGame":
			setgameState ("exiting");
			break;
			
		case "hudbtnOptions":
			setgameState ("optionsScreen");
			break;

		case "hudbtnMessaging":
			xxxtest();
			break;
		
		case "hudbtnInventory":
			setgameState ("inventoryScreen");
			break;
			
		case "hudbtnPeriscope":
			// The same button opens and closes the periscope; opening resets the zoom to step 1.
			periscopeActive = !periscopeActive;
			if (periscopeActive)
			{
				periscopeZoom =1;
				showPeriscope();
			}
			else
			{
				hidePeriscope();
			}
			break;
			
		case "hudbtnZoomPeriscope":
			if(periscopeActive)
			{
				zoomPeriscope ();
			}
			break;
			
		case "hudbtnRadar":
			
			SoundManager.instance.playSound ("buttonClick", Vector3.zero, 1f, 0.3f, false, null);
			
			// Turning radar off needs no call here: showRadar in the next playing frame hides the
			// camera.
			radar = !radar;
			
			if (radar)
			{
				showRadar ();
			}
			break;
			
		case "hudbtnDaytime":
			WeatherManager.instance.dayTime = true;
			setDayNight ();
			setFog ();
			setColors ();
			break;
			
		case "hudbtnNighttime":
			print ("change to night");
			WeatherManager.instance.dayTime = false;
			setDayNight ();
			setFog ();
			setColors ();
			break;
		
		case "hudbtnFog":
			showFog ();
			break;
			
		case "hudbtnDayNight":
			// Flipping the shared WeatherManager flag then refreshing water, fog and colours keeps
			// the three in step.
			WeatherManager.instance.dayTime = !WeatherManager.instance.dayTime;
			setDayNight ();
			setFog ();
			setColors ();
			break;
			
		//admob:
		
		case "hudbtnAdBuddiz":
			break;
			
		case "hudbtnShowAdMobBanner":
			break;
			
		case "hudbtnHideAdMobBanner":
			break;

			
		case "hudbtnRequestAdMobInter":
			break;
			
		case "hudbtnShowAdMobInter":
			break;
			
		case "hudbtnHideAdMobInter":
			break;
			
			//__________end admob
		}
	}
	
	/// <summary>
	/// Press-and-release selection for modal screens: a control on the "hud" layer acts only if the
	/// release lands on the same object that was pressed.
	/// </summary>
	private void getButtonClickSingle ()
	{
		if (platform == "android")
		{
            if (Input.touchCount > 0) 
			{
                foreach (Touch t in Input.touches) 
				{
                    // On touch, a new press clears highlights and pending taps from earlier
                    // touches.
                    if (t.phase == TouchPhase.Began)
					{
						loliteButtons();
						tapPendingGO = null;
						
						tapGO = checktap2 (t.position);
						if (tapGO)
						{
							if(LayerMask.LayerToName(tapGO.layer )== "hud")
							{
								hilite (tapGO);
								tapPendingGO = tapGO;
							}
							
						}
					}
					else if (t.phase == TouchPhase.Ended)
					{
						loliteButtons ();
						tapGO = checktap2 (t.position);
						if (tapGO)
						{
							if(LayerMask.LayerToName(tapGO.layer )== "hud")
							{	
								// Checkboxes and radio buttons run their own click, and their name
								// still passes through tapbutton, which ignores names it does not
								// know.
								if (tapPendingGO == tapGO)
								{
									if (tapGO.tag == "hudcheckbox")
									{
										checkbox (tapGO);
									}
									
									if (tapGO.tag == "hudradiobutton")
									{
										radiobutton (tapGO);
									}
									
									tapbutton (tapGO.name);
								}
							}							
						}
						
						tapPendingGO = null;
					}
                }
            }			
		}
		else
		{
			if (Input.GetMouseButtonDown (0))
			{
				tapGO = checktap2 (Input.mousePosition);
				if (tapGO)
				{
					if(LayerMask.LayerToName(tapGO.layer )== "hud")
					{
						hilite (tapGO);
						
						tapPendingGO = tapGO;
					}
					else
					{
						tapPendingGO = null;
					}
				}
			}
			
			if (Input.GetMouseButtonUp (0))
			{
				loliteButtons ();
				tapGO = checktap2 (Input.mousePosition);
				if (tapGO)
				{
					if (LayerMask.LayerToName(tapGO.layer) == "hud")
					{
						if (tapPendingGO == tapGO)
						{
							print( "mouse TAP =" + tapGO.name);
							if (tapGO.tag == "hudcheckbox")
							{
								checkbox (tapGO);
							}
							
							
							if (tapGO.tag == "hudradiobutton")
							{
								radiobutton (tapGO);
							}
							
							tapbutton (tapGO.name);
						}
					}
				}
				
				tapPendingGO = null;
			}
		}
	}
	
	/// <summary>
	/// The hudCheckbox component on the tapped object handles its own toggle; saveSettings reads
	/// the result later.
	/// </summary>
	private void checkbox (GameObject theCheckbox)
	{
		theCheckbox.GetComponent<hudCheckbox>().click();
	}
	
	/// <summary>
	/// A radio group keeps its hudRadiobutton on the parent, which is told which child was clicked.
	/// </summary>
	private void radiobutton (GameObject theRadiobutton)
	{
		print ("menu...click radio button...");
		theRadiobutton.transform.parent.GetComponent<hudRadiobutton>().click(theRadiobutton);
	}
		
	/// <summary>
	/// Fire buttons need a double tap within doubleTapTime seconds, while other HUD buttons act on
	/// release.
	/// </summary>
	private void getButtonClickMulti ()
	{
		// Expires a pending first tap once its deadline has passed.
		if (Time.time > doubleTapCountLeft) 
		{
			doubleTapPendingLeft = false;
		}
		
		if (Time.time > doubleTapCountRight) 
		{
			doubleTapPendingRight = false;
		}
		
		//double tap firing system
		if (platform == "android")
		{
            if (Input.touchCount > 0) 
			{
                foreach (Touch t in Input.touches) 
				{
                    if (t.phase == TouchPhase.Began)
					{
						tapGO = checktap2 (t.position);
						if (tapGO)
						{
							if(LayerMask.LayerToName(tapGO.layer )== "hud")
							{
								hilite (tapGO);
							}
							
							// A first tap arms the tube and a second tap before the deadline fires
							// and disarms it.
							if (tapGO.name == "hudbtnFireLeft")
							{
								if (doubleTapPendingLeft)
								{
									doubleTapPendingLeft = false;
									doubleTapCountLeft = 0f;
									lolite (tapGO);
									
									tapbutton (tapGO.name);
								}
								else
								{
									doubleTapPendingLeft = true;
									doubleTapCountLeft = Time.time + doubleTapTime;
								}
							}
							
							if (tapGO.name == "hudbtnFireRight")
							{
								if (doubleTapPendingRight)
								{
									doubleTapPendingRight = false;
									doubleTapCountRight = 0f;
									lolite (tapGO);
									
									tapbutton (tapGO.name);	
								}
								else
								{
									doubleTapPendingRight = true;
									doubleTapCountRight = Time.time + doubleTapTime;
								}
							}
						}
					}
					else if (t.phase == TouchPhase.Ended)
					{
						tapGO = checktap2 (t.position);
						if (tapGO)
						{
							if(LayerMask.LayerToName(tapGO.layer )== "hud")
							{
								lolite (tapGO);
								
								if (tapGO.name != "hudbtnFireLeft" && tapGO.name != "hudbtnFireRight")
								{
									tapbutton (tapGO.name);
								}
							}							
						}
					}
                }
            }			
		}
		else
		{
			
			
			if (Input.GetMouseButtonDown (0))
			{
				tapGO = checktap2 (Input.mousePosition);
				if (tapGO)
				{
					if(LayerMask.LayerToName(tapGO.layer )== "hud")
					{
						hilite (tapGO);
						
						if (tapGO.name == "hudbtnFireLeft")
						{
							if (doubleTapPendingLeft)
							{
								doubleTapPendingLeft = false;
								doubleTapCountLeft = Time.time;
								lolite (tapGO);
								
								tapbutton (tapGO.name);
							}
							else
							{
								doubleTapPendingLeft = true;
								doubleTapCountLeft = Time.time + doubleTapTime;
							}
						}
						
						if (tapGO.name == "hudbtnFireRight")
						{
							if (doubleTapPendingRight)
							{
								doubleTapPendingRight = false;
								doubleTapCountRight = Time.time;
								lolite (tapGO);
								
								tapbutton (tapGO.name);	
							}
							else
							{
								doubleTapPendingRight = true;
								doubleTapCountRight = Time.time + doubleTapTime;
							}
						}
					}
				}
			}
			
			if (Input.GetMouseButtonUp (0))
			{
				tapGO = checktap2 (Input.mousePosition);
				if (tapGO)
				{
					if(LayerMask.LayerToName(tapGO.layer )== "hud")
					{
						lolite (tapGO);
						
						if (tapGO.name != "hudbtnFireLeft" && tapGO.name != "hudbtnFireRight")
						{
							tapbutton (tapGO.name);
						}
					}
					
				}
			}
		}
		
	}
	
	/// <summary>
	/// The left tube fires a homing torpedo2 and needs a target; the right tube fires a torpedo1
	/// straight ahead. Cooldown and ammo are used only when a torpedo actually leaves.
	/// </summary>
	private void fireTorpedo (string tube)
	{
		// A tube still cooling down ignores the request.
		if (tube == "left" && coolDownLeft > 0)
		{
			return;
		}
		
		if (tube == "right" && coolDownRight > 0)
		{
			return;
		}
		print ("gamemanager.fireTorpedo " + tube);
		
		if (tube == "left")
		{
			if (PlayerManager.instance.torpedo2 <= 0)
			{
				return;
			}

			// The periscope target wins; otherwise getHomingTarget picks the nearest object in
			// range, or returns an empty string.
			string foundtarget = string.Empty;

			//search for scope item first...!
			if (periscopeTarget != null)
			{
				foundtarget = periscopeTarget.name;
			}
			else
			{
				foundtarget = getHomingTarget();
			}
				
			// Without a target the homing shot is skipped and no ammo is spent.
			if (foundtarget != string.Empty)
			{
				print( "homing target=" + foundtarget);
				MissileMan.instance.playerFireTorpedo (
					"playerTorpedo"
					, "torpedo2"
					, subFirePointLeft.transform.position
					, player.transform.rotation
					, PhotonNetwork.player.ID
					, torpedoForce
					, foundtarget
				);
				
				PlayerManager.instance.useTorpedo2();

				// Cooldown is per tube, so the two tubes can fire on the same frame.
				coolDownLeft = torpedoCoolDown;
			}	
			else
			{
				print( "no homing target........");
			}
			
			
		}
		else
		{
			// The right tube checks its own ammo count before firing.
			if (PlayerManager.instance.torpedo1 <= 0)
			{
				return;
			}
		
			print( "missileman=" + MissileMan.instance + " player=" + player + " firepoint=" + subFirePointRight + " id=" + PhotonNetwork.player.ID);
			MissileMan.instance.playerFireTorpedo (
				"playerTorpedo"
				, "torpedo1"
				, subFirePointRight.transform.position
				, player.transform.rotation
				, PhotonNetwork.player.ID
				, torpedoForce
				, string.Empty
			);
			
			PlayerManager.instance.useTorpedo1();
			coolDownRight = torpedoCoolDown;
		}
	}
	
	
	/// <summary>
	/// Fades a button to the dim colour over 2 seconds.
	/// </summary>
	private void loliteButtonTween (GameObject btn)
	{
		LeanTween.color (btn, loliteButtonColor, 2f);
	}

	/// <summary>
	/// Moves the camera into the sub's periscope view: it detaches the smooth follow, parents the
	/// camera to the sub, narrows the view to 50 degrees, and starts the aiming loop.
	/// </summary>
	private void showPeriscope()
	{
		subMode = "periscope";
		periscopeAimer.active = false;
		
		hudPeriscope.active = true;
		hudNonPeriscopeButtons.active = false;
		
		smoothfollow.target = null;
		
		// Once parented, the camera turns with the sub without any follow script.
		cameraMain.transform.parent = player.transform;
		cameraMain.transform.rotation = player.transform.rotation;
		// The local offset (0, 1.2, 2.3) places the view above and ahead of the sub's origin.
		cameraMain.transform.localPosition = new Vector3 (0f, 1.2f, 2.3f);
		
		cameraMain.fieldOfView = 50f;
		
		StartCoroutine ("periscopeRaycast");
	}
	
	/// <summary>
	/// Undoes showPeriscope: stops aiming, restores a 60 degree view, gives the camera back to the
	/// smooth follow, and clears any target.
	/// </summary>
	private void hidePeriscope()
	{
		StopCoroutine ("periscopeRaycast");
		
		subMode = "normal";
		periscopeActive = false;
		hudPeriscope.active = false;
		hudNonPeriscopeButtons.active = true;
		
		cameraMain.fieldOfView = 60f;
		cameraMain.transform.parent = null;
		smoothfollow.target = player.transform;
		
		periscopeText.text = string.Empty;
		periscopeTarget = null;
		periscopeSub.active = false;
	}
		
	/// <summary>
	/// Switches between the two views based on subMode; it leaves periscopeActive as it is.
	/// </summary>
	private void togglePeriscope2()
	{
		if (subMode == "periscope")
		{
			StopCoroutine ("periscopeRaycast");
			
			subMode = "normal";
			hudPeriscope.active = false;
			hudNonPeriscopeButtons.active = true;
			
			cameraMain.fieldOfView = 60f;
			cameraMain.transform.parent = null;
			smoothfollow.target = player.transform;
			
			periscopeText.text = string.Empty;
			periscopeTarget = null;
			periscopeSub.active = false;
		}
		else
		{
			subMode = "periscope";
			periscopeAimer.active = false;
			
			hudPeriscope.active = true;
			hudNonPeriscopeButtons.active = false;
			
			smoothfollow.target = null;
			
			cameraMain.transform.parent = player.transform;
			cameraMain.transform.rotation = player.transform.rotation;
			cameraMain.transform.localPosition = new Vector3 (0f, 1.2f, 2.3f);
			
			cameraMain.fieldOfView = 50f;
			
			StartCoroutine ("periscopeRaycast");
		}
	}
	
	/// <summary>
	/// Only the main camera is switched here; "periscope" just turns it off.
	/// </summary>
	private void switchcams (string thecam)
	{
		switch (thecam)
		{
		case "main":
			cameraMain.gameObject.active = true;
			break;
		case "periscope":
			cameraMain.gameObject.active = false;
			break;
		}
	}
	
	/// <summary>
	/// Keeps the above-water fog on the camera's x and z at y 0, and keeps the sound listener on
	/// the sub.
	/// </summary>
	private void moveStuff()
	{
		if (!underwater) 
		{
			// Updated only above water, since setUnderwaterStuff and setFog hide this fog
			// underwater.
			outsideFog.transform.position = cameraMain.transform.position;
			outsideFog.transform.position = new Vector3(outsideFog.transform.position.x, 0, outsideFog.transform.position.z);
		}
		
		SoundManagerListener.transform.position = tr.position;
	}
	
	/// <summary>
	/// Cycles the zoom from 1 to 5: the field of view steps 50, 34, 26, 18, 10, then back to 50.
	/// </summary>
	private void zoomPeriscope()
	{
		periscopeZoom++;
		
		if (periscopeZoom > 5)
		{
			periscopeZoom = 1;
		}
		
		if (periscopeZoom == 1)
		{
			cameraMain.fieldOfView = 50f;
		}
		else
		{
			// Example: step 3 gives 50 - 24 = 26 degrees.
			cameraMain.fieldOfView = 50 - (periscopeZoom * 8);
		}
		
		// Higher zoom plays the click at a higher pitch: step 5 gives 0.8 + 5/30, about 0.97.
		SoundManager.instance.playSound ("zoomPeriscope", Vector3.zero, 0.8f + (periscopeZoom / 30f), 0.4f, false, null);	
	}
	
	/// <summary>
	/// Casts up to 1000 units from the left fire point along its forward direction against
	/// periscopeAimAtLayers; a hit names the target, a miss clears it.
	/// </summary>
	private void checkAimer ()
	{
		RaycastHit hit;
		Vector3 fwd = subFirePointLeft.transform.TransformDirection (Vector3.forward) * 1000f;

		// The length of fwd does not matter here; the 1000 distance argument limits the ray.
		if(Physics.Raycast(subFirePointLeft.transform.position, fwd, out hit, 1000f, periscopeAimAtLayers))
		{
			periscopeAimer.active = true;
			showPeriscopeText (hit.collider.gameObject);
		}
		else
		{
			periscopeAimer.active = false;
			periscopeText.text = "- - -";
			periscopeTarget = null;
			periscopeSub.active = false;
		}
	}

	/// <summary>
	/// Waits periscopeRaycastFrequency seconds, aims, then starts itself again by name, so
	/// StopCoroutine("periscopeRaycast") ends the chain.
	/// </summary>
	private IEnumerator periscopeRaycast() 
	{
		yield return new WaitForSeconds (periscopeRaycastFrequency);
		
		checkAimer ();
		
		// The restart is by string name, which is what lets the by-name StopCoroutine calls find
		// it.
		StartCoroutine ("periscopeRaycast");
	}
	
	/// <summary>
	/// Tracks the camera crossing the water line. Sounds and depth lighting are set on every call,
	/// while fog, colours and particles change only on the frame of a crossing.
	/// </summary>
	private void setUnderwaterStuff()
	{
		// showunder and showabove mark only the frame of a crossing, so setFog and setColors run
		// once per crossing.
		showunder = showabove = false;
		if (cameraMain.transform.position.y < cameraWaterLevel)
		{
			SoundManager.instance.stopSoundEffects ("surface");
			SoundManager.instance.playSoundEffects ("underwater", 0.8f, 0);
			setUnderwaterColors ();
			
			// underwater still holds last frame's side here, so this is true only on the frame the
			// camera goes below.
			if (!underwater)
			{
				showunder = true;
			}
		}
		
		if (cameraMain.transform.position.y >= cameraWaterLevel)
		{
			SoundManager.instance.stopSoundEffects ("underwater");
			SoundManager.instance.playSoundEffects ("surface", 0.2f, 0);
			if (underwater)
			{
				showabove = true;
			}
		}
		
		if (showunder)
		{
			underwater = true;
			if (showWaterParticles)
			{
				waterParticles.active = true;
			}
			
			setFog ();
			setColors ();
		}
		
		if (showabove)
		{
			underwater = false;
			waterParticles.active = false;
			waterRays.active = false;
			
			setFog ();
			setColors ();
		}
		
		// Above water the outside fog is turned on only when showOutsideFog is set; below water it
		// is always hidden.
		if (underwater == false)
		{
			if (showOutsideFog)
			{
				outsideFog.active = true;
			}
		}
		else
		{
			outsideFog.active = false;
			
			if (WeatherManager.instance.dayTime)
			{
				if (showWaterRays)
				{
					// Light rays show by day only within 15 units of the surface.
					if (tr.position.y > -15f)
					{
						waterRays.active = true;
						waterRays.transform.position = new Vector3(waterRays.transform.position.x, 0, waterRays.transform.position.z); 
					}
					else
					{
						waterRays.active = false;
					}	
				}
			}
		}
	}
	
	/// <summary>
	/// Dims the main light with depth: 1 - |y|/100, kept between 0.1 and 1.
	/// </summary>
	private void setUnderwaterColors()
	{
		// Example: y -30 gives 0.7; y -95 gives 0.05, which is raised to 0.1.
		lightMain.intensity = Mathf.Clamp (1-Mathf.Abs(tr.position.y)/100, 0.1f, 1f);
	}
	
	/// <summary>
	/// Sets light strength, camera background and fog colour for day or night, above or below
	/// water. The background matching the fog hides where the far clip cuts the scene off.
	/// </summary>
	private void setColors ()
	{
		if (WeatherManager.instance.dayTime)
		{
			if (underwater)
			{
				lightMain.intensity = 0.8f;
				cameraMain.backgroundColor = seacolor;
				RenderSettings.fogColor = seacolor;
			}
			else
			{
				lightMain.intensity = 1f;
				cameraMain.backgroundColor = skycolor;
				RenderSettings.fogColor = skycolor;
			}
		}
		else
		{
			if (underwater)
			{
				lightMain.intensity = 0.6f;
				cameraMain.backgroundColor = nightSeacolor;
				RenderSettings.fogColor = nightSeacolor;
				RenderSettings.ambientLight = new Color (0.2f, 0.2f, 0.2f, 1f);
			}
			else
			{
				cameraMain.backgroundColor = nightSkycolor;
				RenderSettings.fogColor = nightSkycolor;
				lightMain.intensity = 0.8f;
				RenderSettings.ambientLight = new Color (0.2f, 0.2f, 0.2f, 1f);
			}
		}
	}

	private void testSound()
	{
	}
	
	/// <summary>
	/// Tips the sub over and lets it fall with the stabiliser and wakes off.
	/// </summary>
	private void testDead()
	{
		gameState="dying";
		player.GetComponent<ShipStabilzer>().enabled = false;
		player.GetComponent<subWakes>().enabled = false;
		
		// Physics.gravity is global, so every Rigidbody in the scene feels this until it is
		// changed back.
		Physics.gravity = new Vector3(-0.1f, -1f, 0);
		
		tr.eulerAngles = new Vector3(tr.eulerAngles.x + 30, tr.eulerAngles.y, tr.eulerAngles.z);
		
		rb.AddForceAtPosition (new Vector3(1,0,0), tr.forward * 2, ForceMode.Force);
		
		rb.useGravity = true;
	}
	
	/// <summary>
	/// Swaps the water surface and underwater objects for day or night, sets the far mist's alpha,
	/// and swaps the ice wake material. It needs a spawned player with a "subWake/wakeMainIce"
	/// child.
	/// </summary>
	private void setDayNight ()
	{
		if (WeatherManager.instance.dayTime)
		{
			waterLQday.active = true;
			waterLQnight.active = false;
			
			waterUnderDayTime.active = true;
			waterUnderNightTime.active = false;
			
			// Color is a struct, so it is copied, edited and written back to the material.
			Color tempColor = mistFar.GetComponent<Renderer>().material.color;
			tempColor.a = 0.3f;
			mistFar.GetComponent<Renderer>().material.color = tempColor;
			
			// Path lookup under the sub; resetWeather waits for a player before calling this.
			Transform wake = player.transform.Find ("subWake/wakeMainIce");
			wake.GetComponent<ParticleSystem>().GetComponent<Renderer>().material = iceWakeDay;
		}
		else
		{
			waterLQnight.active = true;
			
			waterUnderDayTime.active = false;
			waterUnderNightTime.active = true;
			
			waterLQday.active = false;
			
			Color tempColor = mistFar.GetComponent<Renderer>().material.color;
			tempColor.a = 0.2f;
			mistFar.GetComponent<Renderer>().material.color = tempColor;
			
			Transform wake = player.transform.Find ("subWake/wakeMainIce");
			wake.GetComponent<ParticleSystem>().GetComponent<Renderer>().material = iceWakeNight;
		}
	}
	
	/// <summary>
	/// Sets fog distances for the four day/night and water cases and matches the camera's far clip
	/// to where the fog becomes solid, plus a margin.
	/// </summary>
	private void setFog()
	{
        if (underwater)
        {
			
			if (WeatherManager.instance.dayTime)
			{
				RenderSettings.fogStartDistance = -33;
				RenderSettings.fogEndDistance =  333;
			}
			else
			{
				RenderSettings.fogStartDistance = -22;
				RenderSettings.fogEndDistance =  111;
			}
			
			
			// Linear fog is solid at its end distance; the exponential modes derive the distance
			// from fogDensity with a fixed log term.
			if (RenderSettings.fogMode == FogMode.Linear)
			{
				camclip = RenderSettings.fogEndDistance;
			}
			else if (RenderSettings.fogMode == FogMode.Exponential)
			{
				camclip = (Mathf.Log(526.3158f))/RenderSettings.fogDensity;
			}
			else if (RenderSettings.fogMode == FogMode.ExponentialSquared)
			{
				camclip = Mathf.Sqrt((Mathf.Log(526.3158f)))/RenderSettings.fogDensity;
			}    
			
			
			// Example: underwater by day with linear fog, 333 + 5 gives a far clip of 338.
			camclip += 5;
			
			cameraMain.farClipPlane = camclip;
			outsideFogMainCamera.active = false;
			outsideFog.active = false;
        }
		else
		{
			if (WeatherManager.instance.dayTime)
			{
				RenderSettings.fogStartDistance = 11;
        		RenderSettings.fogEndDistance = 444;
			}
			else
			{
				RenderSettings.fogStartDistance = -11;
        		RenderSettings.fogEndDistance = 444;
			}
			
            // Above water the linear end is 444 in both day and night, so the far clip comes to
            // 454.
            if (RenderSettings.fogMode == FogMode.Linear)
            {
                camclip = RenderSettings.fogEndDistance;
            }
            else if (RenderSettings.fogMode == FogMode.Exponential)
            {
                camclip = (Mathf.Log(526.3158f)) / RenderSettings.fogDensity;
            }
            else if (RenderSettings.fogMode == FogMode.ExponentialSquared)
            {
                camclip = Mathf.Sqrt((Mathf.Log(526.3158f))) / RenderSettings.fogDensity;
            }
			
			// Both branches add the same 10.
			if (WeatherManager.instance.dayTime)
			{
				camclip += 10;
			}
			else
			{
				camclip += 10;
			}
			
            cameraMain.farClipPlane = camclip;
			outsideFogMainCamera.active = true;
			outsideFog.active = true;
		}
	}
	
	/// <summary>
	/// Picks high or low quality water and terrain detail density from the HQ field.
	/// </summary>
	private void setQuality ()
	{
		if (HQ)
		{
			waterHQ.active = true;
			waterLQ.active = false;
			
			Terrain.activeTerrain.detailObjectDensity = 0.2f;
		}
		else
		{
			waterHQ.active = false;
			waterLQ.active = true;
			
			Terrain.activeTerrain.detailObjectDensity = 0.1f;
		}
	}
	
	/// <summary>
	/// Flips hfog and asks WeatherManager for the matching fog style.
	/// </summary>
	private void showFog()
	{
		hfog = !hfog;
		
		if (hfog)
		{
			WeatherManager.instance.setFogStyle("heavyFog");
		}
		else
		{
			WeatherManager.instance.setFogStyle("noMistNoFog");
		}
	}
	
	/// <summary>
	/// Highlights by turning on the button's renderer; untagged objects are never lit.
	/// </summary>
	private void hilite(GameObject btn)
	{
		if (btn.tag != "Untagged")
		{
			btn.GetComponent<Renderer>().enabled = true;
		}
	}
	
	private void lolite(GameObject btn)
	{
		btn.GetComponent<Renderer>().enabled = false;
	}
	
	/// <summary>
	/// Turns off the highlight renderer of every button, checkbox and radio button cached at setup.
	/// </summary>
	private void loliteButtons()
	{
		foreach ( GameObject btn in hudButtons)
		{
			btn.GetComponent<Renderer>().enabled = false;
		}
		
		foreach ( GameObject btn in hudCheckboxes)
		{
			btn.GetComponent<Renderer>().enabled = false;
		}
		
		foreach ( GameObject btn in hudRadioButtons)
		{
			btn.GetComponent<Renderer>().enabled = false;
		}
	}
	
	/// <summary>
	/// Marks a modal screen as open and shows it. The style is set to "none" just before the
	/// switch.
	/// </summary>
	private void showScreen (GameObject thescreen)
	{
		modalScreens = true;
		
		aa.instance.ppHudAnimationStyle = "none";
		
		switch (aa.instance.ppHudAnimationStyle)
		{	
		case "none":
			thescreen.active = true;
			// The death screen fades its banner in over 2 seconds and keeps time running; other
			// screens freeze time when freezeTimeOnMenus is set.
			if (thescreen == hudscreenDead)
			{
				LeanTween.alpha (hudbDead, 1, 2);
			}
			else
			{
				freezeTime ();
			}
			break;
		
		case "zoomRotateY":
			Time.timeScale = 1f;
			LeanTween.moveY (thescreen, -50, 0.001f);
			thescreen.active = true;
			LeanTween.moveY (thescreen, 0, 0.25f);
			LeanTween.rotateY (thescreen, 720, 0.25f).setOnComplete (freezeTime);
			break;
			
		case "scaleUp":
			Time.timeScale = 1f;
			LeanTween.scale (thescreen, new Vector3(0.1f, 0.1f, 0.1f), 0.001f);
			thescreen.active = true;
			
			LeanTween.scale (thescreen, new Vector3(1f, 1f, 1f), 0.25f).setEase (LeanTweenType.easeOutQuad).setOnComplete (freezeTime);
			break;
		}
	}
	
	
	/// <summary>
	/// Closes a modal screen by putting time back to normal speed and returning to "playing";
	/// returnToPlay's setgameState also hides the screen.
	/// </summary>
	private void hideScreen (GameObject thescreen)
	{
		Time.timeScale = 1f;
		
		switch (aa.instance.ppHudAnimationStyle)
		{
		case "none":
			returnToPlay ();
			break;
		case "zoomRotateY":
			LeanTween.moveY (thescreen, -50, 0.25f);
			LeanTween.rotateY (thescreen, -720, 0.25f).setOnComplete (returnToPlay);
			break;
			
		case "scaleUp":
			LeanTween.scale (thescreen, new Vector3(0.1f, 0.1f, 0.1f), 0.25f).setOnComplete (returnToPlay);
			break;
		}
	}
	
	/// <summary>
	/// Used as a tween completion callback, which needs a method without arguments.
	/// </summary>
	private void returnToPlay ()
	{
		setgameState ("playing");
	}
	
	/// <summary>
	/// With ppsubSpeed 1: forward 150 becomes 300, dive 80 becomes 120, and rotate 25 becomes 37.5.
	/// </summary>
	private void setSubSpeed ()
	{
		if (aa.instance.ppsubSpeed == 1) //high sub speed
		{
			forwardSpeed *= 2f;
			diveSpeed *= 1.5f;
			rotateSpeed *= 1.5f;
		}
	}
		
	/// <summary>
	/// Places the radar camera above the main camera at radarHeight, turned to the sub's heading
	/// only, at most once every timeRadar seconds while radar is on.
	/// </summary>
	private void showRadar()
	{
		if (radar)
		{
			
			if (Time.time > timeRadarCount)
			{
				// Yaw only, so pitch and roll of the sub do not tilt the radar view.
				Quaternion rotation = Quaternion.Euler(0, tr.rotation.eulerAngles.y, 0);
				cameraRadar.transform.rotation = rotation;
				
				cameraRadar.transform.position = new Vector3(cameraMain.transform.position.x, radarHeight, cameraMain.transform.position.z);
				

				cameraRadar.active = true;
				
				timeRadarCount = Time.time + timeRadar;
			}		
		}
		else
		{
			cameraRadar.active = false;
			// Resetting the timer lets the next switch-on place the camera at once.
			timeRadarCount = 0;
		}
	}
	
	/// <summary>
	/// Measures the distance under the sub at most once every depthCheckTime seconds; a miss keeps
	/// the old value.
	/// </summary>
	private void checkDepth () 
	{
		if (Time.time > depthCheckTimeCount)
		{
			// 1 << 8 selects only layer 8.
			int layerMask = 1 << 8;
			
			depthCheckTimeCount = Time.time + depthCheckTime;
			RaycastHit hit;
			// The ray follows the sub's own down direction, so a pitched sub measures at an angle.
			Vector3 fwd = tr.TransformDirection (-Vector3.up) * 1000f;
			if(Physics.Raycast(tr.position, fwd, out hit, 1000f, layerMask))
			{
				depthToBottom = hit.distance;
			}
		}
	}
	
	/// <summary>
	/// Sets each checkbox from its saved value, matched by object name; boxes with other names are
	/// left alone.
	/// </summary>
	private void initSettingsScreen ()
	{
		//set radio buttons
		foreach ( GameObject btn in hudCheckboxes)
		{
			if (btn.name == "cbGraphicsQuality" )
			{
				btn.GetComponent<hudCheckbox>().setChecked (aa.instance.ppgraphicsQuality);
			}
			
			if (btn.name == "cbGuagesOn" )
			{
				btn.GetComponent<hudCheckbox>().setChecked (aa.instance.ppguagesOn);
			}
			
			if (btn.name == "cbHudOn" )
			{
				btn.GetComponent<hudCheckbox>().setChecked (aa.instance.pphudOn);
			}
			
			if (btn.name == "cbWeaponsOn" )
			{
				btn.GetComponent<hudCheckbox>().setChecked (aa.instance.ppweaponsOn);
			}
			
			if (btn.name == "cbSoundOn" )
			{
				btn.GetComponent<hudCheckbox>().setChecked (aa.instance.ppsoundOn);
			}
		}
		
	}
	
	/// <summary>
	/// Writes each named checkbox back as 1 or 0, then applies and saves the settings.
	/// </summary>
	private void saveSettings ()
	{
		//cycle through checkboxes and save states
		foreach ( GameObject btn in hudCheckboxes)
		{
			if (btn.name == "cbGraphicsQuality" )
			{
				if (btn.GetComponent<hudCheckbox>().isChecked)
				{
					aa.instance.ppgraphicsQuality = 1;
				}
				else
				{
					aa.instance.ppgraphicsQuality = 0;
				}
				
				print ("aa.instance.ppgraphicsQuality=" + aa.instance.ppgraphicsQuality);
			}
			
			if (btn.name == "cbGuagesOn" )
			{
				if (btn.GetComponent<hudCheckbox>().isChecked)
				{
					aa.instance.ppguagesOn = 1;
				}
				else
				{
					aa.instance.ppguagesOn = 0;
				}
			}
			
			if (btn.name == "cbHudOn" )
			{
				
				if (btn.GetComponent<hudCheckbox>().isChecked)
				{
					aa.instance.pphudOn = 1;
				}
				else
				{
					aa.instance.pphudOn = 0;
				}
				
				print ("aa.instance.pphudOn=" + aa.instance.pphudOn);
			}
			
			if (btn.name == "cbWeaponsOn" )
			{
				if (btn.GetComponent<hudCheckbox>().isChecked)
				{
					aa.instance.ppweaponsOn = 1;
				}
				else
				{
					aa.instance.ppweaponsOn = 0;
				}
				
				print ("aa.instance.ppweaponsOn=" + aa.instance.ppweaponsOn);
			}
			
			if (btn.name == "cbSoundOn" )
			{
				if (btn.GetComponent<hudCheckbox>().isChecked)
				{
					aa.instance.ppsoundOn = 1;
				}
				else
				{
					aa.instance.ppsoundOn = 0;
				}
			}
		}
		
		applySettings ();
	}
	
	
	/// <summary>
	/// Applies saved quality and HUD settings, saves prefs, and then refreshes the weather look.
	/// </summary>
	private void applySettings ()
	{
		print ("applying settings");
		if (aa.instance.ppgraphicsQuality == 1)
		{
			waterHQ.active = true;
			waterLQ.active = false;
			
			Terrain.activeTerrain.detailObjectDensity = 0.2f;
		}
		else
		{
			waterHQ.active = false;
			waterLQ.active = true;
			
			Terrain.activeTerrain.detailObjectDensity = 0.1f;
		}
		
		if (aa.instance.ppguagesOn == 1)
		{
			 hudGui.active = true;
		}
		else
		{
			hudGui.active = false;
		}

		// Turning the HUD off also forces gauges and weapons off in the saved settings.
		if (aa.instance.pphudOn == 1)
		{
			hudControls.active = true;
		}
		else
		{
			hudControls.active = false;
			hudGui.active = false;
			aa.instance.ppguagesOn = 0;
			aa.instance.ppweaponsOn = 0;
		}
		// showHudGui follows the saved gauges setting, so setgameState("playing") and showHud
		// respect it.
		showHudGui = aa.instance.ppguagesOn == 1;
		
		if (aa.instance.ppweaponsOn == 1)
		{
			hudFireLeft.active = true;
			hudFireRight.active = true;
		}
		else
		{
			hudFireLeft.active = false;
			hudFireRight.active = false;
		}
		
		// Saves after every apply, including the one at session setup.
		aa.instance.savePlayerPrefs();
	
		setDayNight ();
		setFog ();
		setColors ();
	}
	
	/// <summary>
	/// Test speeds when fastTest is set; otherwise plain defaults of 150, 22 and 80.
	/// </summary>
	private void setFast()
	{
		if (fastTest)
		{
			forwardSpeed = 1111f;
			rotateSpeed = 44f;
			diveSpeed = 5555f;
		}
		else
		{
			forwardSpeed = 150f;
			rotateSpeed = 22f;
			diveSpeed = 80f;
		}
	}
	
	/// <summary>
	/// Stores the player state; "dead" also switches the game state to show the death screen.
	/// </summary>
	public void setPlayerState (string thestate)
	{
		playerState = thestate;
		if (playerState == "dead")
		{
			setgameState ("dead");
		}
	}
	
	public void StopSalvage ()
	{
		hudSalvage.active = false;
	}
	
	/// <summary>
	/// Shows the salvage bar at (salvageCount + 1) tenths of full width; getSalvage is not read.
	/// </summary>
	public void ShowSalvage (int salvageCount, string getSalvage)
	{
		hudSalvage.active = true;
		// Example: a count of 4 gives a width of 0.5 and a count of 9 gives 1.0.
		hudSalvageBar.transform.localScale = new Vector3( (salvageCount + 1) / 10f, 1, 1);
	}
	
	/// <summary>
	/// Clears salvage left from an earlier session and activates the ship objects already in the
	/// scene.
	/// </summary>
	void initShips ()
	{
		//remove all old salvage!!!
		GameObject[] gosalvage = GameObject.FindGameObjectsWithTag ("salvage");
		// Salvage goes back to the pool instead of being destroyed, so it can be reused.
		foreach (GameObject ss in gosalvage)
		{
			ObjectPoolManager.DestroyPooled (ss);
		}
		
		//local stuff created in shipnetwork
		GameObject[] networkShips = GameObject.FindGameObjectsWithTag("shipNetwork");
		print ("creating local network NPOs..." + networkShips.Length);
		// Each ship tagged "shipNetwork" must carry a networkShip component.
		foreach (GameObject ship in networkShips)
		{	
			ship.GetComponent<networkShip>().activate ();

		}
	}
	
	/// <summary>
	/// Saves the sub's info at once, then shows the death screen a second later.
	/// </summary>
	public void youAreDead ()
	{
		PlayerManager.instance.setSavedSubInfo ();
		
		print ("!!!!!! PLAYER ID" + PhotonNetwork.player.ID + " IS DEAD !!!!!!!!!!!!");
		StartCoroutine ("showDead");
	}
	
	/// <summary>
	/// The one second delay lets the death play out before the screen changes.
	/// </summary>
	private IEnumerator showDead ()
	{
		print ("xxxxxxxxxxxxxxx corutine dead");
		yield return new WaitForSeconds (1f);
		setgameState ("dead");
		
		// Sets the Time.time at which the dead timer runs out.
		deadTimeCount = Time.time + deadTime;
	}
	
	/// <summary>
	/// Any collider the HUD camera ray hits counts as a tap here, without a layer check; tapbutton
	/// ignores names it does not know.
	/// </summary>
	private bool tappedButton (Vector2 pos)
	{
		
		tapGO = checktap2 (pos);
		if (tapGO)
		{
				tapbutton (tapGO.name);
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Keyboard axes set the move values first; a held mouse button then replaces them with
	/// on-screen pad steering. The left half of the screen steers and drives, and the right half
	/// dives.
	/// </summary>
	private void getInputWeb()
	{
		moveleftright = Input.GetAxis ("Horizontal");
		moveforwardreverse = Input.GetAxis ("Vertical");
        moveupdown = Input.GetAxis ("Dive");
		
			//TRANSIENT MOUSE CONTROLS - BTN RELEASE
		if (Input.GetMouseButtonDown (0))
        {
			// A press both triggers any button under it and starts a steering pad at that point.
			didTapButton = tappedButton (Input.mousePosition);
		}
		
		if (Input.GetMouseButtonDown (0))
		{
			// The pad outline and knob jump to the press point, which becomes the steering centre.
			if (Input.mousePosition.x < Screen.width/2)
			{
				showSteeringLeft ();
				outlinePosLeft = cameraHud.ScreenToWorldPoint (Input.mousePosition);
				outlinePosLeft.z = steerLeftOutline.transform.position.z;
				steerLeftOutline.transform.position = outlinePosLeft;
				
				outlinePosLeft.z = steerLeftPad.transform.position.z;
				steerLeftPad.transform.position = outlinePosLeft;
			}
			if (Input.mousePosition.x >= Screen.width/2)
			{
				showSteeringRight ();
				outlinePosRight = cameraHud.ScreenToWorldPoint (Input.mousePosition);
				outlinePosRight.z = steerRightOutline.transform.position.z;
				steerRightOutline.transform.position = outlinePosRight;
				
				outlinePosRight.z = steerRightPad.transform.position.z;
				steerRightPad.transform.position = outlinePosRight;
			}
		}
		
		
		if (Input.GetMouseButton (0))
        {
			if (Input.mousePosition.x < Screen.width/2)
			{
				//LEFT STEERING
				Vector3 dragPos = cameraHud.ScreenToWorldPoint (Input.mousePosition);
				dragPos.z = steerLeftPad.transform.position.z;
				
				// The drag is measured from the press point and limited to 1.5 units.
				Vector3 distanceFromOutline = dragPos - outlinePosLeft;
				// Dividing by 1.5 turns the offset into -1 to 1: dragging 0.75 up gives
				// moveforwardreverse 0.5.
				Vector3 tempPos = outlinePosLeft + Vector3.ClampMagnitude (distanceFromOutline, 1.5f);
				
				//get percentage for each axis
				moveforwardreverse = (tempPos.y - steerLeftOutline.transform.position.y) / 1.5f;
				moveleftright = (tempPos.x - steerLeftOutline.transform.position.x) / 1.5f;
				steerLeftPad.transform.position = Vector3.MoveTowards (steerLeftPad.transform.position, tempPos, 10f*Time.deltaTime);
			}
			
			if (Input.mousePosition.x >= Screen.width/2)
			{
				//RIGHT STEERING
				Vector3 dragPos = cameraHud.ScreenToWorldPoint (Input.mousePosition);
				dragPos.z = steerRightPad.transform.position.z;
				// Locking x keeps the right pad vertical, so it controls only dive and rise.
				dragPos.x = steerRightPad.transform.position.x;
				
				//compare touch to outline
				Vector3 distanceFromOutline = dragPos - steerRightOutline.transform.position;
				Vector3 tempPos = steerRightOutline.transform.position + Vector3.ClampMagnitude (distanceFromOutline, 1.5f);
				
				tempPos.z = steerRightPad.transform.position.z;
				
				//get percentage for each axis
				moveupdown = (tempPos.y - steerRightOutline.transform.position.y) / 1.5f;
				
				steerRightPad.transform.position = Vector3.MoveTowards (steerRightPad.transform.position, tempPos, 10f*Time.deltaTime);
			}
			
		}
		else
		{
			//MouseRecoil
			steerLeftPad.transform.position = Vector3.MoveTowards (steerLeftPad.transform.position, outlinePosLeft, 2f*Time.deltaTime);
			steerRightPad.transform.position = Vector3.MoveTowards (steerRightPad.transform.position, outlinePosRight, 2f*Time.deltaTime);
			
			// Releasing the mouse moves the knobs back toward their centres at 2 units per second
			// and hides the pads.
			hideSteeringLeft ();
			hideSteeringRight ();
		}
	}
	
	/// <summary>
	/// Touch version of getInputWeb: each finger claims the pad on the half where it landed, and
	/// only that finger's moves steer that pad.
	/// </summary>
	private void getInputAndroid()
	{
		if (Input.touchCount == 0)
		{
			return;
		}
		
		foreach (Touch t in Input.touches) 
		{
			if (t.phase == TouchPhase.Began)
			{
				// A new touch first tries the HUD buttons under it.
				didTapButton = tappedButton (t.position);
			}
			
			if (t.phase == TouchPhase.Began)
			{
				// The finger that lands on the left half becomes leftFingerId; a later left-half
				// touch takes the pad over.
				if (t.position.x < Screen.width/2)
				{
					showSteeringLeft ();
					leftFingerId = t.fingerId;
					outlinePosLeft = cameraHud.ScreenToWorldPoint (t.position);
					outlinePosLeft.z = steerLeftOutline.transform.position.z;
					steerLeftOutline.transform.position = outlinePosLeft;
					
					outlinePosLeft.z = steerLeftPad.transform.position.z;
					steerLeftPad.transform.position = outlinePosLeft;
				}
				if (t.position.x >= Screen.width/2)
				{
					rightFingerId = t.fingerId;
					showSteeringRight ();
					outlinePosRight = cameraHud.ScreenToWorldPoint (t.position);
					outlinePosRight.z = steerRightOutline.transform.position.z;
					steerRightOutline.transform.position = outlinePosRight;
					
					outlinePosRight.z = steerRightPad.transform.position.z;
					steerRightPad.transform.position = outlinePosRight;
				}
			}
			
			if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
			{	
				if (t.position.x < Screen.width/2 && leftFingerId == t.fingerId)
				{
					Vector3 dragPos = cameraHud.ScreenToWorldPoint (t.position);
					dragPos.z = steerLeftPad.transform.position.z;
					
					Vector3 distanceFromOutline = dragPos - outlinePosLeft;
					Vector3 tempPos = outlinePosLeft + Vector3.ClampMagnitude (distanceFromOutline, 1.5f);
					
					//get percentage for each axis
					moveforwardreverse = (tempPos.y - steerLeftOutline.transform.position.y) / 1.5f;
					moveleftright = (tempPos.x - steerLeftOutline.transform.position.x) / 1.5f;
					steerLeftPad.transform.position = Vector3.MoveTowards (steerLeftPad.transform.position, tempPos, 10f*Time.deltaTime);
				}
				
				// Right-pad moves track only the finger that began there, giving dive input from
				// 1.5 units of travel.
				if (t.position.x >= Screen.width/2 && rightFingerId == t.fingerId)

				{
					Vector3 dragPos = cameraHud.ScreenToWorldPoint (t.position);
					dragPos.z = steerRightPad.transform.position.z;
					// x is pinned to the knob, so sideways finger motion has no effect on the
					// right pad.
					dragPos.x = steerRightPad.transform.position.x;
					
					Vector3 distanceFromOutline = dragPos - steerRightOutline.transform.position;
					Vector3 tempPos = steerRightOutline.transform.position + Vector3.ClampMagnitude (distanceFromOutline, 1.5f);
					tempPos.z = steerRightPad.transform.position.z;
					
					//get percentage for each axis
					moveupdown = (tempPos.y - steerRightOutline.transform.position.y) / 1.5f;
					
					steerRightPad.transform.position = Vector3.MoveTowards (steerRightPad.transform.position, tempPos, 10f*Time.deltaTime);
				}
			}
			
			if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
			
			{
				// Only the finger that owns a pad hides it when lifted.
				if (leftFingerId == t.fingerId)
				{
					steerLeftPad.transform.position = Vector3.MoveTowards (steerLeftPad.transform.position, outlinePosLeft, 2f*Time.deltaTime);
					hideSteeringLeft ();
				}
				
				if (rightFingerId == t.fingerId)
				
				{
					steerRightPad.transform.position = Vector3.MoveTowards (steerRightPad.transform.position, outlinePosRight, 2f*Time.deltaTime);
					hideSteeringRight ();
				}
			}
		}
	}
	
	/// <summary>
	/// With animControls set, the pads fade in by alpha, cancelling any running fade; otherwise
	/// they are switched on.
	/// </summary>
	private void showSteeringLeft ()
	{
		if (animControls)
		{
			LeanTween.cancel (steerLeftOutline);
			LeanTween.cancel (steerLeftPad);
			LeanTween.alpha (steerLeftOutline, 1, 0.01f);
			LeanTween.alpha (steerLeftPad, 1, 0.01f);
		}
		else
		{
			steerLeftOutline.active = true;
			steerLeftPad.active = true;
		}
	}
	
	/// <summary>
	/// Fades the left pad out unless a tween is already running on it; without animControls it is
	/// switched off.
	/// </summary>
	private void hideSteeringLeft ()
	{
		if (animControls)
		{
			// Not restarting a running fade keeps repeated hide calls from resetting it.
			if (!LeanTween.isTweening(steerLeftOutline))
			{
				LeanTween.alpha (steerLeftOutline, 0, fadeControlTime);
			}
			
			if (!LeanTween.isTweening(steerLeftPad))
			{
				LeanTween.alpha (steerLeftPad, 0, fadeControlTime);
			}
		}
		else
		{
			steerLeftPad.active = false;
			steerLeftOutline.active = false;
		}
	}
	
	private void showSteeringRight ()
	{
		if (animControls)
		{
			LeanTween.cancel (steerRightOutline);
			LeanTween.cancel (steerRightPad);
			LeanTween.alpha (steerRightOutline, 1, 0.01f);
			LeanTween.alpha (steerRightPad, 1, 0.01f);
		}
		else
		{
			steerRightOutline.active = true;
			steerRightPad.active = true;
		}
	}
	
	private void hideSteeringRight ()
	{
		if (animControls)
		{
			if (!LeanTween.isTweening(steerRightOutline))
			{
				LeanTween.alpha (steerRightOutline, 0, fadeControlTime);
			}
			
			if (!LeanTween.isTweening(steerRightPad))
			{
				LeanTween.alpha (steerRightPad, 0, fadeControlTime);
			}	
		}
		else
		{
			steerRightPad.active = false;
			steerRightOutline.active = false;
		}
	}
	
	/// <summary>
	/// Finds the nearest collider within 300 units on periscopeAimAtLayers, skipping the player's
	/// own object, and returns its name, or an empty string when none qualifies.
	/// </summary>
	private string getHomingTarget ()
	{
		// The search is centred on the sub's position.
		Collider[] hitColliders  = Physics.OverlapSphere (player.transform.position, 300f, periscopeAimAtLayers);

		if (hitColliders.Length != 0)
		{
			
			float leastDist = 1000000f;
			GameObject goLeast = null;
			
			foreach (Collider hitCollider in hitColliders)
			{
				float chklen = Vector3.Distance (hitCollider.transform.position, player.transform.position);
				// 1000000 is larger than any distance inside the 300 unit sphere, so the first
				// valid collider always replaces it.
				if (chklen < leastDist && hitCollider.gameObject != player.gameObject)
				{
					leastDist = chklen;
					goLeast = hitCollider.gameObject;
				}
			}
			
			
			if (goLeast == null)
			{
				return string.Empty;
			}
			else
			{
				return goLeast.name;
			}
		}
		
		print ("no homing targets in layer shperecast...");
		return string.Empty;
	}
	
	/// <summary>
	/// Adds to the current boost, caps it at 400, and restarts the timer; boosts of 150, 150 and
	/// 150 give 150, 300, then 400.
	/// </summary>
	public void speedBoost (int boost)
	{
		speedBoostAmount += boost;
		
		// The cap limits forwardSpeed + speedBoostAmount in FixedUpdate to forwardSpeed + 400.
		if (speedBoostAmount > 400)
		{
			speedBoostAmount = 400;
		}
		
		// Each call moves the deadline, so the full boost lasts speedBoostTime after the latest
		// pickup.
		speedBoostTimeCount = Time.time + speedBoostTime;
		print ("MMMMMMMMMMMMMMMMMMMMMMMMMMM SPEED BOOST=" + speedBoostAmount);
	}
	
	private void speedBoostOff ()
	{
		speedBoostAmount = 0;
	}
	
	/// <summary>
	/// Reapplies fog, colours and day/night only once a sub exists, because setDayNight needs the
	/// sub's wake.
	/// </summary>
	public void resetWeather () 
	{
		if (player != null)
		{
			setFog ();
			setColors ();
			setDayNight ();
		}
	}
	
	/// <summary>
	/// Starts the all-subs purchase when none is under way; successPurchaseSpecial and
	/// failPurchaseSpecial clear IABpurchasing.
	/// </summary>
	private void purchaseSpecial ()
	{
		print ("ppppppppppppppp gamemanager.purchaseSpecial()");
		if (IABpurchasing == false)
		{
			// Sets the static callingProgram field to "gamemanager" before starting the purchase.
			SoomlaManager.callingProgram = "gamemanager";
			SoomlaManager.Me.PurchaseAllSubsWithAmmo ();
		}
	}
	
	/// <summary>
	/// Unlocks the subs and adds stored torpedoes and extras for subs 4 to 6, then saves.
	/// </summary>
	public void successPurchaseSpecial (string msg)
	{
		print ("purchase success special: allsubswithammo");
		
		SoundManager.instance.playSound ("purchaseSucceed", Vector3.zero, 1f, 1f, false, null);
		
		// Replaces the stored unlock value outright.
		aa.instance.ppsubsUnlocked = "123456";
		
		aa.instance.ppsub4_torp1 += 1000;
		aa.instance.ppsub4_torp2 += 500;
		aa.instance.ppsub4_extr1 = 1;
		aa.instance.ppsub4_extr2 = 0;
		
		aa.instance.ppsub5_torp1 += 1000;
		aa.instance.ppsub5_torp2 += 500;
		aa.instance.ppsub5_extr1 = 1;
		aa.instance.ppsub5_extr2 = 0;
		
		aa.instance.ppsub6_torp1 += 2000;
		aa.instance.ppsub6_torp2 += 1000;
		aa.instance.ppsub6_extr1 = 1;
		aa.instance.ppsub6_extr2 = 1;
		
		aa.instance.savePlayerPrefs ();
		
		IABpurchasing = false;
	}
	
	public void failPurchaseSpecial (string msg)
	{
		print ("ppppppppppppppppppp purchase special failure=" );
		print ("error=" + msg);
		IABpurchasing = false;
		
		SoundManager.instance.playSound ("purchaseFail", Vector3.zero, 1f, 1f, false, null);
	}
	
	private void purchase2000 ()
	{
		print ("ppppppppppppppp gamemanager.purchase2000()");
		if (IABpurchasing == false)
		{
			SoomlaManager.callingProgram = "gamemanager";
			SoomlaManager.Me.PurchaseTorpedoesStandardPack ();
		}
	}
	
	
	
	/// <summary>
	/// Adds 2000 standard torpedoes to the current sub's live count, then saves through
	/// PlayerManager and refreshes the HUD.
	/// </summary>
	public void successPurchase2000 (string msg)
	{
		print ("purchase success 2000");
		
		SoundManager.instance.playSound ("purchaseSucceed", Vector3.zero, 1f, 1f, false, null);
		
		// The live PlayerManager count changes first; setSavedSubInfo then writes it back to the
		// stored values.
		PlayerManager.instance.torpedo1 += 2000;
		PlayerManager.instance.setSavedSubInfo ();
		PlayerManager.instance.showHudTorpedos ();
		
		print ("xxx gamemanager purchase2000 aa.instance.torp1=" + aa.instance.ppsub1_torp1 
		+ " playermanager torp1="+ PlayerManager.instance.torpedo1);
		
		IABpurchasing = false;
	}
	
	public void failPurchase2000 (string msg)
	{
		print ("ppppppppppppppppppp purchase 2000 failure=" );
		print ("error=" + msg);
		IABpurchasing = false;
		
		SoundManager.instance.playSound ("purchaseFail", Vector3.zero, 1f, 1f, false, null);
	}
	
	private void purchase1000 ()
	{
		print ("ppppppppppppppp gamemanager.purchase1000()");
		if (IABpurchasing == false)
		{
			SoomlaManager.callingProgram = "gamemanager";
			SoomlaManager.Me.PurchaseTorpedoesHomingPack ();
		}
	}
	
	
	public void successPurchase1000 (string msg)
	{
		print ("purchase success 1000");
		
		SoundManager.instance.playSound ("purchaseSucceed", Vector3.zero, 1f, 1f, false, null);
		
		PlayerManager.instance.torpedo2 += 1000;
		PlayerManager.instance.setSavedSubInfo ();
		PlayerManager.instance.showHudTorpedos ();
		
		IABpurchasing = false;
	}
	
	public void failPurchase1000 (string msg)
	{
		print ("ppppppppppppppppppp purchase 1000 failure=" );
		print ("error=" + msg);
		IABpurchasing = false;
		
		SoundManager.instance.playSound ("purchaseFail", Vector3.zero, 1f, 1f, false, null);
	}
	
	/// <summary>
	/// Labels the periscope target from its object name, trying the cases in order with a
	/// case-sensitive search. A player sub shows its Photon owner's "nickname" property, and a name
	/// matching no case keeps the previous text.
	/// </summary>
	private void showPeriscopeText (GameObject go)
	{
		periscopeSub.active = false;
		
		// "destroyer" is matched in lower case, while the other names are matched with a capital.
		if (go.name.IndexOf ("destroyer") != -1)
		{
			periscopeText.text = "Destroyer";
		}
		else if (go.name.IndexOf ("Cruiser") != -1)
		{
			periscopeText.text = "Cruiser";
		}
		else if (go.name.IndexOf ("Fish") != -1)
		{
			periscopeText.text = "Fish boat";
		}
		else if (go.name.IndexOf ("Cargo") != -1)
		{
			periscopeText.text = "Cargo ship";
		}
		else if (go.name.IndexOf ("player") != -1)
		{
			PhotonPlayer ppObject = go.GetComponent<PhotonView>().owner;
			// Reading the nickname needs a PhotonView on the hit object; "as string" yields null
			// if the property is absent.
			periscopeText.text = ppObject.customProperties["nickname"] as string;
			periscopeSub.active = true;
		}
		
		periscopeTarget = go;
		
		SoundManager.instance.playSound ("aimOnTarget", Vector3.zero, 1f, 0.6f, false, null);	
	}
	
	/// <summary>
	/// Passes the leaving player to PlayerManager for the HUD.
	/// </summary>
	void OnPhotonPlayerDisconnected (PhotonPlayer oldPlayer)
    {
		print ("GameManager.OnPhotonPlayerDisconnected...");
		PlayerManager.instance.showOldPlayer (oldPlayer);
    }
	
	/// <summary>
	/// When a different player joins and this client is master, it resends the weather so the
	/// newcomer matches.
	/// </summary>
	void OnPhotonPlayerConnected (PhotonPlayer thePlayer)
    {
		print ("GameManager.OnPhotonPlayerConnected, player=" + thePlayer.ID);
		if (thePlayer.ID != PhotonNetwork.player.ID)
		{
			if (PhotonNetwork.isMasterClient)
			{
				//I see a new player has connected..send them my weather...
			WeatherManager.instance.refreshWeather ();
			}
		}
		
		print ("new player connected...");
    }
	
	public void OnFinishedWatchingAdReplay ()
	{
		showingAd = false;
	}
	
	private void loadMenu ()
	{
		print ("loadmenu");
		Application.LoadLevel ("menu2");
	}
	
	/// <summary>
	/// Multiplayer starts the retrying connect coroutine. Single player leaves any room, switches
	/// to offline mode unless replaying, and creates a "solo" room; when that room is joined,
	/// OnJoinedRoom builds the game.
	/// </summary>
	private void initPhoton ()
	{
		print ("GameManager.initPhoton..");
		print ("aa.instance.gameVersion=" + aa.instance.gameVersion);
		print ("aa.instance.gameMode=" + aa.instance.gameMode);
		print ("aa.instance.photonIntent=" + aa.instance.photonIntent);
		print ("aa.instance.photonRoomName=" + aa.instance.photonRoomName);
		
		// multi decides what OnJoinedLobby does.
		multi = (aa.instance.gameMode == "MultiPlayer");

		if (aa.instance.gameMode == "MultiPlayer")
		{
			StartCoroutine ("connectToPhoton");
		}
		else
		{
			if (PhotonNetwork.connected)
			{
				print ("x connected");
				if (PhotonNetwork.inRoom)
				{
					print ("x in room");
					PhotonNetwork.LeaveRoom();
				}
			}
			else
			{
				print ("x not connected");

				if (PhotonNetwork.inRoom)
				{
					print ("x in room");
					PhotonNetwork.LeaveRoom();
				}
				else
				{
					// In "replaying2", offline mode is set instead by OnConnectedToPhoton.
					if (gameState != "replaying2")
					{
						PhotonNetwork.offlineMode = true;
					}
				}
			}
			
			// This is reached whether or not a room was just left.
			PhotonNetwork.CreateRoom("solo");
			print ("x create roomed?");
		}
	}
	
	/// <summary>
	/// Logs the connection state and the room's players; nothing is changed.
	/// </summary>
	private void checknetwork ()
	{
		print ("xxxxxxxxx network check:");
		print ("connected=" + PhotonNetwork.connected);
		print ("connectedandready=" + PhotonNetwork.connectedAndReady);
		print ("offlineMode=" + PhotonNetwork.offlineMode);
		print ("connectedandready=" + PhotonNetwork.connectedAndReady);
		
		if (PhotonNetwork.inRoom){
			print (" we are in room :" + PhotonNetwork.inRoom + " room name=" + PhotonNetwork.room.name);
				
				foreach (PhotonPlayer tp in PhotonNetwork.playerList)
				{
					print ("  -->  player " + tp.name + ", ID=" + tp.ID);
				}
			}
		
		print ("isMasterClient=" + PhotonNetwork.isMasterClient);
		print ("isMessageQueueRunning=" + PhotonNetwork.isMessageQueueRunning);
		print ("countOfPlayers=" + PhotonNetwork.countOfPlayers);
		print ("countOfPlayerinRooms=" + PhotonNetwork.countOfPlayersInRooms);
		print ("xxxxxxxxxxx end network check=====");
	}
	
	/// <summary>
	/// While not connected, counts an attempt, calls ConnectUsingSettings, waits 1 second and
	/// starts itself again. OnJoinedLobby and the fallbacks stop it by name.
	/// </summary>
	private IEnumerator connectToPhoton ()
	{ 
		print ("GameManager.connectToPhoton..." + aa.instance.PUNgameVersion);
		if (!PhotonNetwork.connected)
		{
			connectTrys++;
			PhotonNetwork.ConnectUsingSettings(aa.instance.PUNgameVersion);	
			// The one second wait spaces the retries that connectTrys counts toward the fallback
			// limit.
			yield return new WaitForSeconds(1); 
			StartCoroutine ("connectToPhoton");
		}
		
	}
		
	void OnCreatedRoom()
	{
		print ("GameManager.OnCreatedRoom..." + PhotonNetwork.room.name);
	}

	void OnPhotonCreateRoomFailed()
	{
		print ("GameManager.OnPhotonCreateRoomFailed...");
	}

	void OnJoinedRoom()
	{
		print ("GameManager.OnJoinedRoom...");
		OnPhotonInitSuccess ();
	}
	
	void OnLeftRoom ()
	{
		print ("GameManager.OnLeftRoom...");
		
	}
	
	void OnPhotonJoinRoomFailed()
	{
		print ("GameManager.OnPhotonJoinRoomFailed...");
	}

	/// <summary>
	/// In multiplayer, reaching the lobby stops the connect retries and acts on
	/// aa.instance.photonIntent.
	/// </summary>
	void OnJoinedLobby()
	{
		print ("GameManager.OnJoinedLobby...");
		if (multi)
		{
		
			StopCoroutine ("connectToPhoton");
		
			doPhotonIntent ();
		}
		else
		{
			print ("GameManager.OnJoinedLobby...what to do if single player?");
		}
	}
	
	/// <summary>
	/// "create room" and "join room" both use JoinOrCreateRoom with aa.instance.photonRoomName, and
	/// "join random" tries a random room; any other intent does nothing.
	/// </summary>
	private void doPhotonIntent ()
	{
		print ("GameManager.doPhotonIntent...");
		switch (aa.instance.photonIntent)
		{
		case "create room":
			joinOrCreateRoom ();
			break;
		
		case "join room":
			joinOrCreateRoom ();
			break;
			
		case "join random":
			PhotonNetwork.JoinRandomRoom();
			break;
		}
	}
		
	/// <summary>
	/// Joins the named room, creating it when missing, with room for 10 players and a "daynight"
	/// property that starts as "day".
	/// </summary>
	private void joinOrCreateRoom ()
	{
		print ("GameManager.joinOrCreateRoom...");
			
		RoomOptions options = new RoomOptions();
		// Up to 10 players may share the room.
		options.maxPlayers = 10;
		options.customRoomProperties = new ExitGames.Client.Photon.Hashtable();
        options.customRoomProperties.Add("daynight", "day");
        // Listing "daynight" for the lobby makes it visible in room lists before joining.
        options.customRoomPropertiesForLobby = new[] {"daynight"};
		
		PhotonNetwork.JoinOrCreateRoom(aa.instance.photonRoomName, options, TypedLobby.Default);
	}
	
	void OnLeftLobby()
	{
		print ("GameManager.OnLeftLobby...");
	}
	

	void OnConnectedToMaster()
	{
		print ("GameManager.OnConnectedToMaster...");
	}
	
	/// <summary>
	/// In "replaying2" the replay continues offline in a new "solo" room.
	/// </summary>
	void OnConnectedToPhoton()
	{
		print ("GameManager.OnConnectedToPhoton...");
		
		if (gameState == "replaying2")
		{
			print ("OnConnectedToPhoton..replaying");
			PhotonNetwork.offlineMode = true;
			PhotonNetwork.CreateRoom("solo");
			checknetwork ();
		}
	}

	/// <summary>
	/// When no random room can be joined, a new random name is drawn and that room is joined or
	/// created.
	/// </summary>
	void OnPhotonRandomJoinFailed()
	{
		print ("GameManager.OnPhotonRandomJoinFailed");

		//no random room to join (none, or all full): create one of my own
		print ("Gamemanager: no random rooms to join, try to create one...");
		// The new name replaces the stored one, so a later reconnect uses it too.
		aa.instance.photonRoomName = aa.instance.RandRoomName();
		joinOrCreateRoom ();
	}
	
	void OnPhotonMaxCccuReached()
	{
		print ("GameManager.OnPhotonMaxCccuReached");
	}

	void OnConnectionFail(DisconnectCause cause)
	{
		print ("GameManager.OnConnectionFail...cause:" + cause);
	}

	void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		print ("GameManager.FailedToConnectToPhoton...cause:" + cause);
	}
	
	void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{
		print ("GameManager.OnPhotonPlayerPropertiesChanged..." + playerAndUpdatedProps);
		
	}

	void OnPhotonInstantiate(PhotonMessageInfo info) 
	{
		print ("GameManager.OnPhotonInstantiate");
	}
	
    /// <summary>
    /// After a master switch this client resends its id and refreshes the room display.
    /// </summary>
    void OnMasterClientSwitched(PhotonPlayer newmasterclient) 
	{
        print("GameManager.OnMasterClientSwitched: " + newmasterclient);
		
		// Resending the id lets MasterManager work out the new master on this client.
		MasterManager.instance.setID (PhotonNetwork.player.ID);
		
		PlayerManager.instance.hudShowRoom ();
    }
	
	/// <summary>
	/// Decides what a disconnect means, in order: return to the menu, replay, exit, handle an
	/// unexpected drop by platform, or count a failed reconnect.
	/// </summary>
	void OnDisconnectedFromPhoton()
	{
		print ("GameManager.OnDisconnectedFromPhoton..");
		
		// loadMainMenu and killMasterClient set this before disconnecting, so the menu loads only
		// after the connection has closed.
		if (loadingMainMenu)
		{
			print ("....................A");
			loadMenu();
		}
		else if (replaying)
		{
			print ("replaying, go to startpoint");
			startpoint ();
		}
		else if (exiting)
		{
			exitGame ();
		}
		else if (gameState != "reconnecting")
		{
			// An unexpected drop: in the editor it exits after a focus loss, reconnects while
			// playing, or falls back while starting; on Android it reconnects.
			print ("....................C");
			print ("disconnected, gameState=" + gameState);
			
			//here, could we be in the middle of setting up a game...
			
			if (platform == "editor")
			{
				// Editor only: a drop after losing focus ends the game instead of reconnecting.
				if (lostFocus)
				{
					exitGame ();
				}
				else if (gameState == "playing")
				{
					SoundManager.instance.playSound ("playerLeave", Vector3.zero, 1, 1, false, null);
					setgameState ("reconnecting");
				}
				else
				{
					
					//can't connect, we're stopping here as trying solo
					print ("editor, disconnected,state=" + gameState + " connectTrys=" + connectTrys);
					if (gameState == "starting")
					{
						
						// After more than five failed starts the game switches to single player
						// offline and restarts through startpoint.
						if (connectTrys > 5)
						{
							StopCoroutine ("connectToPhoton");
							
							aa.instance.gameMode = "SinglePlayer";
							aa.instance.photonIntent = "offline";
							gameState = "restarting single";
					
							connectTrys = 0;
							
							startpoint ();
						}
					}
				}
			}
			else if (platform == "android")
			{
				SoundManager.instance.playSound ("playerLeave", Vector3.zero, 1, 1, false, null);
				setgameState ("reconnecting");
			}
		}
		else
		{
			print ("Ondisconnected from photon, reconnecting...");
			// While reconnecting, a drop after more than five tries switches to single player
			// offline and restarts.
			if (connectTrys > 5)
			{
				StopCoroutine ("connectToPhoton");
				
				aa.instance.gameMode = "SinglePlayer";
				aa.instance.photonIntent = "offline";
				
				gameState = "restarting single";
				connectTrys = 0;
				
				startpoint ();
			}
		}
	}
	
	/// <summary>
	/// Saves the sub's info once, then disconnects so OnDisconnectedFromPhoton loads the menu, or
	/// loads it at once when not connected.
	/// </summary>
	public void loadMainMenu ()
	{
		if (!loadingMainMenu)
		{
			loadingMainMenu = true;
			print ("loading main menu!");
			PlayerManager.instance.setSavedSubInfo ();
			
			// Single and multiplayer take the same steps here.
			if (aa.instance.gameMode == "SinglePlayer")
			{
				if (PhotonNetwork.connected)
				{
					PhotonNetwork.Disconnect ();
				}
				else
				{
					loadMenu();
				}
			}
			else
			{
				if (PhotonNetwork.connected)
				{
					PhotonNetwork.Disconnect ();
				}
				else
				{
					loadMenu();
				}
			}
		}
	}
	
	/// <summary>
	/// Saves, hides the screens and disconnects once; OnDisconnectedFromPhoton sees replaying and
	/// goes through startpoint, which runs initPhoton for "replaying".
	/// </summary>
	public void replayMission ()
	{
		if (!replaying)
		{
			replaying = true;
			print ("replaying!");
			PlayerManager.instance.setSavedSubInfo ();
			
			hidehudscreens ();
			
			SoundManager.instance.stopSoundEffects ("SubDead");
			gameState = "replaying";
			
			if (aa.instance.gameMode == "SinglePlayer")
			{
				print ("replaymission try to disconnect");
				gameState = "replaying";
				
				// Leaving before disconnecting ends room membership before the connection closes.
				PhotonNetwork.LeaveRoom();
				PhotonNetwork.Disconnect ();
			}
			else 
			{
				PhotonNetwork.LeaveRoom();
				PhotonNetwork.Disconnect ();
			}
		}
	}

	/// <summary>
	/// Works only on the level "main". On pause, an Android multiplayer master client that is not
	/// purchasing or showing an ad is dropped to the menu; other Android sessions that are playing
	/// get the pause screen. On resume, ads show unless TempNoResumeAds is set.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus)
	{
		print ("PPPPP OnApplicationPause=" + pauseStatus);
		
		
		// Other levels manage their own pausing.
		if (aa.instance.gameLevel != "main")
		{
			print ("pause on level=" + aa.instance.gameLevel);
			return;
		}
		
		if (pauseStatus)
		{
			//if are pausing..
			if (!isPaused)
			{
				isPaused = true;
				
				// A paused master client would stall the room, so this client leaves, and the
				// master role moves on.
				if (aa.instance.gameMode == "MultiPlayer" && aa.instance.platform == "android" && PhotonNetwork.isMasterClient && !IABpurchasing && !showingAd)
				{
					print ("KILL MASTER CLIENT ON PAUSE");
					killMasterClient ();
				}
				else if (platform == "android")
				{
					if (IABpurchasing || showingAd)
					{
						print ("...........game paused but showing ad...");
					}
					
					if (gameState == "playing")
					{
						setgameState ("gamepaused");
					}
					else
					{
						print ("paused ???????? gamestate=" + gameState);
					}
				}
			}
		}
		else
		{
			//resume!
			isPaused = false;
			print ("OnApplicationPause=" + pauseStatus);
			
			// TempNoResumeAds lets a purchase flow come back to the game without triggering an ad.
			if (SoomlaManager.Me.TempNoResumeAds == false)
			{
				AdController.showAds();
			}
		}
	}
	
	/// <summary>
	/// Mirrors OnApplicationPause for focus: after a real loss of focus, the master client is
	/// dropped under the same conditions, or the Android game pauses unless a purchase or ad is
	/// showing.
	/// </summary>
	void OnApplicationFocus (bool hasFocus)
	{
		print ("FFFFFFFFFFFFFFFFFFFF OnApplicationFocus=" + hasFocus);
		
		if (aa.instance.gameLevel != "main")
		{
			print ("pause on level=" + aa.instance.gameLevel);
			return;
		}
		
		if (!hasFocus)
		{
			// isFocus gates the handling so that repeated focus-loss events act only once.
			if (isFocus)
			{
				isFocus = false;
				lostFocus = true;
				
				
				if (aa.instance.gameMode == "MultiPlayer" && aa.instance.platform == "android" && PhotonNetwork.isMasterClient && !IABpurchasing && !showingAd)
				{
					print ("KILL MASTER CLIETN ON LOST FOCUS");
					killMasterClient ();
				}
				else
				{
					if (platform == "android")
					{
						if (!showingAd && !IABpurchasing)
						{
							print ("Android-app lost focus........");
							setgameState ("gamepaused");
						}
					}
				}
			}
		}
		else
		{
			lostFocus = false;
			isFocus = true;
		}
	}
	
	/// <summary>
	/// Saves, tells MasterManager the master is pausing, and leaves and disconnects, with
	/// loadingMainMenu set so the disconnect loads the menu. If not connected, it loads the menu at
	/// once.
	/// </summary>
	private void killMasterClient ()
	{
		print ("KKKKKKKKKKKKKKKKKKKKKKKKKKKKK Kill master client");
		
		if (PhotonNetwork.connected)
		{
			PlayerManager.instance.setSavedSubInfo ();
			
			lostFocus = true;
			MasterManager.instance.masterPaused ();
			// Set before Disconnect so OnDisconnectedFromPhoton takes the menu branch.
			loadingMainMenu = true;
			
			PhotonNetwork.LeaveRoom();
			PhotonNetwork.Disconnect ();
		}
		else
		{
			loadMenu();
		}
	}
	
	
	/// <summary>
	/// Clears the focus-loss flag and resends this client's id to MasterManager after a pause.
	/// </summary>
	private void resumePlayAfterPause ()
	{
		print ("gamemanager.resumePlayAfterPause()");
		lostFocus = false;
		MasterManager.instance.setID (PhotonNetwork.player.ID);
	}
	
	/// <summary>
	/// Adds this session's seconds to the stored play time, saves, hides the HUD, and hands off to
	/// the exit ad.
	/// </summary>
	private void exitGame ()
	{
		print ("exitGame.........................");
		// Example: started at 12 seconds and exiting at 612 adds 600.
		aa.instance.pptottimeplayed += (Time.time - timeStarted);
		PlayerManager.instance.setSavedSubInfo ();
		
		hidehudscreens ();
		hudControls.active = false;
		
		//show an exit ad - this calls quit afterwards
		AdController.ExitWithAd();
	}
	
	/// <summary>
	/// Called after the exit ad; clears the ad flag and fades out before quitting.
	/// </summary>
	public void OnAdComplete_gamemanagerExit ()
	{
		showingAd = false;
		fadeAndQuit ();
	}
	
	/// <summary>
	/// Fades the black cover in over 1 second, then quits when the tween completes.
	/// </summary>
	private void fadeAndQuit ()
	{
		LeanTween.alpha (blackFader, 1, 1f).setOnComplete (quit);
	}
	
	/// <summary>
	/// Application.Quit has no effect in the editor, so the game keeps running there.
	/// </summary>
	private void quit ()
	{
		print (">>>>>>>>>>>>>>>>> END OF GAME FROM GAMEMANAGER <<<<<<<<<<<<<<<<<<<<");
		Application.Quit ();
	}
	
	/// <summary>
	/// Logs the stored torpedo count for sub 1.
	/// </summary>
	private void xxxtest()
	{
		print ("xxx ============== start test, torpedos =" + aa.instance.ppsub1_torp1);
	}
}
