/*
 * Plays one-shot and looping clips and runs a fixed set of ambient and alarm channels. playSound
 * builds a temporary "TempAudio" GameObject per call, picks a clip by name and destroys the object
 * after the clip's length unless it loops. playSoundEffects and stopSoundEffects drive nine
 * AudioSources on the manager's own object, fading volumes with LeanTween. Start must have run,
 * binding those sources by component order, before either of those two is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	private static SoundManager s_Instance = null;
	public static SoundManager instance{
		get{
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
				
			}
			if (s_Instance == null){
				GameObject obj = new GameObject("SoundManager");
				// A generated manager needs these sources before Start runs, so the indexed
				// lookups up to 8 succeed; they start with no clip.
				for (int i = 0; i < 9; i++) obj.AddComponent<AudioSource>();	// the nine effect sources Start takes
				s_Instance = obj.AddComponent(typeof(SoundManager)) as SoundManager;
				Debug.Log ("Could not locate an SoundManaer object.  SoundManager was Generated Automaticly.");
			}
			return s_Instance;
		}
		
	}

	private List<string> registeredSounds;
	private List<int> registeredSoundsState;
	private List<Transform> registeredSoundsPosition;

	public float nearDistance = 50;

	public AudioClip testsound;
	public AudioClip mediumFire;
	public AudioClip torpedoExplode;
	public AudioClip torpedoExplodeUnderwater;
	public AudioClip torpedo1Fire;
	public AudioClip torpedo2Fire;
	public AudioClip torpedo3Fire;
	public AudioClip mineTimerFire;
	public AudioClip underwaterBubble;
	public AudioClip waterSurfaceExplode;
	public AudioClip shipCruiserCannon;
	public AudioClip deadMusic;
	public AudioClip buttonClick;
	public AudioClip salvaging;
	public AudioClip gotSalvageItem;
	public AudioClip shootFireBall;
	public AudioClip fireOut;
	public AudioClip bellboy;
	public AudioClip foghorn;
	public AudioClip aimOnTarget;
	public AudioClip ping;
	public AudioClip playerArrive;
	public AudioClip playerLeave;
	public AudioClip zoomPeriscope;
	public AudioClip purchaseSucceed;
	public AudioClip purchaseFail;

	private AudioSource soundWind;
	private AudioSource soundUnderwater;
	public float maxUnderwaterVolume = 0.03f;
	public float maxSurfaceVolume = 0.03f;
	private AudioSource soundPing;
	private AudioSource soundTorpedo;
	private AudioSource soundDepthWarning;
	private AudioSource soundSubDamageAlarm;
	private AudioSource soundSubDead;
	private AudioSource soundSalvage;
	private AudioSource soundSalvaging;
	private AudioSource soundSpeedBoost;
	public AudioSource[] soundSources;

	public void Awake(){
	}

	public void Start () {
		// Channels are bound purely by the order of AudioSource components on the object, wind at
		// 0 through speed boost at 8; fewer than nine components throws IndexOutOfRangeException.
		soundSources = GetComponents<AudioSource> ();
		
		soundWind = soundSources [0];
		soundUnderwater = soundSources [1];
		soundPing = soundSources [2];
		soundTorpedo = soundSources [3];
		soundDepthWarning = soundSources [4];
		soundSubDamageAlarm = soundSources [5];
		soundSubDead = soundSources [6];
		soundSalvage = soundSources [7];
		soundSpeedBoost = soundSources [8];
	}

	
	/// <summary>
	/// Passing Vector3.zero sends the sound to the manager's own position, with pitch and volume 1,
	/// no loop and no parent.
	/// </summary>
	public void playSound(string soundname){ playSound(soundname, Vector3.zero, 1f, 1f, false, null); }
	public void playSound(string soundname, Vector3 pos, float newpitch, float newvolume, bool loop, Transform theParent){
		GameObject go = null;

		// sound 붙이려는 객체에 사운드 붙어 있으면 return
		if (theParent != null) {
			// Find searches only direct children, and a one-shot child keeps blocking new sounds
			// on that parent until it is destroyed at its clip's end.
			if(theParent.transform.Find("TempAudio")){
				return;
			}
			go = new GameObject("TempAudio");
			go.transform.position = pos;
			go.transform.parent = theParent;
		}
		else {
			go = new GameObject("TempAudio");
			// Vector3.zero stands for "no position", so a sound asked for at the exact world
			// origin plays at the manager instead.
			if (pos == Vector3.zero) {
				go.transform.position=this.transform.position;
			}
			else {
				go.transform.position = pos;
			}
		}
		AudioSource smp = go.AddComponent<AudioSource>();
		smp.rolloffMode = AudioRolloffMode.Logarithmic;

		if(loop) {
			smp.loop = true;
		}
		
		// Names with no case, or with an empty case such as "jump", leave clip null; the object is
		// still created, and for a non-looping call it is destroyed with zero delay.
		switch (soundname) {
		case "buttonClick":
			smp.clip = buttonClick;
			break;
		case "jump":
			break;
		case "projectileexplode":
			break;
		case "mineexplode":
			break;
		case "test1":
			smp.clip = testsound;
			break;
		case "mediumFire":
			smp.clip = mediumFire;
			break;
		case "torpedoExplode":
			smp.clip = torpedoExplode;
			break;
		case "torpedoExplodeUnderwater":
			smp.clip = torpedoExplodeUnderwater;
			break;
		case "torpedo1Fire":
			smp.clip = torpedo1Fire;
			break;
		case "torpedo2Fire":
			smp.clip = torpedo2Fire;
			break;
		case "underwaterBubble":
			smp.clip = underwaterBubble;
			break;
		case "waterSurfaceExplode":
			smp.clip = waterSurfaceExplode;
			break;
		case "shipCruiserCannon":
			smp.clip = shipCruiserCannon;
			break;
		case "deadMusic":
			smp.clip = deadMusic;
			break;
		case "salvaging":
			smp.clip = salvaging;
			break;
		case "gotSalvageItem":
			smp.clip = gotSalvageItem;
			break;
		case "shootFireBall":
			smp.clip = shootFireBall;
			break;
		case "fireOut":
			smp.clip = fireOut;
			break;
		case "bellboy":
			smp.clip = bellboy;
			break;
		case "foghorn":
			smp.clip = foghorn;
			break;
		case "purchaseSucceed":
			smp.clip = purchaseSucceed;
			break;
		case "purchaseFail":
			smp.clip = purchaseFail;
			break;
		case "aimOnTarget":
			smp.clip = aimOnTarget;
			break;			
		case "ping":
			smp.clip = ping;
			break;
		case "playerArrive":
			smp.clip = playerArrive;
			break;
		case "playerLeave":
			smp.clip = playerLeave;
			break;
		case "zoomPeriscope":
			smp.clip = zoomPeriscope;
			break;
		}
		smp.Stop ();
		smp.pitch = newpitch;
		smp.volume = newvolume;
		smp.Play ();
		// Looping sources are not destroyed by this method and stay until their object goes away
		// by other means.
		if (loop == false) {
			Destroy(go, smp.clip != null ? smp.clip.length : 0f);		
		}

	}

	/// <summary>
	/// Channels already playing are left alone, so calling this every frame neither restarts nor
	/// refades them; each start fades from 0 to vol over one second. depthWarning instead sets its
	/// volume directly on every call, even while playing. Unknown names do nothing.
	/// </summary>
	public void playSoundEffects(string sound, float vol, float pitch) {
		switch (sound) {
		case "surface":
			if(!soundWind.isPlaying){
				soundWind.volume=0f;
				soundWind.Play();
				LeanTween.value( gameObject, (float x)=>{soundWind.volume = x;}, 0, vol, 1f );

			}
			break;
		case "underwater":
			if(!soundUnderwater.isPlaying){
				soundUnderwater.volume=0f;
				soundUnderwater.Play();
				LeanTween.value( gameObject, (float x)=>{soundUnderwater.volume = x;}, 0, vol, 1f );
			}
			break;
		case "salvaging":
			if(!soundSalvage.isPlaying){
				soundSalvage.volume=0;
				soundSalvage.Play();
				LeanTween.value( gameObject, (float x)=>{soundSalvage.volume = x;}, 0, vol, 1f );
			}
			break;
		case "SubDead":
			if(!soundSubDead.isPlaying){
				soundSubDead.volume=0;
				soundSubDead.Play();
				LeanTween.value( gameObject, (float x)=>{soundSubDead.volume = x;}, 0, vol, 1f );
			}
			break;
		case "depthWarning":
			soundDepthWarning.volume = vol;
			if(!soundDepthWarning.isPlaying){
				soundDepthWarning.Play();
			}
			break;
		case "SubDamageAlarm":
			if(!soundSubDamageAlarm.isPlaying){
				soundSubDamageAlarm.volume=0;
				soundSubDamageAlarm.Play();
				LeanTween.value( gameObject, (float x)=>{soundSubDamageAlarm.volume = x;}, 0, vol, 1f );
			}
			break;
		case "speedBoost":
			if(!soundSpeedBoost.isPlaying){
				soundSpeedBoost.volume=0;
				soundSpeedBoost.Play();
				LeanTween.value( gameObject, (float x)=>{soundSpeedBoost.volume = x;}, 0, vol, 1f );
			}
			break;
		}
	}

	public void stopSoundEffects(string sound) {
		float nvol = 0;

		switch (sound) {
		case "underwater":
			// Asked every frame above water, each fade starts where the last one is, so the volume
			// only nears 0: once nearly silent the source stops, and a later play fades it in again.
			if(soundUnderwater.volume>0.01f){
				nvol = soundUnderwater.volume;
				LeanTween.value( gameObject, (float x)=>{soundUnderwater.volume = x;}, nvol, 0f, 0.5f );
			}
			else {
				soundUnderwater.Stop();
			}
			break;
		case "surface":
			if(soundWind.volume>0.01f){	// as underwater, asked every frame below water
				nvol = soundWind.volume;
				LeanTween.value( gameObject, (float x)=>{soundWind.volume = x;}, nvol, 0f, 0.5f );
			}
			else {
				soundWind.Stop();
			}
			break;
		case "salvaging":
			if(soundSalvage.volume>0){
				// Salvage fades over two seconds and only then stops through setOnComplete; the
				// channels below stop at once.
				LeanTween.value( gameObject, (float x)=>{soundSalvage.volume = x;}, soundSalvage.volume, 0, 2f ).setOnComplete(soundSalvage.Stop);
			}
			else {
				soundSalvage.Stop();
			}
			break;
		case "depthWarning":
			if ( soundDepthWarning.isPlaying ){
				soundDepthWarning.Stop();
			}
			break;
		case "SubDead":
			if ( soundSubDead.isPlaying ){
				soundSubDead.Stop();
			}
			break;
		case "SubDamageAlarm":
			if ( soundSubDamageAlarm.isPlaying ){
				soundSubDamageAlarm.Stop();
			}
			break;
		case "speedBoost":
			if ( soundSpeedBoost.isPlaying ){
				soundSpeedBoost.Stop();
			}
			break;
		}
	}
	private void fadeSalvage(float vol) {
		soundSalvage.volume = vol;
	}
	private void fadeUnderwater(float vol) {
		soundUnderwater.volume = vol;		
	}
	private void fadeWind(float vol) {
		soundWind.volume = vol;		
	}
	private void fadeSubDead(float vol) {
		soundSubDead.volume = vol;		
	}
	private void fadeSubDamageAlarm(float vol) {
		soundSubDamageAlarm.volume = vol;		
	}
	private void fadeSpeedBoost(float vol) {
		soundSpeedBoost.volume = vol;		
	}

}
