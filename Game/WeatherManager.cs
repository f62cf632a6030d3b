/*
 * Runs a day/night cycle and a fog/mist cycle that are shared across a Photon room. Only the
 * master client runs the timers in Update, and it broadcasts each change by RPC to all clients,
 * itself included. Each client applies the state through setDay/setNight and setFogStyle, which
 * switch the fog objects on or off and start looping LeanTween alpha animations. StartUp must run
 * before Update does anything, because isActive starts false.
 */
using UnityEngine;

public class WeatherManager : Photon.MonoBehaviour
{
	
	/// <summary>
	/// Cached by the instance getter.
	/// </summary>
	private static WeatherManager s_Instance;
	
	public bool isFogOn = false;
	public bool isMistOn = false;
	public bool dayTime = true;
	/// <summary>
	/// lastDayTime and lastFogStyle hold the state setFogStyle last applied. Since lastDayTime
	/// starts false while dayTime starts true, the first call always applies.
	/// </summary>
	private bool lastDayTime;
	
	/// <summary>
	/// setFogStyle handles heavyFog, lightMist, mediumMist, noMist and noMistNoFog. Any other
	/// string only updates the last-applied state.
	/// </summary>
	public string fogStyle= "lightMist";
	string lastFogStyle="lightMist";
	[Range(0.0f, 1.0f)]
	public float mistAlpha;
	[Range(0.0f, 1.0f)]
	public float fogAlpha;
	
	public GameObject camFogDay;
	public GameObject mistFar;
	public GameObject mistNear;
	public GameObject mistNearNight;
	
	public GameObject lightHouse1;
	public GameObject lightHouse2;
	
	float dayNightTime=150f;
	float fogTime=50f;
	
	/// <summary>
	/// Absolute Time.time deadlines, not countdowns.
	/// </summary>
	float dayNightTimeCount;
	float fogTimeCount;
	
	/// <summary>
	/// Makes the bell warning fire once per day/night period.
	/// </summary>
	bool changedWarned=false;
	
	bool isActive;
	
	public void StartUp () {
		this.dayTime=true;
		camFogDay.active=false;
		mistFar.active=false;
		mistNear.active=false;
		mistNearNight.active=false;
		
		this.lightHouse1.active=false;
		this.lightHouse2.active=false;
		// Applied locally only; no RPC is sent here.
		setFogStyle("mediumMist");
		
		dayNightTimeCount=Time.time+dayNightTime;
		changedWarned=false;
		
		fogTimeCount=Time.time+fogTime;
		
		isActive=true;
		
	}
	
	
	
	/// <summary>
	/// Returns the cached instance, else one found in the scene, else a new GameObject with this
	/// component, whose object fields are then unassigned.
	/// </summary>
	public static WeatherManager instance {
		get {
			if (s_Instance == null) {
				s_Instance =  FindObjectOfType(typeof(WeatherManager)) as WeatherManager;
			}

			if (s_Instance == null) {
				var obj = new GameObject("WeatherManager");
				s_Instance = obj.AddComponent(typeof (WeatherManager)) as WeatherManager;
				Debug.Log ("Could not locate an WeatherManager object. WeatherManager was Generated Automaticly.");
			}

			return s_Instance;
		}
	}
	
