/*
 * Spawns a pooled particle prefab chosen by a string key at a hit point, and for most torpedo hits
 * schedules a delayed push and random spin on the object named "localPlayer". PSgo holds the most
 * recently spawned effect. applyXforceToPlayer writes the blast distance into dist only when it
 * schedules a push, and shakeCamera reads whatever dist holds when the Invoke runs.
 */
using UnityEngine;

public class ExplosionManager : MonoBehaviour {
	
	private shakeCamera shakeCam;
	
	private GameObject PSgo;
	private GameObject localPlayer;
	public GameObject waterSplashExplosion;
	public GameObject torpedoXaboveWater;
	public GameObject torpedoXaboveWaterTerrain;
	public GameObject torpedoXbelowWaterTerrain;
	public GameObject torpedoXaboveWaterIce;
	public GameObject torpedoXbelowWaterIce;
	public GameObject torpedoXaboveWaterFire;
	public GameObject shipFireMedium;
	public GameObject shipCruiserCannon;
	public float impactForce=150;
	float dist;
	Vector3 forceVec;
	//----------------------------------
	void Start () {
		shakeCam = Camera.main.GetComponent<shakeCamera>();
		print("shake="+shakeCam);
		PSgo=null;
		localPlayer=null;
	}	
	//----------------------------------
	public void makeExplosion(string explosionType, GameObject hitObject, Vector3 pos, Quaternion rot) {
		switch (explosionType) {
			case "torpedoXaboveWater":
				// Above-water torpedo hits are spawned just below the surface at y = -0.5 whatever
				// their height, and apply no force.
				pos.y=-0.5f;
				PSgo=ObjectPoolManager.CreatePooled(torpedoXaboveWater, pos, rot);
				break;
			case "torpedoXaboveWaterTerrain":
				PSgo=ObjectPoolManager.CreatePooled(torpedoXaboveWaterTerrain, pos, rot);
				applyXforceToPlayer(hitObject, pos);
				break;
			case "torpedoXbelowWaterTerrain":
				PSgo=ObjectPoolManager.CreatePooled(torpedoXbelowWaterTerrain, pos, rot);
				applyXforceToPlayer(hitObject, pos);
				break;
			case "torpedoXaboveWaterIce":
				PSgo=ObjectPoolManager.CreatePooled(torpedoXaboveWaterIce, pos, rot);
				applyXforceToPlayer(hitObject, pos);
				break;
			case "torpedoXbelowWaterIce":
				PSgo=ObjectPoolManager.CreatePooled(torpedoXbelowWaterIce, pos, rot);
				applyXforceToPlayer(hitObject, pos);
				break;
			case "torpedoXaboveWaterFire":
				PSgo=ObjectPoolManager.CreatePooled(torpedoXaboveWaterFire, pos, rot);
				applyXforceToPlayer(hitObject, pos);
				break;
//---------------------------------------
// SHIP SHOW EXPLOSIONS
			case "shipCruiserCannon":
				PSgo=ObjectPoolManager.CreatePooled(shipCruiserCannon, pos, rot);
				break;
		}
	}
	//----------------------------------
	public void makeFire(string fireType, float duration, GameObject parentObject, Vector3 pos) {
		switch (fireType) {
			case "shipFireMedium":
				PSgo=ObjectPoolManager.CreatePooled(shipFireMedium, pos, Quaternion.identity);
				// The pooled effect's delay, lifetime and parent are set right after spawning,
				// before it is moved and reparented.
				PSgo.GetComponent<PSobjectpool>().activateDelay=2;
				PSgo.GetComponent<PSobjectpool>().selfDestructTime=duration;
				PSgo.GetComponent<PSobjectpool>().theParent=parentObject.transform;
				Vector3 newFirePos=PSgo.transform.position;
				// Keeps the fire between heights 2 and 100, so a hit at y = 0.3 is lifted to 2.
				newFirePos.y=Mathf.Clamp(newFirePos.y,2f,100);
				PSgo.transform.position=newFirePos;
				PSgo.transform.parent=parentObject.transform;
				break;
		}
	}
	//----------------------------------
	void applyXforceToPlayer(GameObject hitObject, Vector3 pos) {
		// The player is looked up by name until found once, then cached; if none exists, nothing
		// is scheduled.
		if (!localPlayer) localPlayer=GameObject.Find("localPlayer");
		if (localPlayer) {
			float blastDist=Vector3.Distance(localPlayer.transform.position,pos);
			if (hitObject.name=="localPlayer") {
				dist=blastDist;
				Invoke("shakeCamera",0.1f); // delayed shake with force
			}
			else if (blastDist<50) {
				// The delay grows with distance: a blast 25 units away waits 0.5 s, and at 50 or
				// more nothing happens.
				dist=blastDist;
				Invoke("shakeCamera",dist/50f);
			}
		}
	}
	//----------------------------------
	void shakeCamera() {
		float torquePower=150;
		float forcePower=3000;
		// The backward push scales with 50 - dist, so at dist 10 the force is 40 * 3000 = 120000.
		localPlayer.GetComponent<Rigidbody>().AddForce(-localPlayer.transform.forward*((50f-dist)*forcePower),ForceMode.Force);
		// Random spin range also shrinks with distance: at dist 10, x torque is within ±12000 and
		// y within ±6000.
		localPlayer.GetComponent<Rigidbody>().AddRelativeTorque(new Vector3(Random.Range((-50+dist)*torquePower*2,(50-dist)*torquePower*2),Random.Range((-50+dist)*torquePower,(50-dist)*torquePower),0),ForceMode.Impulse);
	}
}
