/*
 * Spawns pooled particle prefabs chosen by a type name and pushes the local player near
 * explosions. The spawn methods store the object they create in PSgo. applyXforceToPlayer saves
 * the distance in dist only when it schedules shakeCamera by name, so a blast too far to shake the
 * player leaves a pending shake's distance as it was. Fires are attached to a parent object so they
 * move with it.
 */
using UnityEngine;
public class ExplosionMan : MonoBehaviour {
	
	
	
	public float impactForce = 150f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	
	
	static private ExplosionMan s_Instance;
	/// <summary>
	/// Lazy singleton: it finds an existing ExplosionMan in the scene, or creates a GameObject with
	/// one.
	/// </summary>
	static public ExplosionMan instance {
		get {
			if(s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(ExplosionMan)) as ExplosionMan;
			}
			
			if(s_Instance == null) {
				GameObject go = new GameObject("ExplosionMan");
				s_Instance = go.AddComponent(typeof(ExplosionMan)) as ExplosionMan;
				Debug.Log("Could not locate an ExplosionMan object.  AManager was Generated Automaticly.");
			}
			
			return s_Instance;
		}
	}
	
	
	shakeCamera shakeCam;
	
	/// <summary>
	/// The most recently spawned pooled object.
	/// </summary>
	GameObject PSgo;
	/// <summary>
	/// Cached local player object, looked up once from PlayerManager.
	/// </summary>
	GameObject localPlayer;
	
	public GameObject waterSplashExplosion;
	
	public GameObject torpedoXaboveWater;
	public GameObject torpedoXaboveWaterTerrain;
	public GameObject torpedoXbelowWaterTerrain;
	public GameObject torpedoXaboveWaterIce;
	public GameObject torpedoXbelowWaterIce;
	public GameObject torpedoXaboveWaterFire;
	
	public GameObject shipFireMedium;


	public GameObject shipCruiserCannon;
	
	public GameObject boobyTrapX;
	
	
	
	
	void Awake () {
	
	}
	
	/// <summary>
	/// An unknown explosion type spawns nothing. Of the types listed, only the terrain, ice and
	/// fire variants push the player.
	/// </summary>
	public void makeExplosion(string explosionType, GameObject hitObject, Vector3 pos, Quaternion rot) {

		print ("explosionManager: makeExplosion:"+ explosionType);
		
		switch(explosionType)
		{
			
		case "torpedoXaboveWater":
			// This effect is always placed at height -0.5, whatever y was passed in.
			pos.y = -0.5f;
			PSgo = ObjectPoolManager.CreatePooled(torpedoXaboveWater,pos, rot);
			break;
			
		case "torpedoXaboveWaterTerrain":
			PSgo = ObjectPoolManager.CreatePooled(torpedoXaboveWaterTerrain,pos, rot);
			
			applyXforceToPlayer(hitObject,pos);
			break;
		
		case "torpedoXbelowWaterTerrain":
			PSgo = ObjectPoolManager.CreatePooled(torpedoXbelowWaterTerrain,pos, rot);
			
			applyXforceToPlayer(hitObject,pos);
			break;

		case "torpedoXaboveWaterIce":
			PSgo = ObjectPoolManager.CreatePooled(torpedoXaboveWaterIce,pos, rot);
			applyXforceToPlayer(hitObject,pos);
			break;
		
		case "torpedoXbelowWaterIce":
			PSgo = ObjectPoolManager.CreatePooled(torpedoXbelowWaterIce,pos, rot);
			applyXforceToPlayer(hitObject,pos);
			break;
		case "torpedoXaboveWaterFire":
			PSgo = ObjectPoolManager.CreatePooled(torpedoXaboveWaterFire,pos, rot);
			applyXforceToPlayer(hitObject,pos);
			break;
		
		case "shipCruiserCannon":
			PSgo = ObjectPoolManager.CreatePooled(shipCruiserCannon,pos, rot);
			break;

		case "boobyTrap":
			PSgo = ObjectPoolManager.CreatePooled(boobyTrapX,pos, rot);
			break;


		}
		
	}
	
	//***********************************************
	public void makeFire(string fireType, float duration, GameObject parentObject, Vector3 pos) {
		// Only shipFireMedium is handled; any other fire type does nothing.
		switch(fireType)
		{
			
			
		case "shipFireMedium":
			PSgo = ObjectPoolManager.CreatePooled(shipFireMedium,pos, Quaternion.identity);
			// The fire starts after 2 s and ends after the given duration, as timed by
			// PSobjectpool.
			PSgo.GetComponent<PSobjectpool>().activateDelay = 2.0f;
			PSgo.GetComponent<PSobjectpool>().selfDestructTime = duration;
			PSgo.GetComponent<PSobjectpool>().theParent = parentObject.transform;

			Vector3 ppos = PSgo.transform.position;
			// The fire's height is clamped to 2..100 before it is parented, so it sits above the
			// water plane.
			ppos.y = Mathf.Clamp( ppos.y,2,100);
			PSgo.transform.position = ppos;
			PSgo.transform.parent = parentObject.transform;
			break;
			
	
		}
		
	}
	
	//***********************************************
	public void makeBoobyExplosion(Vector3 pos) {
		print ("MMMMMMM booby explosion");
			PSgo = ObjectPoolManager.CreatePooled(boobyTrapX,pos, Quaternion.identity);
		
	}
	
	//***********************************************
	public void makeBoobyExplosionLocal(Vector3 pos) {
		print ("MMMMMMM booby explosion local");
		PSgo = ObjectPoolManager.CreatePooled(boobyTrapX,pos, Quaternion.identity);
		applyXforceToPlayer(PlayerManager.instance.player,pos);
		
	}

	float dist;
	//cause a force to applied to enemy FROM explosion
	Vector3 forceVec;
	
	/// <summary>
	/// A direct hit on the local player shakes it after 0.1 s. Otherwise the delay grows with
	/// distance inside a 50-unit radius; for example, 25 units gives 0.5 s. Beyond 50 units nothing
	/// happens.
	/// </summary>
	void applyXforceToPlayer (GameObject hitObject, Vector3 pos) {
		
		if(!localPlayer) localPlayer = PlayerManager.instance.player;
		
		if(localPlayer)
		{
			float blastDist = Vector3.Distance(localPlayer.transform.position,pos);
			if(hitObject == PlayerManager.instance.player)
			{ 
				print("explosion apply force localplayer...");	 
				dist = blastDist;
				// Invoke finds the method by its string name, so renaming shakeCamera breaks this
				// call.
				Invoke("shakeCamera", 0.1f);
			}
			else if(blastDist<50.0f) { dist = blastDist; Invoke("shakeCamera", dist/50f); }
		}
		
	} //------------applyxforcetoplayer

	//------------------------------------------------------------------
	void shakeCamera(){
		
		
		// The strength scales with 50 - dist. At a distance of 10, the backward force is 40 * 1000
		// = 40000, and the random torque is up to ±4000 on x and ±2000 on y.
		float torqueF = 50 ;
		float forceMult = 1000.0f ;
		
		localPlayer.GetComponent<Rigidbody>().AddForce(-localPlayer.transform.forward*((50-dist)*forceMult), ForceMode.Force);
		localPlayer.GetComponent<Rigidbody>().AddRelativeTorque(new Vector3(
			Random.Range(-(50-dist)*torqueF*2f,(50-dist)*torqueF*2f),
			Random.Range(-(50-dist)*torqueF,(50-dist)*torqueF),
			0), ForceMode.Impulse);
	}
	

}
