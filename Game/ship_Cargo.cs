/*
 * Drives a cargo ship through a string state machine. The ship circles a center point while
 * "moving", tilts and sinks with gravity while "dying", and explodes once it hits terrain or its
 * death timer runs out. Hits from takeHit lower health and slow the ship. Reaching zero health
 * switches on physics and the destroyed texture.
 */
using UnityEngine;

public class ship_Cargo : MonoBehaviour {
	
	/// <summary>
	/// Fixed digit string read by getSalvageItemAt; a slot index of 0 to 9 returns that same digit.
	/// </summary>
	private string salvageItems = "0123456789";
	
	public string state = "start";
			
	public Transform center;
	public float speed;
	
	public ParticleSystem chimneySmoke;
	public int health = 1000;
	Vector3 v;
	
	public bool isMoving = false;
	
	public bool salvageable = false;
	
	float salvageTimer;
	float salvageTimerCount;
	int salvageTimes;
	
	public float timeDead = 3f;
	float timeDeadCount;
	bool diedHitTerrain = false;
	Transform tr;
	
	public GameObject model;
	
	public Texture destroyedTexture;
	
	float deathAngle;
	float deathTwist;
	
	ExplosionManager explosionManager;


	void Start () {
		explosionManager = (ExplosionManager)FindObjectOfType(typeof(ExplosionManager));

		// The per-ship sinking pose: it tilts until its x angle reaches deathAngle and rolls by
		// deathTwist degrees per second.
		deathAngle = Random.Range(20f,80f);
		deathTwist = Random.Range(-12f,12f);
		
		// Circling needs center to be assigned, because its position is read here and every frame.
		if(isMoving) {
			v = transform.position - center.position;
			state = "moving";
		}
		
		tr = transform;
	}
	
	void Update () {
		
		if(state == "dead") { return;}
		
		switch(state) {
		case "moving":
			// speed is in degrees per second around the world up axis through center.
			transform.RotateAround(center.position,Vector3.up,Time.deltaTime * speed);
			break;
		case "dying":
			if(Time.time > timeDeadCount) {
				print ("dead timeout");
				state = "dead";
				die ();
			}
			break;
		}
			
	}
	
	public void FixedUpdate() {
		if(state == "dying") {
			// tilt to make it look real
			Vector3 angles = tr.eulerAngles;
			// Pitches by 0.75 to 2 degrees per second until the x euler angle passes deathAngle,
			// rolling the whole time.
			if(angles.x < deathAngle) {
				tr.Rotate(Random.Range(0.75f,2f) * Time.fixedDeltaTime, 0, deathTwist * Time.fixedDeltaTime);
			}
			print ("tilting =" + tr.eulerAngles.x);
		}	
	}
	
	
	

	public void takeHit (int hitAmount) {
		if(state == "dying" ||state == "dead") { print ("shipcargo taqkehit but already dead");return;}
			else { print ("shipcargo taqkehit");}
			
		health -= hitAmount;
		// Each hit keeps only 60% of the turning speed, so two hits leave 36%.
		speed *= 0.6f;
		
		if(health <= 0) {
			// Turning off kinematic mode and turning on gravity hands the ship to physics so it
			// sinks. The timeDead countdown is a fallback in case it never reaches terrain.
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<Rigidbody>().useGravity = true;
			timeDeadCount = Time.time + timeDead;
			model.GetComponent<Renderer>().material.mainTexture = destroyedTexture;
			state = "dying";
		}
		
		
	}	
		
	
	
	void OnCollisionEnter (Collision c) {
		
		print ("ship cargo in state " + state + " collision with " + c.gameObject.name);
		if(state == "dead") { return; } // already hit terrain
		if(c.gameObject.name == "terrain") {
			// Terrain contact only counts while dying; a live ship hitting terrain does nothing.
			if(state == "dying") {
				state = "dead";
				die ();
			}
		}
	}

	public string getSalvageItemAt(int salvageSlot) {
		return salvageItems.Substring(salvageSlot,1);
	}
	
	void die () {
		
		print ("shipcargo die()");
		destroyMe();
	}
	
	/// <summary>
	/// Plays the explosion and switches off child objects whose names contain "Light" or "Audio".
	/// The ship's own GameObject stays in the scene.
	/// </summary>
	void destroyMe() {
		
		explosionManager.makeExplosion("torpedoXbelowWaterTerrain",gameObject,transform.position,Quaternion.identity);
		
		Transform[] ts = GetComponentsInChildren<Transform>();
		foreach(Transform t in ts) {
			print ("child=" + t.name);
			if(t.name.Contains("Light")) {
				t.gameObject.active = false;
			}
			if(t.name.Contains("Audio")) {
				t.gameObject.active = false;
			}
		}
	}

}
