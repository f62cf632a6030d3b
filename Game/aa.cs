/*
 * Keeps one persistent, game-wide object that holds session settings, device facts and the
 * player's saved progress, reached through the static instance property. Awake makes the first
 * copy survive scene loads and destroys any later copy. Start then detects the platform, measures
 * the display on Android, records the sleep timeout and loads stored preferences into the public
 * pp fields, giving a random name to a nameless or guest player. savePlayerPrefs writes the pp
 * fields back through EncryptedPlayerPrefs, and both the load and the save assign its key array
 * before any other call. The class also has random name helpers, a ping-based connection check
 * coroutine and Android-only screen logging to Google Analytics.
 */
using UnityEngine;
using System.Collections;

public class aa : MonoBehaviour
{
	
	private static aa s_Instance; //a private reference to a copy of this script for when we need to access it from outside
	
	public string gameMode = "SinglePlayer";
	public string googleAnalyticsKey = "UA-00000000-0";
	public string gameLevel = "menu";
	public string gameVersion = "7";
	public string PUNgameVersion = "SubZoneRelease7";
	public string deviceType = "unknown";
	public int gameSession = 1;
	public bool testMode = false;
	public string platform = "editor";
	public string photonIntent = "no photon";
	public string photonRoomName = string.Empty;
	/// <summary>
	/// Raised by one on each Start call of this component and printed in the logs.
	/// </summary>
	public int loadCount = 0;
	public bool dayTime = false;
	/// <summary>
	/// Start sets this to 0 on entry and to 1 once the prefs are loaded and the player name is
	/// settled.
	/// </summary>
	public int bootsequence = 0; //0=start 1=mainMenuVis 2=done
	public string googlePublicKey ="YOUR_GOOGLE_PLAY_PUBLIC_KEY"; 
	
	/// <summary>
	/// Filled by getDisplay on Android only; on other platforms these stay 0 and deviceType stays
	/// "unknown".
	/// </summary>
	public float displayWidthInches = 0f;
	public float displayHeightInches = 0f;
	public float displaySize = 0f;
	
	/// <summary>
	/// Set only by CheckConnectionToMasterServer, so it stays false until that coroutine has
	/// finished.
	/// </summary>
	public bool connectedToInternet = false;
	public bool inappPurchasesReady = false;
	
	//player preferences holders
	public string ppplayerName = string.Empty;
	public string ppHudAnimationStyle = "scaleUp";	//animation method on radar panel popups
	public int ppcurrentSub = 1;
	/// <summary>
	/// Kept as a string of sub numbers: the stored default is "123", and test mode widens it to
	/// "123456".
	/// </summary>
	public string ppsubsUnlocked = "123";
	public int ppgraphicsQuality = 1;
	public int ppguagesOn = 1;
	public int pphudOn = 1;
	public int ppweaponsOn = 1;
	public int ppsoundOn = 1;
	public int ppsubSpeed = 0; //0-normal 1-bonus
	
	/// <summary>
	/// The field starts at 0, but getPlayerPrefs falls back to 5000 when no gold is stored, so a
	/// first launch begins with 5000.
	/// </summary>
	public int ppgold = 0;
	public int pptotsubssunk = 0;
	public int pptotshipssunk = 0;
	public float pptottimeplayed = 0;
	
	public int ppIAPsubtyphoon = 0; //0=not owned 1=owned
	public int ppIAPsubseawolf = 0;
	public int ppIAPsubborei = 0;
	
