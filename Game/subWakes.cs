/*
 * Drives a submarine's visual wake, propeller spin and ice-breaking sound from its motion and
 * depth. Start finds the child objects by fixed paths and starts every wake switched off. Update
 * keeps the wake container on the surface, turned toward the direction of travel. FixedUpdate
 * turns speed into propeller rotation and particle sizes, and swaps between water and ice wakes.
 * The trigger callbacks set waterSurface, which FixedUpdate reads.
 */
using UnityEngine;

public class subWakes : Photon.MonoBehaviour {

	public GameObject subWake; // container for wakes below
	
	GameObject prop1Wash;
	GameObject prop2Wash;
	
	GameObject leftWake;
	GameObject rightWake;
	
	GameObject mainWake;
	GameObject iceWake;
	
	
	GameObject prop1;
	GameObject prop2;
	
	Vector3 lastPos; // for stoping wake
	
	
	/// <summary>
	/// Scales speed into wake start sizes in FixedUpdate.
	/// </summary>
	float reducer = 0.5f;
	 
	
	float prop1rot = 1f;
	float prop2rot = 1f;
	
	
	public float prop1RotationSpeed = 3;
	public float prop2RotationSpeed = 3;
	
	private float speed;

	
	Transform tr;
	
	public Vector3 previous;
	public Vector3 prevPos;
	public Vector3 lastPosition;
	public float velocity;
	
	
	// P A R T I C C L E S
	
	
	private ParticleSystem mainWakePS;
	private ParticleSystem iceWakePS;
	private ParticleSystem leftWakePS;
	private ParticleSystem rightWakePS;
	
	private ParticleSystem prop1WashPS;
	private ParticleSystem prop2WashPS;
	
	Vector3 localVel = Vector3.zero;
	
	string waterSurface = "water";
	
	Vector3 tempPos = Vector3.zero;
	Vector3 currVel = Vector3.zero;
	
	bool freeWheelprop1 = true;
	
	AudioSource iceBreaking;
	
	Vector3 LastPOS;
    Vector3 NextPOS;
    string moveDirection = "stationairy";
	
	public bool twinProps = false;
	
	
	
	// Use this for initialization
	void Start () {
		print ("started wake........................");
		tr = transform;
		
		iceBreaking = tr.GetComponent<AudioSource>();
		// Only the object named "localPlayer" gets the ice-breaking audio. Remote copies are muted
		// so the sound is not heard once per submarine.
		if(gameObject.name == "localPlayer") {
			iceBreaking.enabled = true;
		}
		else {
			iceBreaking.enabled = false;
		}
		
		
		
		// Transform.Find returns null for a missing path, so .gameObject would throw. The prefab
		// must contain these children, plus the prop2 ones when twinProps is set.
		prop1 = tr.Find("subModel/prop1").gameObject;
		
		prop1Wash = tr.Find("subWake/prop1Wash").gameObject;
		
		if(twinProps) { // make a check box in editor to see if only 1 prop
			prop2 = tr.Find("subModel/prop2").gameObject;
			prop2Wash = tr.Find("subWake/prop2Wash").gameObject;
		}
		
		
		mainWake = tr.Find("subWake/wakeMain").gameObject;
		iceWake = tr.Find("subWake/wakeMainIce").gameObject;
		mainWakePS = mainWake.GetComponent<ParticleSystem>();
		iceWakePS = iceWake.GetComponent<ParticleSystem>();
		
		
		prop1WashPS = prop1Wash.GetComponent<ParticleSystem>();
		
		prop1Wash.active = false;
		if(twinProps) {
			prop2WashPS = prop2Wash.GetComponent<ParticleSystem>();
			prop2Wash.active = false;
		}
		
		
		mainWake.active = false;
		iceWake.active = false;
		
		// because we are disabling the ps we need to set this always
		mainWakePS.startSize = 0.003f;
		iceWakePS.startSize = 0.003f;
		
		
		prop1WashPS.startSize = 1f;
		if(twinProps) {
			prop2WashPS.startSize = 1f;
		}
		
		lastPos = tr.position;
		prevPos = tr.position;
		lastPosition = tr.position;
		
		
	}
	
	
	void Update() {
		// check player direction for wake
		localVel = tr.InverseTransformDirection(GetComponent<Rigidbody>().velocity);
		
		
		velocity = (tr.position - previous).magnitude / Time.deltaTime;
		previous = tr.position;
		
		
		
		if(localVel.z > 0) {
			subWake.transform.rotation = Quaternion.Euler(0f,tr.rotation.eulerAngles.y,0f);
			if(freeWheelprop1) {
			}
		}
		else {
			// When moving backwards, the wake faces the opposite way so it still trails behind the
			// sub.
			subWake.transform.rotation = Quaternion.Euler(0f,tr.rotation.eulerAngles.y + 180f,0f);
			if(freeWheelprop1) {
			}
		}
		// rotate with player
		
		subWake.transform.position = new Vector3(tr.position.x,0.0f,tr.position.z);
		
		prop1Wash.transform.position = prop1.transform.position;
		
		if(twinProps) {
			prop2Wash.transform.position = prop2.transform.position;
		}
		
		if(lastPos != transform.position) { 
			lastPos = transform.position;
		}
	}
	
