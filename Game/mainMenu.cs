/*
 * Runs the main menu scene. It waits for a boot flag on aa.instance, plays a timed intro tween
 * chain, and then steers everything through the string field menustate. Each frame that state
 * decides which 3D HUD objects are shown, and taps are routed to tapbutton by the name of the
 * object under the pointer. OnGUI draws IMGUI text windows for only three states. While a Photon
 * connection is missing, it retries on a timer and fills a room table from the lobby list. It
 * records the chosen mode, room, player name and submarine on aa.instance, then loads the game
 * scene; subs 4 to 6 must appear in an unlocked-digit string or be bought through SoomlaManager,
 * whose callbacks return the menu to "select sub".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class mainMenu: MonoBehaviour {
	
	/// <summary>
	/// Cached result of the instance lookup; it stays null until the instance property is first
	/// read.
	/// </summary>
	private static mainMenu s_Instance = null;
	/// <summary>
	/// Returns the cached component, else the first one found in the scene, else a new GameObject
	/// carrying a freshly added component, so it never returns null. A generated instance has none
	/// of the inspector references set below.
	/// </summary>
	public static mainMenu instance {
		get {
			if(s_Instance == null){
				s_Instance = FindObjectOfType(typeof (mainMenu)) as mainMenu;
			}
			
			if (s_Instance == null) {
				GameObject go = new GameObject("mainMenu");
				s_Instance = go.AddComponent(typeof (mainMenu)) as mainMenu;
				Debug.Log ("Could not locate an mainMenu object.  AManager was Generated Automaticly.");
			}
			
			return s_Instance;
		}
	}
	
	/// <summary>
	/// Loaded from aa.instance.ppplayerName when the intro ends, edited in winEnterName and written
	/// back in saveplayername.
	/// </summary>
	private string playername           = string.Empty;
	public GUISkin mySkin;
	/// <summary>
	/// "android" selects the touch path in getButtonClickSingle; only the platforms listed in
	/// StartUp set it, and any other platform keeps the empty value and uses the mouse path.
	/// </summary>
	private string platform = string.Empty;
	
	private bool firstTime           = true;
	/// <summary>
	/// 1-based index of the shown submarine, kept in 1..6 by goFwd and goBack; code indexes subs
	/// and subScreens with currentSub-1.
	/// </summary>
	private int currentSub           = 1;
	private int prevSub              = -1;
	/// <summary>
	/// "single" or "multi"; only read by goBack to choose where Back from the first sub leads.
	/// </summary>
	private string playmode          = "single";
	
	// ******vars about photon networking*********
	// ===============================================
	private bool shouldTryToConnect   = true; 
	private string newRoomName		  = string.Empty;
	private string activeRoomName	  = string.Empty;
	private string txtCreateRoomName  = string.Empty;
	private string connectionError    = string.Empty;
	private string tapButtonName      = string.Empty;
	private bool buttonActive         = true;
	private Vector2 scrollPosition    = Vector2.zero;
	private int startPos              = 100;
	private Rect windowRect           = new Rect(20, 20, 700, 440);
	private string cscreen            = "front";
	private string guistate           = "none";
	private string networkstate       = "trying to connect";
	/// <summary>
	/// Drives Update, OnGUI, showButtons, goFwd and goBack. Every comparison is an exact string
	/// match, so a misspelt state silently falls to the default cases.
	/// </summary>
	private string menustate           = "intro";
	/// <summary>
	/// Minimum number of seconds between two connection attempts made by tryToConnect.
	/// </summary>
	public  float tryConnectTime       = 3f;
	public int skinsizer              = 35;
	public GameObject blackFader;
	public GameObject txtSubZone;
	public GameObject txtKamchatka;
	public GameObject txtCyclops;
	private AudioSource soundMorse;
	private AudioSource soundEngine;
	private AudioSource soundWind;
	public GameObject sub;
	/// <summary>
	/// Sub number captured when a purchase starts, so the success callback unlocks that sub even if
	/// currentSub changes before the store answers.
	/// </summary>
	private int pendingSubPurchase;
	public GameObject hudWeapons;
	private int torp1;
	private int torp2;
	private int extr1;
	private int extr2;
	/// <summary>
	/// subs and subScreens are indexed by currentSub-1 and clearSubScreens walks six entries, so
	/// both arrays need at least six elements in the same order.
	/// </summary>
	public GameObject[] subs;
	public GameObject[] subScreens;
	public GameObject[] subsUnlocked;
	public string[] subNames;
	public bool[] subLocks;
	private bool subTweening   = false;
	
	private float originalWidth  = 1024.0f;  // define here the original resolution
	private float originalHeight = 768.0f;   // you used to create the GUI contents 
	
	private UnityEngine.AsyncOperation async;
	private bool connectFailed   = false;
	private bool connectedToPhoton = false;
	private bool newRoom;
	private bool btnCreateRoom     = false;
	private bool btnJoinRandom     = false;
	
	/// <summary>
	/// Room table filled by getRooms: column 0 is the room name, column 1 the player count as a
	/// decimal string, column 2 the fixed text "10". Only rows below numrooms are meaningful.
	/// </summary>
	string[,] arooms;
	/// <summary>
	/// numrooms counts the rows written by the last getRooms; numroomsavailable counts those rooms
	/// with fewer than 10 players.
	/// </summary>
	private int numrooms 	= 0;
	private int numroomsavailable 	= 0;
	bool connectError = false;
	public GameObject hudSub4Buy;
	public GameObject hudSub5Buy;
	public GameObject hudSub6Buy;
	public GameObject hudFree123;
	public GameObject hudWeaponExtra1;
	public GameObject hudWeaponExtra2;
	public TextMesh hudTextTorpedo1;
	public TextMesh hudTextTorpedo2;
	public TextMesh hudTextGold;
	public GameObject hudSpecialOffer;
	public GameObject hudscreenSelectSub;
	public GameObject hudscreenLoading;
	public GameObject hudscreenLoadingImg;
	public GameObject hudnetworkspinner; 
	public GameObject btnSelectSub;
	public GameObject btnMultiEnabled;
	public GameObject btnMultiDisabled;
	public GameObject btnSolo;
	public GameObject btnRate;
	public GameObject btnRefreshPurchases;
	public GameObject hudscreenRate;
	public GameObject hudscreenMultiButtons;
	public GameObject btnBack;
	public GameObject btnFwd;
	public Camera cameraHud;
	public Camera cameraMain;
	public GameObject cameraMainGO;
	public Camera HUDcamera;
	private Ray touchRay;
	private RaycastHit touchHit;
	private Vector2 touchPosition;
	private RaycastHit hit;
	private float tapposx;
	private bool tap     = false;
	
	// ============= end net voodoo
	private GameObject tapGO;
	private GameObject tapPendingGO;
	/// <summary>
	/// Every object tagged "hudbtn", gathered once in StartUp; loliteButtons walks this array, so
	/// it must not run before StartUp.
	/// </summary>
	private GameObject[] hudButtons;
	private GameObject hudCon;
	
	/// <summary>
	/// Earliest Time.time at which tryToConnect may try again. Its start value of 0 lets the first
	/// call connect at once.
	/// </summary>
	private float tryConnectTimeCount;
	private  Color[] rcolors;
	
	public AudioSource[] soundSources;
	/// <summary>
	/// The coroutine is started by name so waitForBoot can stop and restart itself by that same
	/// name.
	/// </summary>
	void Start() {
		print("mainMenu.Start()");

		StartCoroutine("waitForBoot");
	}
	
	/// <summary>
	/// Polls aa.instance.bootsequence. WaitForSeconds(0) defers by at least one frame, after which
	/// a fresh copy of the coroutine is started instead of looping. When the value is 1, StartUp
	/// runs once and no further copy is started.
	/// </summary>
	IEnumerator waitForBoot() {
		print("MenuManager.waitforboot()");
		if (aa.instance.bootsequence == 1) {
			StopCoroutine("waitForBoot");
			StartUp ();
		} else {
			yield return new  WaitForSeconds(0f);
			StartCoroutine("waitForBoot");
			
		}
	}
	/// <summary>
	/// Prepares the scene once boot is done. The object needs at least three AudioSource components
	/// in the order wind, engine, morse. Each source starts playing at volume 0 and is faded up
	/// later, so there is no audible jump.
	/// </summary>
	public void StartUp () {
		print(">>>> mainMenu.StartUp...");
		Time.timeScale = 1f;
		
		soundSources = GetComponents<AudioSource>();
		
		soundWind   = soundSources[0];
		soundEngine = soundSources[1];
		soundMorse  = soundSources[2];
		
		soundWind.volume   = 0f;
		soundEngine.volume = 0f;
		soundMorse.volume  = 0f;
		
		soundWind.Play();
		soundEngine.Play();
		soundMorse.Play();
		
		// Drops any Photon connection still open, so connection state starts fresh; offlineMode is
		// cleared so the later connect goes to the server.
		if(PhotonNetwork.connected){
			PhotonNetwork.Disconnect();
		}
		
		PhotonNetwork.offlineMode = false;
		
		// Near-instant tweens make the fader opaque and both title texts invisible, so the intro
		// chain starts from a black screen.
		LeanTween.alpha(blackFader,1f,0.001f);
		LeanTween.alpha(txtCyclops, 0f, 0.01f);
		LeanTween.alpha(txtKamchatka,0f, 0.01f);
		
		// Must precede loliteButtons and hideAll, which depend on the collected buttons and on all
		// HUD references being set.
		hudButtons = GameObject.FindGameObjectsWithTag("hudbtn");
		loliteButtons();
		hideAll();
		resetSubs();
		sub.active = true;
		// Places the sub low and back; introTween1 then raises it to y 0.3 over four seconds.
		sub.transform.position = new Vector3(sub.transform.position.x, -3f, -16f);
		txtSubZone.active = true;
		hudWeapons.SetActive(false);
		switch(Application.platform){ 	
		case RuntimePlatform.Android:
		case RuntimePlatform.IPhonePlayer:
			platform = "android";
			break;
		case RuntimePlatform.WindowsEditor:
			platform = "editor";
			break;
		case RuntimePlatform.WindowsPlayer:
			platform = "windows";
			break;
		}
		
		// Allocates 100 rows before any lobby callback can call getRooms. Row 0 is a placeholder
		// that is never drawn, because numrooms stays 0 until getRooms runs.
		arooms = new string[100,3];
		arooms[0,0] = "room1";
		arooms[0,1] = "2 players";
		
		// Centres the window for the current screen: on a 1024×768 screen the 700×440 rect moves
		// to x = (1024−700)/2 = 162 and y = (768−440)/2 = 164.
		windowRect = centerRectangle(windowRect);
		newRoomName = aa.instance.photonRoomName;
		
		aa.instance.gaScreen("main menu");
		guistate = "none";
		networkstate = "trying to connect";
		tryConnectTimeCount = 0;
		
		menustate = "intro";

		// LeanTween.value calls the given method every frame with the interpolated value, ramping
		// wind to 0.2 and engine and morse to 1 over five seconds.
		LeanTween.value( gameObject, soundwindvolume, 0.0f, 0.2f, 5f);
		LeanTween.value( gameObject, soundenginevolume, 0.0f, 1f, 5f);
		LeanTween.value( gameObject, soundmorsevolume, 0.0f, 1f, 5f);
		
		// menustate stays "intro" until this tween chain reaches introTweenCompleted, so Update
		// does nothing until then.
		introTween1();
	}
	
	// ================ GUI ===============
	void OnGUI() {
		// Only name entry, room naming and the game list use IMGUI; every other screen is made of
		// 3D HUD objects toggled by showButtons.
		switch(menustate){
		
		case "player name":
			winEnterName();
			break;
		case "create new room":
			winCreateNewRoom();
			break;
		case "viewing games":
			winViewGames();
			break;
		default:
			break;
		}
	}
	
	void Update() {
		// In these states Update skips connection retries, HUD rebuilding and input polling, so
		// the HUD stays as it was last set.
		if(menustate == "exiting"){return;}
		if(menustate == "intro"){return;}
		if(menustate == "loading level"){return;}
		
		if(menustate == "purchasing"){return;}
		
		if(menustate == "purchasingSpecial"){return;}

		// Retries only while not connected and Solo has not been chosen; tryToConnect itself
		// limits how often an attempt is made.
		if (networkstate != "connected" && shouldTryToConnect) {
			tryToConnect();
		}
		
		// The HUD is rebuilt before input is read, so a state change caused by a tap becomes
		// visible on the next frame.
		showButtons();
		getButtonClickSingle();
		
		// Random.Range with ints excludes the maximum, so the value is 0..999 and only 991..999
		// pass: a 9-in-1000 chance per frame. playMorse ignores the call while the sound is still
		// playing.
		if (Random.Range(0,1000) > 990) {
			playMorse();
		}
	}
	
	/// <summary>
	/// Casts from HUDcamera and returns the first collider hit within 100 units, or null; the
	/// caller has to check the layer.
	/// </summary>
	private GameObject checktap(Vector2 touchPosition) {
		// cast a ray from the mouse position in the direction the camera is facing
		touchRay = HUDcamera.ScreenPointToRay(touchPosition);
		
		// initialise, we want to find out information we hit, so the parameter is "out"
		touchHit = new RaycastHit();
		
		if (Physics.Raycast(touchRay, out touchHit, 100)) {
			return touchHit.collider.gameObject;
		} else{
			return null;;
		}
	}
	
	// ================ GUI Windows ===============
	void winConnecting() {
		GUI.skin = mySkin;  
		GUI.Label(new Rect(160,200,500,40), "Connecting to Submariner network...");
		print("connecting to network...");
	}
	
	void winShowNumGames() {
		GUI.skin = mySkin;
		GUI.Label(new Rect(720,400,120,60), numroomsavailable.ToString());
	}
	
	/// <summary>
	/// Draws one 300×200 button per listed room in a horizontal scroll view. The content width is
	/// 1000 + 300 per room, so the list always scrolls sideways.
	/// </summary>
	void winViewGames() {
		GUI.skin = mySkin;
		int w = 300;
		int h = 200;
		scrollPosition = GUI.BeginScrollView(
			new Rect(Screen.width/6, Screen.height/2.5f, Screen.width/1.5f, Screen.height/2),
			scrollPosition, new Rect(0,0,1000 + (numrooms * w),120), true, false );
		
		for (int i=0;i<numrooms;i++) {
			// int.Parse relies on getRooms storing counts as plain digits.
			int thenum = int.Parse(arooms[i,1]);
			
			GUI.color = Color.white;
			// A count of 7 shows "name", a line break, then "7/10 players" and clicking joins it.
			// A count of 10 or more draws a FULL button whose click result is ignored.
			if (thenum < 10) {
				if (GUI.Button(new Rect(i * w,0,w,h), arooms[i,0] + "\n" + arooms[i,1] + "/10 players")) {
					print("clicked join opn " + arooms[i,0]);
					joinActiveRoom(arooms[i,0]);
				}
			} else {
				GUI.Button(new Rect(i * w,0,w,h), arooms[i,0] + " 10/10 FULL!");
			}
		}
		
		GUI.EndScrollView();
		
	}
	
	/// <summary>
	/// The random-join button appears only when at least one room has a free slot; the per-room
	/// list below it repeats the join-or-full rule of winViewGames.
	/// </summary>
	void winMainOptions() {
		if (numrooms == 0) {
			GUI.Label(new Rect(160,200,500,40), "No active games found...");
			
		} else {
			if (numroomsavailable > 0) {
				GUI.Label(new Rect(320,82,300,40), "...or...");
				btnJoinRandom = GUI.Button(new Rect(100,120,500,70), "Join a Random Game");
				
				if(btnJoinRandom){
					joinRandomRoom();
				}
			}
			
			GUI.Label(new Rect(240,200,300,40), "..or Join an Active Game...");
			scrollPosition = GUI.BeginScrollView(
				new Rect(100,240,500,160),
				scrollPosition, new Rect(0,0,1000 + (numrooms * 200),100), true, false );
			
			int w = 300;
			int h = 300;
			for (int i=0;i<numrooms;i++) {
				int thenum = int.Parse(arooms[i,1]);
				if (thenum < 10) {
					if (GUI.Button(new Rect(i * w,0,w,h), (i+1).ToString() + ") " + arooms[i,0] + "   " + arooms[i,1] + "/10")) {
						joinActiveRoom(arooms[i,0]);
					}
				} else {
					GUI.Button(new Rect(i * w,0,w,h), (i+1).ToString() + ") " + arooms[i,0] + " 10/10 FULL!");
				}
				
			}
			GUI.EndScrollView();
		}
	}
	
	/// <summary>
	/// Layout is given in screen fractions. The label is 40% wide and 20% tall, centred
	/// horizontally, with y = height × 0.8 / 1.6, which is 384 on a 768-high screen. The field is
	/// 60% by 15% at y = 768 × 0.85 / 1.3 ≈ 502, limited to 50 characters, and its text is used as
	/// the room name when Fwd is pressed.
	/// </summary>
	void winCreateNewRoom() {
		GUI.skin = mySkin;
		
		float w = 0.4f;
		float h = 0.2f;
		
		Rect r = new Rect(0, 0, 0, 0);
		r.x = Screen.width * (1.0f - w) / 2.0f;
		r.y = Screen.height * (1.0f - h) / 1.6f;
		r.width  = Screen.width * w;
		r.height = Screen.height * h;
		
		GUI.Label(r, "Create New Game");
		
		w = 0.6f;
		h = 0.15f;
		
		r.x = Screen.width * (1.0f - w) / 2.0f;
		r.y = Screen.height * (1.0f - h) / 1.3f;
		r.width  = Screen.width * w;
		r.height = Screen.height * h;
		
		newRoomName = GUI.TextField(r, newRoomName, 50);
	}
	
	/// <summary>
	/// Same layout as winCreateNewRoom; the typed name stays only in playername until Fwd calls
	/// saveplayername.
	/// </summary>
	void winEnterName() {
		GUI.skin = mySkin;
		
		float w = 0.4f;
		float h = 0.2f;
		
		Rect r = new Rect(0, 0, 0, 0);
		r.x = Screen.width * (1.0f - w) / 2.0f;
		r.y = Screen.height * (1.0f - h) / 1.6f;
		r.width  = Screen.width * w;
		r.height = Screen.height * h;
		
		GUI.Label(r, "Enter your Name");
		
		w = 0.6f;
		h = 0.15f;
		
		r.x = Screen.width * (1.0f - w) / 2.0f;
		r.y = Screen.height * (1.0f - h) / 1.3f;
		r.width  = Screen.width * w;
		r.height = Screen.height * h;
		
		playername = GUI.TextField(r, playername, 50);
		
	}
	
	void winCreatingNewRoom() {
		GUI.skin = mySkin;
		
		GUI.Label(new Rect(270,340,550,60), "Creating new game...");
	}
	
	void winSinglePlayer() {
	}

	/// <summary>
	/// The windowID parameter matches the signature of a GUI.Window callback.
	/// </summary>
	void winJoiningRandomRoom(int windowID) {
		GUI.skin = mySkin;
		
		GUI.Label(new Rect(220,200,500,40),"Finding a game to join...");
	}
	
	void winJoiningActiveRoom(int windowID) {
		GUI.skin = mySkin;
		
		GUI.Label(new Rect(200,200,500,40),"Joining active game..." + activeRoomName);
	}
	
	void winLoadingMainLevel(int windowID) {
		GUI.skin = mySkin;
		
		GUI.Label(new Rect(290,200,500,40),"Loading Game...");
	}
	
	void winConnectionError(int windowID) {
		GUI.skin = mySkin;
		GUI.Label(new Rect(150,200,300,40),"Sorry, connection error:");
		GUI.Label(new Rect(410,200,200,40),connectionError);
		GUI.Label(new Rect(240,260,300,40), "Please try again later ");
		if (GUI.Button(new Rect(300,320,100,70),"Exit")) {
			exitGame();
		}
	}
	
	//=================================================
	//============== LOGIC ============================
	void joinRandomRoom() {
		newRoom = false;
		aa.instance.gameMode = "MultiPlayer";	
		aa.instance.photonIntent = "join random";
		playmode = "multi";
		menustate = "player name";
	}
	
	/// <summary>
	/// Records the chosen room name together with a join intent, then continues through name entry
	/// just like joinRandomRoom.
	/// </summary>
	void joinActiveRoom(string theroomName) {
		print("intent joining active game " + theroomName);
		newRoom = false;
		guistate = "joining active room";
		aa.instance.gameMode = "MultiPlayer";
		aa.instance.photonIntent = "join room";		
		aa.instance.photonRoomName = theroomName;	
		playmode = "multi";
		menustate = "player name";
	}
	
	/// <summary>
	/// Photon lobby callback. Setting networkstate to "connected" stops Update's retries and lets
	/// showButtons offer the enabled multiplayer button; the room table is read immediately.
	/// </summary>
	void OnJoinedLobby() {
		print ("connected to Photon...");
		networkstate = "connected";
		connectedToPhoton = true;
		
		guistate = "connected-in lobby";
		print("OK...Joined Lobby");
		getRooms();
	}
	
	/// <summary>
	/// Stores the typed name as the room to create; no room is created on the server from this
	/// menu.
	/// </summary>
	void createRoom(string roomName) {		
		newRoom = true;
		aa.instance.gameMode = "MultiPlayer";	
		aa.instance.photonIntent = "create room";
		aa.instance.photonRoomName = roomName;	
		playmode = "multi";
		menustate = "player name";
	}
	
	/// <summary>
	/// Persists the name through savePlayerPrefs, then opens sub selection at whatever currentSub
	/// currently holds.
	/// </summary>
	void saveplayername() {	
		aa.instance.gameMode = "MultiPlayer";
		aa.instance.ppplayerName = playername;
		aa.instance.savePlayerPrefs();
		menustate = "select sub";
		resetSubs();
		showSub("fwd");
	}
	
	/// <summary>
	/// Any multiplayer screen is abandoned for "start". Because networkstate is no longer
	/// "connected", Update starts retrying again unless Solo was chosen.
	/// </summary>
	void OnConnectionFail () {
		print("photon onconnectionfail");
		networkstate = "network connection error";
		connectionError = "network connection error";
		connectedToPhoton = false;
		menustate = "start";
	}
	
	public void OnReceivedRoomList () {
		print("OnReceivedRoomList");
	}
	
	/// <summary>
	/// Refreshes the room table on each room-list update, so the counts in the menus follow the
	/// lobby.
	/// </summary>
	void OnReceivedRoomListUpdate () {
		print("OnReceivedRoomListUpdate");
		getRooms();
		
	}
	
	void OnConnectedToPhoton() {
		print("OnConnectedToPhoton");
	}
	
	void OnFailedToConnectToPhoton() {
		networkstate = "network connection error";
		connectionError = "could not connect to photon server";
		connectedToPhoton = false;
		print(networkstate);
		if (shouldTryToConnect) menustate = "start";	// Solo stops the tries and needs no server
	}
	
	/// <summary>
	/// Rewrites rows from index 0 in list order. numrooms is reset to the new count, so stale rows
	/// from a longer earlier list are never drawn.
	/// </summary>
	void getRooms() {
		int i = 0;
		numroomsavailable = 0;
		
		foreach (var game in PhotonNetwork.GetRoomList())
		{
			print( "Room=" + game.name + " , players=" + game.playerCount);
			arooms[i,0] = game.name;	
			arooms[i,1] = game.playerCount.ToString();	
			arooms[i,2] = "10";
			i++;
			if (game.playerCount < 10) {
				numroomsavailable++;	
			}
		}
		numrooms=i;
	}
	
	/// <summary>
	/// Works on a copy of the Rect passed by value and returns it; only the position changes, the
	/// size stays.
	/// </summary>
	Rect centerRectangle(Rect someRect) {
		someRect.x = (Screen.width - someRect.width)/2;
		someRect.y = (Screen.height - someRect.height)/2;
		return someRect;
	}
	
	/// <summary>
	/// Spins the calling thread until the given number of seconds has passed, so a frame would
	/// stall for that whole time.
	/// </summary>
	public static void MyDelay(int seconds) {
		
		System.DateTime start = System.DateTime.Now
			+ System.TimeSpan.FromSeconds(seconds);
		
		do { } while (System.DateTime.Now < start);
	}
	
	
	
	/// <summary>
	/// Hides the start buttons and shows Back. If no room has a free slot, it goes straight to
	/// naming a new game instead of the join choices.
	/// </summary>
	void showMultiScreen() {
		print("showMultiScreen...");
		cscreen = "multi";
		menustate = "multi";
		btnMultiEnabled.active = false;
		btnMultiDisabled.active = false;
		btnSolo.active = false;
		btnRate.active = false;
		btnRefreshPurchases.active = false;
		btnFwd.active = false;
		btnBack.active = true;
		
		if(numroomsavailable > 0){
			print("should be showing buttons");
			hudscreenMultiButtons.active = true;
		} else {
			hudscreenMultiButtons.active = false;
			showNewGameScreen();
		}
	}
	/// <summary>
	/// Pre-fills the room name with aa.instance.RandRoomName() so Fwd works without any typing.
	/// </summary>
	void showNewGameScreen() {
		print("showing  newGameScreen, guistate=" + guistate);
		newRoomName = aa.instance.RandRoomName();
		hudscreenMultiButtons.active = false;
		hudscreenMultiButtons.active = false;
		btnBack.active = true;
		btnFwd.active = true;
		menustate = "create new room";
	}
	
	void showViewGamesScreen() {
		print("showViewGamesScreen...");
		menustate = "viewing games";
	}
	
	/// <summary>
	/// Ignored while subTweening is set. In "select sub", Fwd steps the index with a ceiling of 6;
	/// showButtons also hides Fwd on sub 6.
	/// </summary>
	void goFwd() {
		
		if(subTweening){return;}
		
		switch(menustate){
		case "create new room": 
			createRoom(newRoomName);
			break;
		case "player name":
			saveplayername();
			break;
		case "select sub":
			currentSub++;
			if(currentSub > 6){currentSub = 6;}
			showSub("fwd");
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// From the first sub, Back leaves selection: single play returns to "start", multiplayer to
	/// name entry. Other subs step down, with a floor of 1.
	/// </summary>
	void goBack() {
		
		if(subTweening){return;}
		
		switch(menustate){
		case "select sub":
			if(currentSub == 1){
				if(playmode == "single"){
					menustate = "start";
				} else {
					menustate = "player name";
				} 
				resetSubs();
				prevSub = -1;
				currentSub = 1;
			} else {
				currentSub--;
				if(currentSub < 1){currentSub = 1;}
				showSub("back");
			}
			break;
		case "create new room":
			// "multi" with no free rooms would be turned straight back into "create new room" by
			// showButtons, so in that case Back goes to "start" instead.
			if(numroomsavailable > 0){
				menustate = "multi";
			}else{
				menustate = "start";
			}
			break;
		case "player name":
			menustate = "multi";
			break;
		case "multi":
			menustate = "start";
			break;
		case "viewing games":
			menustate = "multi";
			break;
		default:
			break;
		}
	}
	
	// this is the proper method to process touch-device polling within the
	// game's update cycle!!!
	void getButtonClickSingle() {
		if(platform == "android"){
			// detect button finger down
			if (Input.touchCount > 0){
				// Each touch is handled in turn, so with several fingers a later Began touch
				// replaces the pending button of an earlier one.
				foreach (Touch touch in Input.touches) {
					
					if (touch.phase == TouchPhase.Began) {
						loliteButtons();
						tapPendingGO = null;
						tapGO = checktap2 (touch.position); 
						if( tapGO ) {
							// Only the "hud" layer counts as a button; hilite further needs the
							// "hudbtn" tag to show the highlight.
							if(LayerMask.LayerToName(tapGO.layer) == "hud"){
								hilite(tapGO);
								tapPendingGO = tapGO;
							}
						}
					} else if (touch.phase == TouchPhase.Ended){
						loliteButtons();
						tapGO = checktap2 (touch.position);
						if(tapGO) {
							if(LayerMask.LayerToName(tapGO.layer) == "hud"){
								if(tapPendingGO == tapGO){
									tapbutton(tapGO.name);
								}
							}
						}
						tapPendingGO = null;
					}
				}
			}
		} else {
			//detect button finger/mouse down
			if (Input.GetMouseButtonDown(0)) {
				// A press on a non-hud object clears the pending button; a press that hits nothing
				// leaves it as it was, but every release clears it anyway.
				tapGO = checktap2 (Input.mousePosition); 
				if(tapGO) {
					if(LayerMask.LayerToName(tapGO.layer) == "hud"){
						hilite(tapGO);
						tapPendingGO = tapGO;
					} else {
						// if tap is on sub panel or anywhere other than a button
						tapPendingGO = null;
					}
				}
			}
			//detect finger up -- and trigger in there, to avoid accidental press/drag
			if (Input.GetMouseButtonUp(0)) {		 
				
				loliteButtons();
				tapGO = checktap2 (Input.mousePosition); 				
				if(tapGO) {
					if(LayerMask.LayerToName(tapGO.layer) == "hud"){
						if(tapPendingGO == tapGO){
							tapbutton(tapGO.name);
						}
					}
				}
				tapPendingGO = null;
			}
		}
	}
	
	/// <summary>
	/// End of the intro chain. It hides the loading screens, makes the first connection attempt,
	/// loads the saved player name and enters "start", from which point Update starts working.
	/// </summary>
	public void introTweenCompleted() {
		print("intro animation complete");
		hudscreenLoading.active = false;
		hudscreenLoadingImg.active = false;

		tryToConnect();

		playername = aa.instance.ppplayerName;
		menustate = "start";
	}
	
	/// <summary>
	/// Casts from cameraHud with no distance limit and stores the hit in the shared field hit. It
	/// returns whatever collider is hit first, and callers filter by layer.
	/// </summary>
	GameObject checktap2(Vector2 touchPosition) {
		// cast a ray from the mouse position in the direction the camera is facing
		touchRay = cameraHud.ScreenPointToRay(touchPosition);

		if (Physics.Raycast(touchRay, out hit)) {
			return hit.collider.gameObject;
		} else{
			return null;
		}
	}
	
	/// <summary>
	/// Dispatches on the tapped GameObject's name, so scene object names must match these strings
	/// exactly.
	/// </summary>
	void tapbutton (string thebutton) {
		switch(thebutton){
			case "hudbtnGoogle": break;
			// An available sub fades the ambient sounds out over five seconds, stores the choice
			// in aa.instance.ppcurrentSub, disconnects and starts loading. A locked sub starts a
			// purchase instead.
			case "hudbtnSelectSub": 
				if (subIsAvailable()) {
					LeanTween.value( gameObject, soundwindvolume, 0.2f, 0f, 5f);
					LeanTween.value( gameObject, soundenginevolume, 1f, 0f, 5f);
					LeanTween.value( gameObject, soundmorsevolume, 1f, 0f, 5f);
					
					btnFwd.active = false;
					btnBack.active = false;
					hudWeapons.SetActive(false);
					aa.instance.ppcurrentSub = currentSub;
					fadeSubInfoScreen();
					// Set before loadLevel so Update stops polling input and rebuilding the HUD
					// during the load.
					menustate = "loading level";
					if(PhotonNetwork.connected){
						PhotonNetwork.Disconnect();
					}
					loadLevel();
				} else {
					purchaseSub();
				}
				break;
			case "hudbtnSpecial": 
				purchaseSpecial();
				break;
			case "hudbtnMultiEnabled": 
				playmode = "multi";
				aa.instance.gameMode = "MultiPlayer";
				showMultiScreen();
				menustate = "multi";
				break;
			// Solo needs no server: it stops retries and stores an offline intent with a fixed
			// room name before opening sub selection.
			case "hudbtnSolo": 
				
				
				shouldTryToConnect = false;
				playmode = "single";
				aa.instance.gameMode = "SinglePlayer";
				aa.instance.photonIntent = "offline";
				aa.instance.photonRoomName = "Solo Explorer";
				menustate = "select sub";
				resetSubs();
				showSub("fwd");
				break;
			case "hudbtnRate":
				menustate = "rate";
				// Opens the rating panel of the plugin component on hudscreenRate. "rate" has no
				// case in showButtons, so the HUD shows nothing of its own meanwhile.
				hudscreenRate.GetComponent<Tedrasoft_Rate.RatePlugin>().OpenRatePanel();
				break;
			case "hudbtnRefresh":
				SoomlaManager.Me.RefreshPurchases();
				break;
			case "hudbtnBack":
				goBack();
				break;
			case "hudbtnFwd":
				goFwd();
				break; 
			case "hudbtnNewGame":
				aa.instance.gameMode = "MultiPlayer";
				showNewGameScreen();
				break; 
			case "hudbtnJoinGame":
				print("join...");
				aa.instance.gameMode = "MultiPlayer";
				joinRandomRoom();
				break; 
			case "hudbtnViewGames":
				showViewGamesScreen();
				break; 
			case "hudBtnResume":
				break; 
			case "hudBtnExit": 		
				print("APPLICATION QUIT!");
				exitGame();
				break;       
			default:
			break;
		}
	}
	
	/// <summary>
	/// Timeline from 0 s: the fader clears and the sub rises over 0–4 s, SubZone fades in over 3–5
	/// s and drifts to z 23 over 2–32 s, Kamchatka rises and fades in over 3–5 s, and Cyclops
	/// appears at 5 s. Kamchatka's fade completing hands over to introTween2.
	/// </summary>
	void introTween1() {
		LeanTween.alpha(blackFader, 0f, 4f).setEase(LeanTweenType.easeInQuad);
		LeanTween.moveY(sub, 0.3f, 4f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.alpha(txtSubZone,1f, 2f).setDelay(3);
		LeanTween.moveZ(txtSubZone,23f, 30f).setEase(LeanTweenType.easeOutQuad).setDelay(2f);
		LeanTween.moveY(txtKamchatka, 0.8f, 2f).setDelay(3f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.alpha(txtKamchatka,0.8f, 2f).setDelay(3f).setOnComplete(introTween2);
		
		LeanTween.alpha(txtCyclops, 1f, 0.2f).setDelay(5f);
	}
	
	/// <summary>
	/// Starts at about 5 s. Cyclops fades out over 7.5–9.5 s, and Kamchatka fades over 8–10 s,
	/// after which introTween3 ends the intro at about 10 s.
	/// </summary>
	void introTween2() {
		LeanTween.moveY(txtKamchatka, 0.7f, 2f).setDelay(3f).setEase(LeanTweenType.easeInQuad);
		LeanTween.alpha(txtKamchatka,0f, 2f).setDelay(3f).setOnComplete(introTween3);
		LeanTween.moveY(txtCyclops, 0.4f, 2f).setDelay(2.5f).setEase(LeanTweenType.easeInQuad);
		LeanTween.alpha(txtCyclops, 0f, 2f).setDelay(2.5f);
	}
	
	void introTween3() {
		introTweenCompleted();
	}
	
	/// <summary>
	/// Starts the connection with aa.instance.PUNgameVersion. The result arrives asynchronously
	/// through OnJoinedLobby or OnFailedToConnectToPhoton; if a connection already exists, it only
	/// marks the state as connected.
	/// </summary>
	void connectToPhoton() {
		if(!PhotonNetwork.connected){
			print("trying to connect to photon...");
			PhotonNetwork.ConnectUsingSettings (aa.instance.PUNgameVersion);
			if(!aa.instance.connectedToInternet){
				print ("not connected to internet?");
			}
		} else {
			networkstate = "connected";
		}
		
	}
	
	/// <summary>
	/// Starts an asynchronous load of the named scene and keeps the operation in async.
	/// </summary>
	void SyncLoadLevel(string levelName){
		async = Application.LoadLevelAsync(levelName);
		Load ();
	}
	
	IEnumerator Load() {
		yield return async;
	}
	
	/// <summary>
	/// Showing the renderer is the highlight; objects without the "hudbtn" tag are left alone.
	/// </summary>
	void hilite(GameObject btn) {
		if(btn.tag == "hudbtn"){
			btn.GetComponent<Renderer>().enabled = true;
		}
	}
	
	void lolite(GameObject btn) {
		btn.GetComponent<Renderer>().enabled = false;
	}
	
	void loliteButtons() {
		foreach (GameObject btn in hudButtons) {
			lolite(btn);
		}
	}
	
	/// <summary>
	/// Hides everything and then re-enables the pieces for the current state, so an object not
	/// named for a state stays hidden. With no free rooms, "multi" turns into "create new room",
	/// which shows from the next frame.
	/// </summary>
	public  void showButtons(){
		
		hideAll();

		switch(menustate){
			case "start":
				txtSubZone.active = true;
				btnSolo.active = true;
				btnRate.active = true;
				btnRefreshPurchases.active = true;
				sub.active = true;
			
				if(networkstate != "connected"){
					btnMultiEnabled.active = false;
					btnMultiDisabled.active = true;
					hudnetworkspinner.active = true;
				} else if(networkstate == "connected"){
					btnMultiEnabled.active = true;
					btnMultiDisabled.active = false;
					hudnetworkspinner.active = false;
				}
				break;
			case "multi":
				txtSubZone.active = true;
				btnBack.active = true;
				sub.active = true;
			
				if(numroomsavailable > 0){
					hudscreenMultiButtons.active = true;
				}else{
					hudscreenMultiButtons.active = false;
					print("no rooms");
					menustate = "create new room";
				}
				break;
			case "viewing games":
				sub.active = true;
				txtSubZone.active = true;
				btnBack.active = true;
				break;
			case "create new room":
				txtSubZone.active = true;
				btnBack.active = true;
				btnFwd.active = true;
				break; 
			case "player name":
				
				txtSubZone.active = true;
				btnBack.active = true;
				btnFwd.active = true;
				break;
			case "select sub":
				hudscreenSelectSub.active = true;
				btnBack.active = true;
				btnFwd.active = true;
				btnSelectSub.active = true;
				if(currentSub == 6){btnFwd.active = false;}
				break;
			default:
				break;
		}
		
		// The weapon panel, sub models and sub info screens are kept visible only during sub
		// selection.
		if(hudWeapons.activeSelf){
			if(menustate != "select sub"){
				hudWeapons.SetActive(false);
			}
		}
		
		if(menustate != "select sub"){
			foreach(GameObject subM in subScreens){
				subM.SetActive(false);
			}
			foreach (GameObject subP in subs) {
				subP.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Throttles connection attempts: with tryConnectTime 3, an attempt at Time.time 10.5 blocks
	/// further attempts until after 13.5, even though Update calls this every frame.
	/// </summary>
	void tryToConnect() {
		
		if( Time.time > tryConnectTimeCount ) {
			print ("trytoconnect()");
			tryConnectTimeCount = Time.time + tryConnectTime;
			connectToPhoton();
		}
		
	}
	
	/// <summary>
	/// Shows only the model and info screen at currentSub-1 (sub 4 uses index 3) and centres the
	/// model at x 0. No tween runs, so the completion step is called directly and subTweening stays
	/// false.
	/// </summary>
	void showSub(string dir) {
		hudWeapons.SetActive(true);
		
		foreach(GameObject subM in subScreens){
			subM.SetActive(false);
		}
		
		foreach(GameObject subM in subs){
			subM.SetActive(false);
		}
		
		subs[currentSub-1].SetActive(true);
		
		Vector3 curPos = subs[currentSub-1].transform.position;
		curPos.x = 0f;
		subs[currentSub-1].transform.position = curPos;
		subScreens[currentSub-1].SetActive(true);
		nextSubTweenComplete();
	}
	
	/// <summary>
	/// Clears the tween guard, then refreshes the purchase badges and the ammo text for the sub now
	/// shown.
	/// </summary>
	void nextSubTweenComplete () {
		subTweening = false;
		refreshPurchasedSubs();
		showSubData(currentSub);
	}
	
	void resetSubs() {
		Debug.Log ("Resetting Subs");
	}
	
	/// <summary>
	/// ppsubsUnlocked holds unlocked sub digits. With "1234" and currentSub 5, the free badge hides
	/// and the sub-5 buy badge shows. The special offer shows only while none of 4, 5 or 6 is
	/// unlocked.
	/// </summary>
	public void refreshPurchasedSubs() {
		if(aa.instance == null){
			return;
		}
		
		bool freeSub = (currentSub < 4);
		bool isBuySub4 = !aa.instance.ppsubsUnlocked.Contains("4");
		bool isBuySub5 = !aa.instance.ppsubsUnlocked.Contains("5");
		bool isBuySub6 = !aa.instance.ppsubsUnlocked.Contains("6");
		bool isSpecial = (isBuySub4 && isBuySub5 && isBuySub6);
		
		hudFree123.SetActive(freeSub);
		hudSub4Buy.SetActive((isBuySub4 && (currentSub == 4)));
		hudSub5Buy.SetActive((isBuySub5 && (currentSub == 5)));
		hudSub6Buy.SetActive((isBuySub6 && (currentSub == 6)));
		hudSpecialOffer.SetActive(isSpecial);
	}
	
	/// <summary>
	/// Subs 1–3 are always available; 4–6 only when their digit appears in ppsubsUnlocked.
	/// </summary>
	bool subIsAvailable() {
		if((currentSub < 4)){
			return true;
		}
		
		if((currentSub == 4) && aa.instance.ppsubsUnlocked.Contains("4")){
			return true;
		}
		if((currentSub == 5) && aa.instance.ppsubsUnlocked.Contains("5")){
			return true;
		}
		if((currentSub == 6) && aa.instance.ppsubsUnlocked.Contains("6")){
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Only locked subs 4–6 reach this. callingProgram is set before the request so the store's
	/// reply comes back to this menu's success and fail methods. The menu returns to "select sub"
	/// right after the request, and the outcome arrives later.
	/// </summary>
	void purchaseSub() {
		if(menustate != "purchasing"){
			menustate = "purchasing";
			
			string productID = string.Empty;
			
			if(currentSub == 4){productID = "subtyphoon";}
			if(currentSub == 5){productID = "subseawolf";}
			if(currentSub == 6){productID = "subborei";}
			
			pendingSubPurchase = currentSub;
			
			SoomlaManager.callingProgram = "mainmenu";
			SoomlaManager.Me.PurchaseItemId(productID);
			
			// show sub screen
			menustate = "select sub";
		}
	}
	
	/// <summary>
	/// A null unlock string counts as "123", and the digit is appended only if it is missing: "123"
	/// plus sub 5 gives "1235", and a repeat stays "1235". The sub then receives its starting ammo
	/// and everything is saved.
	/// </summary>
	public void successPurchaseSub(string msg) {
		string unlocked = aa.instance.ppsubsUnlocked ?? "123";
		string purchased = pendingSubPurchase.ToString();
		aa.instance.ppsubsUnlocked = unlocked.Contains(purchased) ? unlocked : unlocked + purchased;

		print("purchase success, subs unlocked=" + aa.instance.ppsubsUnlocked);
		
		switch(pendingSubPurchase){
		case 4:
			aa.instance.ppsub4_torp1 = 1000;
			aa.instance.ppsub4_torp2 = 500;
			aa.instance.ppsub4_extr1 = 1;
			aa.instance.ppsub4_extr2 = 0;
			break;
		case 5:
			aa.instance.ppsub5_torp1 = 1000;
			aa.instance.ppsub5_torp2 = 500;
			aa.instance.ppsub5_extr1 = 1;
			aa.instance.ppsub5_extr2 = 0;
			break;
		case 6:
			aa.instance.ppsub6_torp1 = 2000;
			aa.instance.ppsub6_torp2 = 1000;
			aa.instance.ppsub6_extr1 = 1;
			aa.instance.ppsub6_extr2 = 1;
			break;
		}
		 
		aa.instance.savePlayerPrefs();
		
		
		menustate = "select sub";
	}
	
	/// <summary>
	/// Unlocks are left untouched; the menu just returns to sub selection.
	/// </summary>
	public void failPurchaseSub(string msg) {
		print("purchase failure, subs unlocked=" + aa.instance.ppsubsUnlocked);
		print ("error=" + msg);
		
		menustate = "select sub";
	}
	
	void purchaseSpecial() {
		print("mainmenu.purchaseSpecial()");
		
		if(menustate != "purchasingSpecial"){
			// so we need to know which is the callback
			menustate = "purchasingSpecial";
			SoomlaManager.callingProgram = "mainmenu";
			
			SoomlaManager.Me.PurchaseAllSubsWithAmmo();
			
			
			// show sub screen
			menustate = "select sub";
		}
	}
	
	/// <summary>
	/// Unlocks all six subs in one assignment; ammo values are not changed here.
	/// </summary>
	public void successPurchaseSpecial(string msg) {
		print("purchase success special: allsubswithammo");
		
		aa.instance.ppsubsUnlocked = "123456";
		
		print("purchase success all subs with ammo");
		
		aa.instance.savePlayerPrefs();
		
		
		menustate = "select sub";
	}
	
	public void failPurchaseSpecial(string msg) {
		print("purchase special failure=");
		print ("error=" + msg);
		
		menustate = "select sub";
	}
	
	/// <summary>
	/// Resets the HUD to empty for showButtons; the weapon panel, sub models and info screens are
	/// handled separately there.
	/// </summary>
	void hideAll() {
		hudscreenLoading.active = false;
		hudscreenLoadingImg.active = false;
		hudnetworkspinner.active = false;
		btnMultiDisabled.active = false;
		btnMultiEnabled.active = false;
		btnSolo.active = false;
		btnRate.active = false;
		btnRefreshPurchases.active = false;
		btnSelectSub.active = false;
		hudscreenMultiButtons.active = false;
		txtSubZone.active = false;
		hudscreenSelectSub.active = false;
		btnBack.active = false;
		btnFwd.active = false;
		sub.active = false;
	}
	
	/// <summary>
	/// Picks the stats by currentSub, resets them to 0 first so an out-of-range sub shows zeros,
	/// and shows each extra-weapon icon only when its count is non-zero.
	/// </summary>
	void showSubData(int thesub) {
		torp1  = 0;
		torp2  = 0;
		extr1  = 0;
		extr2  = 0;
		switch(currentSub){
		case 1:
			torp1 = aa.instance.ppsub1_torp1;
			torp2 = aa.instance.ppsub1_torp2;
			extr1 = aa.instance.ppsub1_extr1;
			extr2 = aa.instance.ppsub1_extr2;
			break;
		case 2:
			torp1 = aa.instance.ppsub2_torp1;
			torp2 = aa.instance.ppsub2_torp2;
			extr1 = aa.instance.ppsub2_extr1;
			extr2 = aa.instance.ppsub2_extr2;
			break;
		case 3:
			torp1 = aa.instance.ppsub3_torp1;
			torp2 = aa.instance.ppsub3_torp2;
			extr1 = aa.instance.ppsub3_extr1;
			extr2 = aa.instance.ppsub3_extr2;
			break;
		case 4:
			torp1 = aa.instance.ppsub4_torp1;
			torp2 = aa.instance.ppsub4_torp2;
			extr1 = aa.instance.ppsub4_extr1;
			extr2 = aa.instance.ppsub4_extr2;
			break;
		case 5:
			torp1 = aa.instance.ppsub5_torp1;
			torp2 = aa.instance.ppsub5_torp2;
			extr1 = aa.instance.ppsub5_extr1;
			extr2 = aa.instance.ppsub5_extr2;
			break;
		case 6:
			torp1 = aa.instance.ppsub6_torp1;
			torp2 = aa.instance.ppsub6_torp2;
			extr1 = aa.instance.ppsub6_extr1;
			extr2 = aa.instance.ppsub6_extr2;
			break;
		default:
			break;
		}
		
		hudTextTorpedo1.text = "x " + torp1.ToString();
		hudTextTorpedo2.text = "x " + torp2.ToString();
		hudTextGold.text = "$ " + aa.instance.ppgold.ToString();
		
		hudWeaponExtra1.SetActive(!(extr1 == 0));
		hudWeaponExtra2.SetActive(!(extr2 == 0));
		
	}
	
	void fadeSubInfoScreen() {
		LeanTween.alpha(subScreens[currentSub-1],0f, 1f);

	}
	
	/// <summary>
	/// A small random pitch between 0.9 and 1.0 varies each replay.
	/// </summary>
	void playMorse() {
		if(!soundMorse.isPlaying){
			soundMorse.pitch = Random.Range(0.9f, 1.0f);
			soundMorse.Play();
		}
	}
	
	/// <summary>
	/// Used as LeanTween.value callbacks for the fades in StartUp and tapbutton.
	/// </summary>
	private void soundwindvolume(float val) {
		soundWind.volume = val;
	}
	
	private void soundenginevolume(float val) {
		soundEngine.volume = val;
	}
	
	private void soundmorsevolume(float val) {
		soundMorse.volume = val;
	}
	
	/// <summary>
	/// Cancels any running tween on the first six info screens, including the fade from
	/// fadeSubInfoScreen, before hiding them.
	/// </summary>
	void clearSubScreens() {
		for (int i = 0; i < 6; i++)
		{
			LeanTween.cancel(subScreens[i]);
			subScreens[i].active = false;
		}
	}
	
	/// <summary>
	/// For single play, it leaves any room and switches Photon to offline mode before the scene
	/// changes.
	/// </summary>
	private void loadLevel() {
		print("mainmenu.loadLevel");
		clearSubScreens();
		hudscreenSelectSub.active = false;
		hudscreenLoading.active = true;
		hudscreenLoadingImg.active = true;
		print("disconnect if singleplayer");
		
		if(aa.instance.gameMode == "SinglePlayer"){
			if(PhotonNetwork.inRoom){
				PhotonNetwork.LeaveRoom();
			}
			PhotonNetwork.offlineMode = true;
		}
		
		print ("mainmenu showad coroutine");
		StartCoroutine(levelAd());
	} 
	
	
	/// <summary>
	/// Waits 0.02 s so the loading screen can be drawn before the level load begins.
	/// </summary>
	private IEnumerator levelAd() {
		
		print("coroutine....level ad");
		yield return new WaitForSeconds(0.02f);
		showLevelAd ();
	}  
	
	/// <summary>
	/// Clears input so a held press does not carry into the next scene, and stops every coroutine
	/// on this component, then continues straight to the load.
	/// </summary>
	void showLevelAd() {
		print(	"show level ad");
		Input.ResetInputAxes();
		StopAllCoroutines();
		OnAdComplete_menu();
	}
	
	public void OnAdComplete_menu() {
		dd ("OnAdComplete_menu Ad complete...loading level");
		loadMainLevel ();
	}
	
	public void OnDisconnectedFromPhoton() { 
		print ("OnDisconnectedFromPhoton");
		
	}
	
	public void OnFinishedWatchingAd() { 
		print("mainmenu back from showing Ad");
	}
	
	/// <summary>
	/// Logs the final intent, disconnects, then loads the "terrain2" scene synchronously.
	/// </summary>
	void loadMainLevel() {
		print("loadMainLevel");
		print("=============== main menu final intent ======================");
		print("aa.instance.gameVersion=" + aa.instance.gameVersion);
		print("aa.instance.gameMode=" + aa.instance.gameMode);
		print("aa.instance.photonIntent=" + aa.instance.photonIntent);
		print("aa.instance.photonRoomName=" + aa.instance.photonRoomName);
		print("==================================================");
		
		PhotonNetwork.Disconnect();
		
		Application.LoadLevel("terrain2");
	}
	
	/// <summary>
	/// Logs Photon connection, room and player details for diagnosis only; it changes no state.
	/// </summary>
	void checknetwork() {
		print("mainmenu network check===============xxxxxxxxx network check:");
		print ("connected=" + PhotonNetwork.connected);
		print ("connectedandready=" + PhotonNetwork.connectedAndReady);
		print ("offlineMode=" + PhotonNetwork.offlineMode);
		print ("connectedandready=" + PhotonNetwork.connectedAndReady);
		if(PhotonNetwork.inRoom) {
			print (" we are in room :" +  PhotonNetwork.inRoom + " room name=" + PhotonNetwork.room.name);
			foreach( PhotonPlayer p in PhotonNetwork.playerList){
				print(  "  -->  player " + p.name + ", ID=" + p.ID) ;
			}
		}
		
		print ("isMasterClient=" + PhotonNetwork.isMasterClient);
		print ("isMessageQueueRunning=" + PhotonNetwork.isMessageQueueRunning);
		print ("countOfPlayers=" + PhotonNetwork.countOfPlayers);
		print ("countOfPlayerinRooms=" + PhotonNetwork.countOfPlayersInRooms);
		print("xxxxxxxxxxx end network check=====");
	} 
	
	/// <summary>
	/// The "exiting" guard makes repeat taps harmless and also halts Update before the application
	/// quits.
	/// </summary>
	void exitGame () {
		print("Exit game...");
		
		if (menustate != "exiting") {
			menustate = "exiting";
			print("Show Ad...");
			OnFinishedWatchingAd_MainmenuExit();
		}
	}
	
	public void OnFinishedWatchingAd_MainmenuExit() {
		print("OnFinishedWatchingAd_MainmenuExit..");
		print(">>>>>>>>>>>>>>>>> END OF GAME FROM MAIN MENU <<<<<<<<<<<<<<<<<<<<");
		
		Application.Quit();
	}
	
	/// <summary>
	/// Prints the message through MonoBehaviour.print.
	/// </summary>
	void dd (string msg) {
		print(""+msg);
	}
}