	/// <summary>
	/// Six subs have four counters each. These initial values match the fallbacks getPlayerPrefs
	/// uses for a missing key, and savePlayerPrefs writes them under subN_torp1, subN_torp2,
	/// subN_extr1 and subN_extr2.
	/// </summary>
	public int ppsub1_torp1 = 100;  //# of torpedoes fish
	public int ppsub1_torp2 = 50;  //# of torpedoes nuke
	public int ppsub1_extr1 = 0;	//# of extra torp1 skins 
	public int ppsub1_extr2 = 0;
	public int ppsub2_torp1 = 100;  //# of torpedoes fish
	public int ppsub2_torp2 = 50;  //# of torpedoes nuke
	public int ppsub2_extr1 = 0;	//# of extra torp1 skins 
	public int ppsub2_extr2 = 0;
	public int ppsub3_torp1 = 100;  //# of torpedoes fish
	public int ppsub3_torp2 = 50;  //# of torpedoes nuke
	public int ppsub3_extr1 = 0;	//# of extra torp1 skins 
	public int ppsub3_extr2 = 0;
	
	public int ppsub4_torp1 = 1000;  //# of torpedoes fish
	public int ppsub4_torp2 = 500;  //# of torpedoes nuke
	public int ppsub4_extr1 = 1;	//# of extra torp1 skins
	public int ppsub4_extr2 = 0;
	
	public int ppsub5_torp1 = 1000;  //# of torpedoes fish
	public int ppsub5_torp2 = 500;  //# of torpedoes nuke
	public int ppsub5_extr1 = 1;	//# of extra torp1 skins
	public int ppsub5_extr2 = 0;
	
	public int ppsub6_torp1 = 2000;  //# of torpedoes fish
	public int ppsub6_torp2 = 1000;  //# of torpedoes nuke
	public int ppsub6_extr1 = 1;	//# of extra torp1 skins
	public int ppsub6_extr2 = 1;

	/// <summary>
	/// The first aa to wake claims s_Instance and is kept across scene loads, since
	/// DontDestroyOnLoad on a component keeps its whole GameObject. Any later copy, such as one in
	/// a scene that is loaded again, destroys its whole GameObject, so other components on that
	/// object go with it.
	/// </summary>
	void Awake (){ //init
		
		print(">>>>>> aa.Awake game SubZone...loadCount=" + loadCount);
		
		if(s_Instance == null) {
			s_Instance = this;
			GameObject.DontDestroyOnLoad(this);
		}
		else{
			if(this != s_Instance){
				GameObject.Destroy(this.gameObject);
			}
		}

	}//end Awake
	
	// Use this for initialization
	public void Start () {
		loadCount++;
		print(">>>>>>...............................  aa.Start " + loadCount);
		
		bootsequence = 0;		
		getPlatform();
		if (Application.platform == RuntimePlatform.Android) getDisplay();	// the Java bridge is there on Android alone
		getDeviceSettings();
		// The name check below must follow this call, because it overwrites ppplayerName with the
		// stored value or with "Guest".
		getPlayerPrefs();
		
		print ("ppplyaerNmae=" + ppplayerName);
		
		// An empty or "Guest" name becomes, for example, "Commander-QX42": two random capitals,
		// then Random.Range(11,99), whose int upper bound is exclusive, so 11 to 98. The new name
		// lives only in memory until savePlayerPrefs runs.
		if(ppplayerName == string.Empty || ppplayerName == "Guest"){
			string randname = randStringAlpha(2);
			randname = "Commander-" + randname + Random.Range(11,99).ToString();
			ppplayerName = randname;			
		}
		
		// Test mode overrides the values after they are loaded, so it affects only this session
		// unless a later save writes them out.
		if(testMode){
			ppsubsUnlocked = "123456"; //test mode show all subs unlocked
			ppsub6_torp1 = 2000;
			ppsub6_torp2 = 1000;
		}
		
		bootsequence = 1;
		
		print(">>>>>> aa.Start complete");
	}
	