	void Update () {
		if (isActive==false) return;
		if (PhotonNetwork.isMasterClient){
			// day/night
			if (Time.time>dayNightTimeCount) {
				dayTime=!dayTime;
				int dayt=1;
				if (dayTime==false) dayt=0;
				
				changedWarned=false;
				// Later periods vary between 130 and 170 seconds; only the first is exactly 150.
				dayNightTimeCount=Time.time+(dayNightTime+Random.Range(-20f ,20f));
				
				photonView.RPC( "rpc_changeDayNight",PhotonTargets.All,dayt );	
				
			} else 	if ((dayNightTimeCount-Time.time<6f) && (changedWarned==false)){
				// Reached when under 6 seconds remain and no warning has been sent yet this
				// period.
				changedWarned=true;
				photonView.RPC( "rpc_aboutToChange",PhotonTargets.All,0 );	
			}
			
			// fog
			
			if (Time.time>fogTimeCount) {
				// Like the day/night timer, the next roll comes in 30 to 70 seconds.
				fogTimeCount=Time.time+fogTime+Random.Range(-20f ,20f);
				
				// The integer Random.Range gives 0..99, so about 69 in 100 rolls pass. At night
				// the roll still uses up the timer but changes nothing.
				if (Random.Range(0 , 100)>30) {
					if (dayTime==true){
					print ("CCC 1 mast changing fog style...");
					this.changeFogStyle();
					// fogStyle is already updated on the master here. The RPC then runs
					// setFogStyle everywhere, including on the master.
					photonView.RPC( "rpc_changeFog",PhotonTargets.All,fogStyle );	
					}
				}
			}
			
		}
	}
	
	
	[PunRPC]
	void rpc_changeDayNight( int dayt ) {
		print ("weather rpc dayt="+dayt);
		// A client whose player has health 0 or less skips the change, so its visuals can lag
		// behind the room.
		if (PlayerManager.instance.health>0){
			if (dayt==1) {
				this.setDay();
			}else {
				this.setNight();
			}
			GameManager.instance.resetWeather();
		}else{
			print ("weather health<0???????????t="+dayt);
		}
	}
	
	[PunRPC]
	void rpc_aboutToChange( int dummy ) {
		if (PlayerManager.instance.health>0){
			SoundManager.instance.playSound("bellboy", Vector3.zero,1f,1f,false,null);
		}
	}
	
	[PunRPC]
	void rpc_changeFog( string thefogstyle ) {
		print("RPC change fog to style="+thefogstyle);
		this.setFogStyle(thefogstyle);
	}
	