	void FixedUpdate() {
		// Meters per fixed step divided by the step length gives meters per second, and 3.6
		// converts that to km/h.
		speed = ((tr.position - lastPosition).magnitude / Time.fixedDeltaTime) * 3.6f;
		lastPosition = transform.position;
		
		// Degrees per fixed step, capped at 20 and negated. A speed of 2 with a rotation speed of
		// 3 gives -6.
		prop1rot = -Mathf.Clamp((speed * (prop1RotationSpeed)),0f,20f);
		prop1.transform.Rotate(0,0,prop1rot);
		
		if(twinProps) {
			prop2rot = -Mathf.Clamp((speed * (prop2RotationSpeed)),0f,20f);
			prop2.transform.Rotate(0,0,prop2rot);
		}
		
		// MAIN WATER PP EFFECT
		
		if(transform.position.y < -0.5f) {
			prop1Wash.active = true;
			
			// base on speed
			prop1WashPS.maxParticles = Mathf.Clamp((int)(speed * 20f),10,333);
			prop1WashPS.startSize = Mathf.Clamp((speed / 10f),0.01f,0.4f);
			prop1WashPS.startSpeed = Mathf.Clamp((speed / 10f),0.1f,3f);
		

			
			if(twinProps) {
				prop2Wash.active = true;
				prop2WashPS.maxParticles = Mathf.Clamp((int)(speed * 20f),10,333);
				prop2WashPS.startSize = Mathf.Clamp((speed / 10f),0.01f,0.4f);
				prop2WashPS.startSpeed = Mathf.Clamp((speed / 10f),0.1f,3f);
			}
			
		}
		else {
			prop1Wash.active = false;
			if(twinProps) {
				prop2Wash.active = false;
			}
		}
		
			// big submarine wake
		if(transform.position.y < -1.5f) {
			mainWake.active = false;
			iceWake.active = false;
		}
		else {
			if(waterSurface == "water") {
			
				if(speed > 0) {
				}
				// Leaving ice shrinks the ice wake by 0.05 per step. The water wake comes back
				// once the ice wake is smaller than 0.01.
				if(iceWake.active) {
					if(iceWakePS.startSize < 0.001f) {
						iceWake.active = false;
						mainWake.active = true;
					}
					else {
						iceWakePS.startSize -= 0.05f;
						if(iceWakePS.startSize < 0.01f) {
							mainWake.active = true;
						}
						else {
							mainWake.active = false;
						}
					}
				}
				else {
					mainWake.active = true;
					// speed * 0.5 * 6, held between 3 and 8; at speed 2 this gives 6.
					mainWakePS.startSize = Mathf.Clamp((speed * reducer * 6),3f,8f);
				}
				
			}
			else {
				// In broken ice, the water wake shrinks by 0.1 per step. The ice wake is sized to
				// speed * 0.5, held between 1.5 and 3.
				if(mainWakePS.startSize < 0.001f) {
					mainWake.active = false;
				}
				else {
					mainWakePS.startSize -= 0.1f;
				}
				iceWake.active = true;
				iceWakePS.startSize = Mathf.Clamp((speed * reducer),1.5f,3f);
			}
			
			lastPos = tr.position;
		}
	}
	
	
	void OnTriggerEnter(Collider collider) {
		if(collider.gameObject.tag == "surfaceIceBroken") {
			waterSurface = "surfaceIceBroken";
			
			// play audio of breaking ice.
			if(gameObject.name == "localPlayer") {
				iceBreaking.Play();
			}
			
		}
	}
	
	void OnTriggerStay(Collider collider) {
		
		// Sets the ice state again on every step inside the trigger, so the state holds even when
		// an Enter call happens before an Exit from an overlapping piece of ice.
		if(collider.gameObject.tag == "surfaceIceBroken") {
			waterSurface = "surfaceIceBroken";
		}
	}
	
	void OnTriggerExit(Collider collider) {
		if(collider.gameObject.tag == "surfaceIceBroken") {
			waterSurface = "water";
			
			if(gameObject.name == "localPlayer") {
				if(iceBreaking.isPlaying) {
					iceBreaking.Stop();
				}
			}
		}
	}
	
	
	void LateUpdate() {
		
		// Sets moveDirection by comparing only the world x position with the x position from the
		// last frame. LastPOS starts at zero.
		NextPOS.x = tr.position.x;
		
		if(LastPOS.x < NextPOS.x) {
	        moveDirection = "forward";
	    }
	    else if (LastPOS.x > NextPOS.x) {
	        moveDirection = "backward";
	    }
	    else if (LastPOS.x == NextPOS.x) {
	       
	    }
		
	    LastPOS.x = NextPOS.x;
	}
	
}