	/// <summary>
	/// Resolves the single aa lazily: the cached reference first, then any aa in the loaded scenes,
	/// then a new GameObject named "aa" with the component added. AddComponent runs the new
	/// component's Awake at once, which already sets s_Instance and DontDestroyOnLoad. The pp
	/// fields still hold their field defaults until that object's Start runs.
	/// </summary>
	public static aa instance
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (aa)) as aa;
			}
 
			if (s_Instance == null)
			{
				GameObject go = new GameObject("aa");
				s_Instance = go.AddComponent(typeof (aa)) as aa;
				Debug.Log("Could not locate an aa object.  aa was Generated Automaticly.");
			}
			return s_Instance; 
		}
	}
	
	/// <summary>
	/// Must be started with StartCoroutine. It polls the ping every 0.1 s of game time for up to 5
	/// s; connectedToInternet becomes true only when the ping reports done inside that window, and
	/// false otherwise.
	/// </summary>
	private IEnumerator CheckConnectionToMasterServer(){
		
		// Start ping
		Ping pingMasterServer = new Ping("203.0.113.10");
		
		Debug.Log(pingMasterServer.ip);
		
		// Wait until the ping has finished
		// (NB. Don't do this with a long timeout on the main thread!)
		float startTime = Time.time;
		// Stop if time > 5 secs
		while (!pingMasterServer.isDone && (Time.time < (startTime + 5f))) {
			yield return new WaitForSeconds(0.1f);
		}
		
		// Check the results
		if (pingMasterServer.isDone) {
			connectedToInternet = true;
			Debug.Log("OK internet connection detected");
		} else {
			connectedToInternet = false;
			Debug.Log("NO internet connection detected!");
		}
		
	}
	
	/// <summary>
	/// Maps the running platform to a short name. Platforms not listed in the switch leave platform
	/// at its previous value, which starts as "editor".
	/// </summary>
	void getPlatform(){
		
		
		
		switch(Application.platform){
			case RuntimePlatform.WindowsPlayer:
				platform= "windows";
				break;
			case RuntimePlatform.WindowsEditor:
				platform = "editor";
				break;
			case RuntimePlatform.Android:
				platform = "android";
				break;
			case RuntimePlatform.IPhonePlayer:
				platform = "android";
				break;
		}

	}
	
	public void DoSomeThing(){
		Debug.Log("Doing something now", this);
	}
	
	/// <summary>
	/// Picks one of 24 adjectives and one of 21 nouns. The int Random.Range excludes its upper
	/// bound, so passing Length keeps each index in range, giving 504 pairs such as "Siberian
	/// Trench".
	/// </summary>
	public string RandRoomName() {
		string[] adjective = new string[24];
		string[] noun = new string[21];
		string roomname = string.Empty;
		
		adjective[0] = "Kronotsky";
		adjective[1] = "Polevskoy";
		adjective[2] = "Vasilev";
		adjective[3] = "Western";
		adjective[4] = "Laptev";
		adjective[5] = "Golovin";
		adjective[6] = "Norilsk";
		adjective[7] ="North";
		adjective[8] = "Tumanskaya";
		adjective[9] = "East";
		adjective[10] = "West";
		adjective[11] = "Karamazov";
		adjective[12] = "Manchurian";
		adjective[13] = "Black";
		adjective[14] = "Sakhalin";
		adjective[15] = "Keta";
		adjective[16] = "Siberian";
		adjective[17] = "Russian";
		adjective[18] = "Okhotsk";
		adjective[19] = "Pacific";
		adjective[20] = "Rocky";
		adjective[21] = "Ulyanovsk";
		adjective[22] = "Dobryanka";
		adjective[23] = "Igarka";
		
		noun [0] = "Fathoms";
		noun [1] = "Divide";
		noun [2] = "Reach";
		noun [3] = "Deep";
		noun [4] = "Basin";
		noun [5] = "Bay";
		noun [6] = "Channel";
		noun [7] = "Fjord";
		noun [8] = "Gulf";
		noun [9] = "Harbor";
		noun [10] = "Inlet ";
		noun [11] = "Ocean";
		noun [12] = "Run";
		noun [13] = "Sea";
		noun [14] = "Sound";
		noun [15] = "Strait";
		noun [16] = "Tide";
		noun [17] = "Passage";
		noun [18] = "Range";
		noun [19] = "Trench";
		noun [20] = "Waters";
		
		roomname = adjective[Random.Range(0, adjective.Length)] + " " + noun[Random.Range(0, noun.Length)];
		return roomname;		
	}
	
	/// <summary>
	/// Loads every pp field from EncryptedPlayerPrefs, each with a fallback for a missing value.
	/// The key array is assigned first so that every later Get and Set in this call uses it.
	/// </summary>
	void getPlayerPrefs(){
		print(".....Getting player prefs");
		string[] keys = new string[5];	
		keys[0] = "KEY_PLACEHOLDER_1";
		keys[1] = "KEY_PLACEHOLDER_2";
		keys[2] = "KEY_PLACEHOLDER_3";
		keys[3] = "KEY_PLACEHOLDER_4";
		keys[4] = "KEY_PLACEHOLDER_5";
		EncryptedPlayerPrefs.keys = keys;
		
		// These five values are written with defaults when PlayerPrefs has no entry under their
		// name, before any of the reads below.
		if (!PlayerPrefs.HasKey("HudAnimationStyle")) {
			EncryptedPlayerPrefs.SetString("HudAnimationStyle", "scaleUp");
		}
		
		if (!PlayerPrefs.HasKey("subSpeed")) {
			EncryptedPlayerPrefs.SetInt("subSpeed", 0);
		}
		
		if (!PlayerPrefs.HasKey("totsubssunk")) {
			EncryptedPlayerPrefs.SetInt("totsubssunk", 0);
		}
		
		if (!PlayerPrefs.HasKey("totshipssunk")) {
			EncryptedPlayerPrefs.SetInt("totshipssunk", 0);
		}
		
		if (!PlayerPrefs.HasKey("tottimeplayed")) {
			EncryptedPlayerPrefs.SetFloat("tottimeplayed", 0f);
		}
		
		// The fallbacks here set first-launch values: for example, gold falls back to 5000 and the
		// name to "Guest", which Start then replaces.
		ppplayerName = EncryptedPlayerPrefs.GetString("playerName", "Guest");	
		ppHudAnimationStyle = EncryptedPlayerPrefs.GetString("HudAnimationStyle", "alphaFade");
		ppcurrentSub = EncryptedPlayerPrefs.GetInt("currentSub", 1);	
		ppsubsUnlocked = EncryptedPlayerPrefs.GetString("subsUnlocked", "123");	
		ppgraphicsQuality = EncryptedPlayerPrefs.GetInt("graphicsQuality", 1);		
		ppguagesOn = EncryptedPlayerPrefs.GetInt("guagesOn", 1);
		pphudOn = EncryptedPlayerPrefs.GetInt("hudOn", 1);
		ppweaponsOn = EncryptedPlayerPrefs.GetInt("weaponsOn", 1);
		ppsoundOn = EncryptedPlayerPrefs.GetInt("soundOn", 1);		
		ppsubSpeed = EncryptedPlayerPrefs.GetInt("subSpeed", 0);		
		pptotsubssunk = EncryptedPlayerPrefs.GetInt("totsubssunk", 0);	
		pptotshipssunk = EncryptedPlayerPrefs.GetInt("totshipssunk", 0);	
		pptottimeplayed = EncryptedPlayerPrefs.GetFloat("tottimeplayed", 0f);	
		ppgold = EncryptedPlayerPrefs.GetInt("gold", 5000);	
		
		ppsub1_torp1 =  EncryptedPlayerPrefs.GetInt ("sub1_torp1", 100);	 //amount of torps
		ppsub1_torp2 =  EncryptedPlayerPrefs.GetInt ("sub1_torp2", 50);	
		ppsub1_extr1 =  EncryptedPlayerPrefs.GetInt ("sub1_extr1", 0);	
		ppsub1_extr2 =  EncryptedPlayerPrefs.GetInt ("sub1_extr2", 0);
		
		ppsub2_torp1 =  EncryptedPlayerPrefs.GetInt ("sub2_torp1", 100);	 //amount of torps
		ppsub2_torp2 =  EncryptedPlayerPrefs.GetInt ("sub2_torp2", 50);	
		ppsub2_extr1 =  EncryptedPlayerPrefs.GetInt ("sub2_extr1", 0);	
		ppsub2_extr2 =  EncryptedPlayerPrefs.GetInt ("sub2_extr2", 0);
		
		ppsub3_torp1 =  EncryptedPlayerPrefs.GetInt ("sub3_torp1", 100);	 //amount of torps
		ppsub3_torp2 =  EncryptedPlayerPrefs.GetInt ("sub3_torp2", 50);	
		ppsub3_extr1 =  EncryptedPlayerPrefs.GetInt ("sub3_extr1", 0);	
		ppsub3_extr2 =  EncryptedPlayerPrefs.GetInt ("sub3_extr2", 0);
		
		ppsub4_torp1 =  EncryptedPlayerPrefs.GetInt ("sub4_torp1", 1000);	 //amount of torps
		ppsub4_torp2 =  EncryptedPlayerPrefs.GetInt ("sub4_torp2", 500);	
		ppsub4_extr1 =  EncryptedPlayerPrefs.GetInt ("sub4_extr1", 1);	
		ppsub4_extr2 =  EncryptedPlayerPrefs.GetInt ("sub4_extr2", 0);
		
		ppsub5_torp1 =  EncryptedPlayerPrefs.GetInt ("sub5_torp1", 1000);	 //amount of torps
		ppsub5_torp2 =  EncryptedPlayerPrefs.GetInt ("sub5_torp2", 500);	
		ppsub5_extr1 =  EncryptedPlayerPrefs.GetInt ("sub5_extr1", 1);	
		ppsub5_extr2 =  EncryptedPlayerPrefs.GetInt ("sub5_extr2", 0);
		
		ppsub6_torp1 =  EncryptedPlayerPrefs.GetInt ("sub6_torp1", 2000);	 //amount of torps
		ppsub6_torp2 =  EncryptedPlayerPrefs.GetInt ("sub6_torp2", 1000);	
		ppsub6_extr1 =  EncryptedPlayerPrefs.GetInt ("sub6_extr1", 1);	
		ppsub6_extr2 =  EncryptedPlayerPrefs.GetInt ("sub6_extr2", 1);
		print ("xxx aa.instance.getplayerprefs topr1=" + ppsub1_torp1);
		
	}
	
	/// <summary>
	/// Writes every pp field back under the same names getPlayerPrefs reads. The key array is set
	/// again here, so a save does not depend on getPlayerPrefs having run first. No
	/// PlayerPrefs.Save call is made here, so when the data reaches disk is left to Unity or to
	/// callers.
	/// </summary>
	public void savePlayerPrefs() {
		print(".....Saving player prefs");
		string[] keys = new string[5];	
		keys[0] = "KEY_PLACEHOLDER_1";
		keys[1] = "KEY_PLACEHOLDER_2";
		keys[2] = "KEY_PLACEHOLDER_3";
		keys[3] = "KEY_PLACEHOLDER_4";
		keys[4] = "KEY_PLACEHOLDER_5";
		EncryptedPlayerPrefs.keys = keys;
		
		EncryptedPlayerPrefs.SetString("playerName", ppplayerName);
		EncryptedPlayerPrefs.SetString("HudAnimationStyle", ppHudAnimationStyle);
		EncryptedPlayerPrefs.SetInt("currentSub", ppcurrentSub);
		EncryptedPlayerPrefs.SetString("subsUnlocked", ppsubsUnlocked);
		EncryptedPlayerPrefs.SetInt("graphicsQuality", ppgraphicsQuality);
		EncryptedPlayerPrefs.SetInt("guagesOn", ppguagesOn);
		EncryptedPlayerPrefs.SetInt("hudOn", pphudOn);
		EncryptedPlayerPrefs.SetInt("weaponsOn", ppweaponsOn);
		EncryptedPlayerPrefs.SetInt("soundOn", ppsoundOn);
		EncryptedPlayerPrefs.SetInt("subSpeed", ppsubSpeed);
		EncryptedPlayerPrefs.SetInt("gold", ppgold);
		EncryptedPlayerPrefs.SetInt("totsubssunk", pptotsubssunk);
		EncryptedPlayerPrefs.SetInt("totshipssunk", pptotshipssunk);
		EncryptedPlayerPrefs.SetFloat("tottimeplayed", pptottimeplayed);
		
		EncryptedPlayerPrefs.SetInt ("sub1_torp1", ppsub1_torp1);	 //amount of torps
		EncryptedPlayerPrefs.SetInt ("sub1_torp2", ppsub1_torp2);
		EncryptedPlayerPrefs.SetInt ("sub1_extr1", ppsub1_extr1);
		EncryptedPlayerPrefs.SetInt ("sub1_extr2", ppsub1_extr2);
		
		EncryptedPlayerPrefs.SetInt ("sub2_torp1", ppsub2_torp1);	 //amount of torps
		EncryptedPlayerPrefs.SetInt ("sub2_torp2", ppsub2_torp2);	
		EncryptedPlayerPrefs.SetInt ("sub2_extr1", ppsub2_extr1);
		EncryptedPlayerPrefs.SetInt ("sub2_extr2", ppsub2_extr2);
		
		EncryptedPlayerPrefs.SetInt ("sub3_torp1", ppsub3_torp1);
		EncryptedPlayerPrefs.SetInt ("sub3_torp2", ppsub3_torp2);	
		EncryptedPlayerPrefs.SetInt ("sub3_extr1", ppsub3_extr1);
		EncryptedPlayerPrefs.SetInt ("sub3_extr2", ppsub3_extr2);
		
		EncryptedPlayerPrefs.SetInt ("sub4_torp1", ppsub4_torp1);
		EncryptedPlayerPrefs.SetInt ("sub4_torp2", ppsub4_torp2);	
		EncryptedPlayerPrefs.SetInt ("sub4_extr1", ppsub4_extr1);
		EncryptedPlayerPrefs.SetInt ("sub4_extr2", ppsub4_extr2);
		
		EncryptedPlayerPrefs.SetInt ("sub5_torp1", ppsub5_torp1);
		EncryptedPlayerPrefs.SetInt ("sub5_torp2", ppsub5_torp2);	
		EncryptedPlayerPrefs.SetInt ("sub5_extr1", ppsub5_extr1);
		EncryptedPlayerPrefs.SetInt ("sub5_extr2", ppsub5_extr2);
		
		EncryptedPlayerPrefs.SetInt ("sub6_torp1", ppsub6_torp1);
		EncryptedPlayerPrefs.SetInt ("sub6_torp2", ppsub6_torp2);	
		EncryptedPlayerPrefs.SetInt ("sub6_extr1", ppsub6_extr1);
		EncryptedPlayerPrefs.SetInt ("sub6_extr2", ppsub6_extr2);
		print ("xxx aa.instance.SAVEPREFS torp1=" + ppsub1_torp1);
	}
	
	#region DeviceInfo
	/// <summary>
	/// Reads Android DisplayMetrics through the Java bridge and derives the physical size. Width
	/// and height in inches are pixels divided by the dots per inch on that axis, and displaySize
	/// is the diagonal by Pythagoras. For example, 1080 by 1920 pixels at 420 dpi gives about 2.57
	/// by 4.57 inches and a diagonal near 5.24, so deviceType becomes "phone".
	/// </summary>
	void getDisplay(){
		// dimentions via plugin...
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaClass cDisplayMetrics = new AndroidJavaClass("android.util.DisplayMetrics");
		AndroidJavaObject DisplayMetricsInstance = new AndroidJavaObject("android.util.DisplayMetrics");
		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject m_WindowManager = currentActivity.Call<AndroidJavaObject>("getWindowManager");
		AndroidJavaObject m_Display = m_WindowManager.Call<AndroidJavaObject>("getDefaultDisplay");
		
		// getMetrics fills the passed Java object in place, so its fields are read from
		// DisplayMetricsInstance afterwards.
		m_Display.Call("getMetrics", DisplayMetricsInstance);
		
		float nDensity = DisplayMetricsInstance.Get<float>("density");
		int nDensityDPI = DisplayMetricsInstance.Get<int>("densityDpi");
		int nHeightPixels = DisplayMetricsInstance.Get<int>("heightPixels");
		int nWidthPixels = DisplayMetricsInstance.Get<int>("widthPixels");
		float nScaledDensity = DisplayMetricsInstance.Get<float>("scaledDensity");
		
		float nXDPI = DisplayMetricsInstance.Get<float>("xdpi");
		float nYDPI = DisplayMetricsInstance.Get<float>("ydpi");

		
		displayWidthInches = nWidthPixels / nXDPI;
		displayHeightInches = nHeightPixels / nYDPI;
		
		float hypotenuse = (displayWidthInches * displayWidthInches) + (displayHeightInches * displayHeightInches);
		displaySize = Mathf.Sqrt(hypotenuse);
		
		Debug.Log("android.util.DisplayMetrics:");
		Debug.Log("nDensity: " + nDensity);
		Debug.Log("nDensityDPI: " + nDensityDPI);
		Debug.Log("nHeightPixels: " + nHeightPixels);
		Debug.Log("nWidthPixels: " + nWidthPixels);
		Debug.Log("nScaledDensity: " + nScaledDensity);
		Debug.Log("nXDPI: " + nXDPI);
		Debug.Log("nYDPI: " + nYDPI);
		Debug.Log("width inches: " + displayWidthInches);
		Debug.Log("height inches: " + displayHeightInches);
		Debug.Log("size: " + displaySize);
		
		// A diagonal of 6 inches or more counts as a tablet.
		if(displaySize >= 6){
			deviceType = "tablet";
		}else{
			deviceType = "phone";
		}
		
	}
	
	void setQuality(){
		
	}
	
	/// <summary>
	/// Draws len characters from 62 letters and digits, each pick equally likely; a len of 0 or
	/// less returns an empty string. The int Random.Range excludes alphabet.Length, so every index
	/// is valid.
	/// </summary>
	public string randString(int len) {
		string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
		string randomString = string.Empty;
		
		for (int i = 0; i < len; i++) {
			randomString += alphabet[Random.Range(0, alphabet.Length)];
		}

		return randomString;
	}
	
	/// <summary>
	/// Works like randString but uses only the 26 capital letters; Start uses it for the two
	/// letters of a generated player name.
	/// </summary>
	public string randStringAlpha(int len) { //letters only
		string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		string randomString = string.Empty;
		
		for (int i = 0; i < len; i++) {
			randomString += alphabet[Random.Range(0, alphabet.Length)];
		}

		return randomString;
	}
	
	/// <summary>
	/// Holds Screen.sleepTimeout as read by getDeviceSettings during Start.
	/// </summary>
	public int dSetSleepTimeout;
	
	void getDeviceSettings(){
		dSetSleepTimeout = Screen.sleepTimeout;
	}
	


	#endregion
	
	
	#region GoogleAnalytics
	
	mainMenu mainmenu;
	
	/// <summary>
	/// Logs a screen view only when platform holds "android" and a GoogleAnalytics instance exists;
	/// otherwise the call does nothing.
	/// </summary>
	public void gaScreen(string thescreen){
		if(platform == "android"){
			if(GoogleAnalytics.instance){
				GoogleAnalytics.instance.LogScreen(thescreen);
			}
		}
	}
	
	#endregion


}