	public void setFogStyle(string theFogStyle) {
		fogStyle=theFogStyle;
		
		// Returns early when neither the style nor day/night changed, so repeated RPCs don't
		// restart animations.
		if ((fogStyle!=lastFogStyle)||(this.dayTime!=lastDayTime)) {
			lastFogStyle=fogStyle;
			lastDayTime=dayTime;
			
			// Tweens are cancelled first so a new ping-pong loop never runs alongside an old one.
			if (LeanTween.isTweening(this.mistNear)) LeanTween.cancel(this.mistNear);
			if (LeanTween.isTweening(this.mistNearNight)) LeanTween.cancel(this.mistNearNight);
			if (LeanTween.isTweening(camFogDay)) LeanTween.cancel(camFogDay);
			
			switch(fogStyle) {
			case "heavyFog" :
				SoundManager.instance.playSound("foghorn", Vector3.zero,Random.Range(.7f,1f),Random.Range(.2f,0.5f),false,null);
				mistFar.active=true;
				if (dayTime==true){
					camFogDay.active=true;
					mistNear.active=true;
					mistNearNight.active=false;
				animateFogHeavy1();
				}else{
					camFogDay.active=false;
					mistNear.active=false;
					mistNearNight.active=true;
				}
				// Runs at night too, animating mistNear even though it was just deactivated.
				animateHeavyMist1();
				
				break;
			case "lightMist" :
				mistFar.active=true;
				LeanTween.cancel(camFogDay);
				camFogDay.active=false;
				if (LeanTween.isTweening(this.mistNear)) LeanTween.cancel(this.mistNear);
				if (LeanTween.isTweening(this.mistNearNight)) LeanTween.cancel(this.mistNearNight);
				if (dayTime==false){
					mistNear.active=false;
					mistNearNight.active=true;
				}else{					
					animateLightMist1();
					mistNear.active=true;
					mistNearNight.active=false;
				}
				break;
			case "mediumMist" :
				mistFar.active=true;
				if (LeanTween.isTweening(this.mistNear)) LeanTween.cancel(this.mistNear);
				if (LeanTween.isTweening(this.mistNearNight)) LeanTween.cancel(this.mistNearNight);
				if (dayTime==true){
					animateLightMist1();
					mistNear.active=true;
					mistNearNight.active=false;
					
				}else{
					animateMediumMistNight1();
					mistNear.active=false;
					mistNearNight.active=true;
				}
				if (LeanTween.isTweening(camFogDay)) LeanTween.cancel(camFogDay);
				// Fades the day fog to zero over 2 seconds without deactivating it.
				LeanTween.alpha(camFogDay , 0f,2f);
				animateHeavyMist1();
				
				break;
			// Leaves mistFar and camFogDay as they were.
			case "noMist" :
				mistNear.active=false;
				mistNearNight.active=false;
				
				break;
			case "noMistNoFog" :
				mistNear.active=false;
				mistNearNight.active=false;
				camFogDay.active=false;
				
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Each tween's completion starts its partner, so the pair loops until cancelled. With fogAlpha
	/// 0.8 the fog swings between 0.40–0.56 and 0.24–0.40.
	/// </summary>
	void animateFogHeavy1() {
		LeanTween.alpha(camFogDay ,Random.Range(0.5f,0.7f)*fogAlpha,Random.Range(6f,15f)).setOnComplete(this.animateFogHeavy2);
	}
	
	void animateFogHeavy2() {
		LeanTween.alpha(camFogDay , Random.Range(0.3f,0.5f)*fogAlpha,Random.Range(6f,10f)).setOnComplete(this.animateFogHeavy1).setDelay(Random.Range(1f,10f));
	}
	
	void animateLightMist1() {
		LeanTween.alpha(mistNear ,Random.Range(0.3f,0.5f)*mistAlpha,Random.Range(3f,8f)).setOnComplete(this.animateLightMist2);
	}
	
	void animateLightMist2() {
		LeanTween.alpha(mistNear , Random.Range(0.0f,0.1f)*mistAlpha,Random.Range(3f,8f)).setOnComplete(this.animateLightMist1);
	}
	
	
	void animateHeavyMist1() {
		LeanTween.alpha(mistNear ,Random.Range(0.6f,0.8f)*mistAlpha,Random.Range(5f,11f)).setOnComplete(this.animateHeavyMist2);
	}
	
	void animateHeavyMist2() {
		LeanTween.alpha(mistNear , Random.Range(0.4f,0.5f)*mistAlpha,Random.Range(4f,8f)).setOnComplete(this.animateHeavyMist1);
	}	
	
	void animateMediumMistNight1() {
		LeanTween.alpha(mistNearNight ,Random.Range(0.3f,0.5f)*mistAlpha,Random.Range(3f,8f)).setOnComplete(this.animateMediumMistNight2);
	}
	
	void animateMediumMistNight2() {
		LeanTween.alpha(mistNearNight , Random.Range(0.0f,0.1f)*mistAlpha,Random.Range(3f,8f)).setOnComplete(this.animateMediumMistNight1);
	}	
	
	
	/// <summary>
	/// dayTime changes before setFogStyle, so its day/night check sees a difference and reapplies
	/// the current style.
	/// </summary>
	public void setNight() {
		dayTime=false;
		setFogStyle(fogStyle);
		
		lightHouse1.active=true;
		lightHouse2.active=true;
		
		ShipMan.instance.setVis("night");
	}
	
	public void setDay() {
		dayTime=true;
		setFogStyle(fogStyle);
		
		lightHouse1.active=false;
		lightHouse2.active=false;
		
		if (fogStyle=="heavyFog") ShipMan.instance.setVis("fog");else ShipMan.instance.setVis("normal");
	}
	
	
	/// <summary>
	/// Moves between styles with weighted chances: lightMist goes to mediumMist when the roll is
	/// 41–99 (59%). mediumMist goes to lightMist 69% of the time, else to heavyFog. heavyFog goes
	/// back to mediumMist 69% of the time. Any other style stays.
	/// </summary>
	void changeFogStyle() {
		if (fogStyle=="lightMist") {
			if (Random.Range(0 , 100)>40) {
				fogStyle="mediumMist";
			}
		} else if (fogStyle=="mediumMist") {
			if (Random.Range(0 , 100)>30) {
				fogStyle="lightMist";
			} else {
				fogStyle="heavyFog";
			}
		} else 	if (fogStyle=="heavyFog") {
			if (Random.Range(0 , 100)>30) {
				fogStyle="mediumMist";
			}
		}
		
	}
	
	/// <summary>
	/// Resends the master's current state to every client. Clients already in that state skip
	/// setFogStyle's work, but resetWeather still runs.
	/// </summary>
	public void refreshWeather() {
		int dayt=1;
		if (dayTime==false) dayt=0;
		
		photonView.RPC( "rpc_changeDayNight",PhotonTargets.All,dayt );
		
		photonView.RPC( "rpc_changeFog",PhotonTargets.All,fogStyle );				
	}	
	
}
