/*
 * Runs a pooled torpedo or missile from launch to impact. activate sets the owner, position,
 * rotation and launch motion, and starts the self-destruct clock. Update ends the missile when
 * time runs out and holds player torpedoes at the surface. FixedUpdate steers the "torpedo2" model
 * toward its target. Collisions hand damage to DamageMan and effects to ExplosionMan, and the
 * water trigger and the timer do the same cleanup, returning the object to ObjectPoolManager.
 * reset clears the rigidbody's motion so a reused instance starts from rest.
 */
using UnityEngine;

public class missileScript : MonoBehaviour 
{
	private bool owner = false;
	public float selfDestructTime = 25f;
	/// <summary>
	/// Absolute Time.time at which the missile expires, set by activate as launch time plus
	/// selfDestructTime; for example, launching at 10 s with the default 25 gives 35 s.
	/// </summary>
	private float selfDestructTimeCount;

	private float homingRandomness = 0f;
	/// <summary>
	/// Gates both Update and FixedUpdate; activate sets it, while reset, destroyMe, missileCollide
	/// and the water trigger clear it.
	/// </summary>
	public bool isActive = false;
	public GameObject target;		// used for homing missiles
	/// <summary>
	/// Update checks for "playerTorpedo" and missileCollide checks for "shipMissile"; the value is
	/// also passed on to DamageMan.missileHit.
	/// </summary>
	public string missileType = "torpedo"; // playerTorpedo, torpedo (enemy missiles)
	/// <summary>
	/// "torpedo1" is held just under the surface in Update, and "torpedo2" homes on target in
	/// FixedUpdate and is clamped to y 0.
	/// </summary>
	public string missileModel = "torpedo1";
	public int missilePower = 100;
	public float homingForce = 100f;
	public float homingSpeed = 222f;
	private float angle = 0.0f;
	private float theta = 0.0f;
	
	// movement settings
	private float rotationRadius  = 100.0f;
	private float circleSpeed  = 1.0f;
	private float forwardSpeed  = -1.0f;
	private float circleSize  = 1.0f;
	private float circleGrowSpeed  = 0.1f;
	private float degrees  = 90.0f;
	
	private float homingSensitivity  = 0.6f;
	private float homingUnit  = 10.0f;
	private float homingFreq  = 2.0f;
	
	private int ownerID 		= 0;
	private string ownerType = "";

	private Vector3 tempRot;
	private Vector3 ypos;
	
	/// <summary>
	/// While this is false, the first time a torpedo1 rises above -2 its pitch is zeroed once and
	/// the flag is set back to true.
	/// </summary>
	public bool flatten = true; //used for throttling movement, so doesn't look like missile is popping in and out of collider
	
	// Use this for initialization

	void Start () 
	{
	}
	
	/// <summary>
	/// Clears velocity, rotation and spin so a pooled instance does not carry its last flight into
	/// the next activate, and puts selfDestructTime back to 25.
	/// </summary>
	public void reset(){
		isActive = false;
		selfDestructTime = 25f;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().rotation = Quaternion.identity;
		GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;
		homingRandomness = 0f;
	}
	
	/// <summary>
	/// ownID and ownType are stored only to be passed to DamageMan when the missile hits layer 13
	/// or 14.
	/// </summary>
	public void activate(int ownID, string ownType, Vector3 startPos, Quaternion startRot, float fireForce, Vector3 forceVector ){
		ownerID = ownID;
		ownerType = ownType;
		isActive = true;
		selfDestructTimeCount = Time.time + selfDestructTime;
		GetComponent<Rigidbody>().position = startPos;
		GetComponent<Rigidbody>().rotation = startRot;
		
		// A zero forceVector launches the missile from its own forward axis with fireForce; any
		// other vector becomes the velocity directly and fireForce is ignored.
		if(forceVector == Vector3.zero){ // missile fired normally
			 GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * fireForce);
		}else{
			GetComponent<Rigidbody>().velocity = forceVector;
		}
	}
	void Update () 
	{
		if(isActive){
			if (Time.time > selfDestructTimeCount) {
				destroyMe();
			}
			if(missileType == "playerTorpedo"){
				if(missileModel == "torpedo1"){
					// Anything above -2 is snapped to y -0.15, so a torpedo at -1 jumps to -0.15
					// and skims just under the surface instead of leaving the water.
					if(transform.position.y > -2f){
						transform.position = new Vector3(transform.position.x, -0.15f, transform.position.z);
						if (!flatten) {
							flatten = true;
							tempRot = transform.rotation.eulerAngles;
							tempRot.x = 0;
							transform.rotation = Quaternion.Euler(tempRot);
						}
					}
				}
				if(missileModel == "torpedo2"){
					if (transform.position.y > 0) {
						var tp = transform.position; tp.y=0; transform.position = tp;
					}	
				}
			}
		}
	}
	
	void FixedUpdate(){
		if(isActive){
			if(missileModel == "torpedo2"){
				// Each physics step sets the speed to 12 along the current facing, then turns at
				// most 44 degrees per second toward target, which is 0.88 degrees at a 0.02 s
				// step; target must be assigned beforehand.
				Vector3 tpos = target.transform.position;
				GetComponent<Rigidbody>().velocity = transform.forward * 12f;
				Quaternion targetRotation = Quaternion.LookRotation(tpos - GetComponent<Rigidbody>().transform.position);
				GetComponent<Rigidbody>().transform.rotation = Quaternion.RotateTowards(GetComponent<Rigidbody>().transform.rotation, targetRotation, 44f * Time.fixedDeltaTime);
				// A downward push while above y 0 works alongside the y clamp in Update to keep
				// this model in the water.
				if(GetComponent<Rigidbody>().transform.position.y > 0){
					GetComponent<Rigidbody>().AddForce(-Vector3.up * 1000f);
				}

			}
		}
	}
	
	
	void OnCollisionEnter(Collision collider)
	{
		// Only the first contact point is used as the hit position.
		missileCollide(collider.gameObject,collider.contacts[0]);
	}
	void OnTriggerEnter(Collider collider)
	{
		
		// Only objects tagged "water" end the missile here; other triggers are ignored.
		if(collider.gameObject.tag == "water"){
			isActive = false;
			ExplosionMan.instance.makeExplosion("torpedoXaboveWater",collider.gameObject,transform.position,Quaternion.identity);
			destroyMe();
		}
	}
	
	/// <summary>
	/// Clears isActive before pooling so the stored object stays inert until activate is called
	/// again.
	/// </summary>
	void destroyMe(){
		isActive = false;
		ObjectPoolManager.DestroyPooled(gameObject);
	}
	
	void missileCollide(GameObject collider,ContactPoint contact){
		isActive = false;
		// Layers 13 and 14 take damage; for layers 8 and 12 the explosion variant is chosen by
		// depth, with the "below water" version used under y -5.
		if(collider.layer == 13 || collider.layer == 14){
			if(missileType == "shipMissile"){
				ExplosionMan.instance.makeExplosion("torpedoXaboveWaterFire",collider,transform.position,Quaternion.identity);
			}
			DamageMan.instance.missileHit(missileType,missileModel,missilePower,transform.position,ownerID,ownerType,collider.gameObject,contact.point);
		}
		
		if(collider.gameObject.layer == 8){
			if(transform.position.y < -5){
				ExplosionMan.instance.makeExplosion("torpedoXbelowWaterTerrain",collider,transform.position,Quaternion.identity);
			}else{
				ExplosionMan.instance.makeExplosion("torpedoXaboveWaterTerrain",collider,transform.position,Quaternion.identity);
			}
		}
		
		if(collider.gameObject.layer == 12){
			if(transform.position.y < -5){
				ExplosionMan.instance.makeExplosion("torpedoXbelowWaterIce",collider,transform.position,Quaternion.identity);
			}else{
				ExplosionMan.instance.makeExplosion("torpedoXaboveWaterIce",collider,transform.position,Quaternion.identity);
			}
		}
		
		// Every collision, whatever the layer, ends with the missile returned to the pool.
		destroyMe();
	}
}
