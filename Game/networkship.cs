/*
 * Drives a networked enemy ship through the string states "init", "normal", "dead" and
 * "reactivating". In "normal" it circles a center point, and on the master client it picks the
 * nearest visible Player-tagged target, turns the bow or stern gun toward it and fires through
 * MissileMan. State changes reach every client through rpc_setState. The master also pushes pose
 * and the three fire positions through rpc_syncState on a randomized interval. A fire slot counts
 * as free while its local position is zero, so every path that puts a fire out also resets that
 * position.
 */
using UnityEngine;

public class networkShip : Photon.MonoBehaviour 
{		
	public 	GameObject 	damagedModel;
	public	GameObject	healthyModel;
	
	public	GameObject	lights;
	
	public GameObject fire1;
	public GameObject fire2;
	public GameObject fire3;
    
	/// <summary>
	/// Time at which the master hands a dead ship to ShipMan; set both by setState and by
	/// rpc_setState.
	/// </summary>
	private float deadTimeCount;
	
	/// <summary>
	/// Last look rotation toward the target, set in aimGunAtTarget and reused as the launch
	/// rotation for fireball shots.
	/// </summary>
	private Quaternion lookRot;
	public string 	shipType 					= "shipCruiser";
	public string 	missileType 				= string.Empty;
	public string 	missileModelBow 			= string.Empty;
	public string 	missileModelStern 			= string.Empty;

	public 	bool 	shootEnabled 				= true;

	public	int 	health 						= 1000;
	public	float 	deadTime 					= 5f;

	private	Vector3 firepos1 = Vector3.zero;
	private	Vector3 firepos2 = Vector3.zero;
	private	Vector3 firepos3 = Vector3.zero;

	private string	usegun		 				= string.Empty;
	
	// ship movement
    public bool     predictMovement 			= true;
    public float	poslerptime					= 3f;
    public float	rotlerptime		 			= 3f;
	/// <summary>
	/// Degrees per second passed to RotateAround; at 0.1 a full circle around center takes 3600
	/// seconds.
	/// </summary>
	public float	speed						= 0.1f;

	private Vector3 realPosition 				= new Vector3();
	private Quaternion realRotation 			= new Quaternion();
	private Vector3 syncPosition 				= Vector3.zero; 
 	private Vector3 syncVelocity 				= Vector3.zero;
    private Vector3 syncStartPosition 			= Vector3.zero;
    private Vector3 syncEndPosition 			= Vector3.zero;
	private bool gotFirstUpdate 				= false;
	/// <summary>
	/// Pivot circled by moveObjectNormal; it must be assigned, as the normal state reads its
	/// position every frame.
	/// </summary>
	public Transform center;
	
	private Quaternion syncRotation;
	private float syncDelay 					= 0f;
	private float syncTime 						= 0f;
	private float lastSyncTime 					= 0f;

	private PhotonView PV;

	/// <summary>
	/// Update acts only on "normal" and "dead", so a ship in "init" or "reactivating" stays idle
	/// until activate, reactivate or rpc_setState moves it on.
	/// </summary>
	public string 	state 						= "init";
	private string laststate					= "init";

	private float sendingTimeCount;
	/// <summary>
	/// activate and reactivate redraw this between 5.5 and 10.5 seconds, so each ship syncs on its
	/// own interval.
	/// </summary>
	public	float sendingTime					= 3f;
	
	private bool firstTime						= true;

	/// <summary>
	/// Firing also pushes the next enemy-list refresh back by this amount.
	/// </summary>
	public float checkEnemiesTime 				= 5f;
	/// <summary>
	/// Shared by bow and stern, since both read and reset coolDownTimeCount.
	/// </summary>
	public float coolDownTime 					= 1f;
	public float reAimTime 						= 0.1f;
	public float maxFireDistance 				= 30f;

	public float maxAngleBow					= 140f;
	public float maxAngleStern					= 140f;
	private float checkEnemiesTimeCount 		= 0f;
	private float coolDownTimeCount 			= 0f;
	private float reAimTimeCount 				= 0f;
	/// <summary>
	/// Fractional spread on shot speed: at 0.1 each launch velocity is scaled by a random factor
	/// between 0.9 and 1.1.
	/// </summary>
	public float aimError						= 0.1f;
	
	public float timechange;
	private float timechangeCount;
	
	private Transform tr;
	
	public float			RotationSpeed		= 2.0f;
	
	public ParticleSystem 	barrelSmokeBow;
	
	public Transform 		gunBow;
	public Transform 		gunStern;
	public Transform		firePointBow;
	public Transform		firePointStern;
	public Transform		firePointUnderwater;
	
	private GameObject[] 	enemies 			= null;
	private GameObject		tMin				= null;
	private GameObject 		target				= null;
	private int 			currentTargetID 	= 0;

	private bool 			fired				= false;
	
	private Vector3 		pos 				= Vector3.zero;
	
	private bool 			forceFirstSync		= false;
	
	private bool 			haveUpdate			= false;
	
	/// <summary>
	/// Awake takes the first AudioSource as the fire loop and the second as the engine, so the
	/// object needs at least two in that order.
	/// </summary>
	private AudioSource[] sounds;
	private AudioSource soundFire;
	private AudioSource soundEngine;
		
	void Awake () 
	{
		// Fires start hidden at local zero, the marker for a free slot that setFire and
		// rpc_syncState test.
		fire1.active=false;
		fire2.active=false;
		fire3.active=false;
	    
	    fire1.transform.localPosition = Vector3.zero;
	    fire2.transform.localPosition = Vector3.zero;
	    fire3.transform.localPosition = Vector3.zero;
	    
		sounds = GetComponents<AudioSource>();
		soundFire = sounds[0];
		soundEngine = sounds[1];
		
	}
	
	void Start()
	{
		tr = transform;
		
		syncRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Clears fires, fades the engine in and sets "normal" locally without an RPC; the master also
	/// flattens the rotation.
	/// </summary>
	public void activate()
	{
	    fire1.active=false;
	    fire2.active=false;
	    fire3.active=false;
	    
	    fire1.transform.localPosition = Vector3.zero;
	    fire2.transform.localPosition = Vector3.zero;
	    fire3.transform.localPosition = Vector3.zero;
		
		soundEngine.volume = 0f;
		soundEngine.Play();
		
		// Tweens engine volume from 0 to 1 over 5 seconds.
		LeanTween.value (gameObject, x => soundEngine.volume = x, 0f, 1f, 5f);
		
		// Only the owner rolls salvage here; rpc_setState rolls again on every client when the
		// ship dies.
		if(photonView.isMine)
			gameObject.GetComponent<salvage>().setRandomSalvage();
	 	
		timechangeCount		= Time.time + timechange;
		
		sendingTime			= Random.Range(5.5f,10.5f);
		
		sendingTimeCount 	= Time.time + sendingTime;
		
		// Makes the master's next normal Update send a sync at once instead of waiting for
		// sendingTimeCount.
		forceFirstSync		= true;
		
		state				= "normal";
		
		gameObject.active	= true;
		
		if(PhotonNetwork.isMasterClient)
		{
			// Zeroing x and z of the quaternion leaves only the y and w parts, a turn about the
			// vertical axis, so pitch and roll are dropped while heading stays.
			Quaternion q = transform.rotation;
			q.x = 0;
			q.z = 0;
			transform.rotation = q;
			
			GetComponent<Rigidbody>().transform.rotation = q;
		}
	}
	
	/// <summary>
	/// Restores a sunk ship to the healthy model and full health, then goes through setState so
	/// every client receives "normal".
	/// </summary>
	public void reactivate()
	{
		sendingTime			= Random.Range(5.5f,10.5f);
		
		sendingTimeCount 	= Time.time + sendingTime;
		
		forceFirstSync		= true;
		
	    fire1.active=false;
	    fire2.active=false;
	    fire3.active=false;
	    
	    fire1.transform.localPosition = Vector3.zero;
	    fire2.transform.localPosition = Vector3.zero;
	    fire3.transform.localPosition = Vector3.zero;
	   	
	   	damagedModel.active = false;
		healthyModel.active = true;
	   	
	   	lightsOn();
	   
	   	// The literal 1000 is used here whatever the health field was set to in the inspector.
	   	health				= 1000;
	   
	   	gameObject.active 	= true;
	   
	   	setState("normal");
	} 

	void Update()
	{
		// wait for the master client to send us a state
		//
		if(state == "init")
			return;
		
		switch(state)
		{
			case "init":
				return;
			
			case "normal":
				moveObjectNormal();
	
				// master client is only one who aims
				//	
				if(shootEnabled)
				{
					// Runs on every client, but aimGunAtTarget returns early unless this is the
					// master, so only the master turns guns and fires.
					checkAimFire();
				}
				
				// master client sends sync updates
				//
				if(aa.instance.gameMode == "MultiPlayer" && PhotonNetwork.isMasterClient)
				{
					// With sendingTime 7, a sync goes out once Time.time passes sendingTimeCount
					// and the next is due 7 seconds later; forceFirstSync sends one right away
					// after activation.
					if(Time.time > sendingTimeCount || forceFirstSync)
					{
						forceFirstSync = false;
						sendingTimeCount = Time.time + sendingTime;
						// Sent to Others because the master already holds this state; a zero fire
						// position tells receivers to put that fire out.
						photonView.RPC("rpc_syncState", PhotonTargets.Others, transform.position, transform.rotation, fire1.transform.localPosition, fire2.transform.localPosition, fire3.transform.localPosition);
					}
				}
				
				break;
			
			case "dead":
				if(PhotonNetwork.isMasterClient)
				{
					if(Time.time > deadTimeCount)
					{
						// Switching to "reactivating" keeps later frames from calling
						// reactivateShip again, since Update has no case for that state.
						state = "reactivating";
						ShipMan.instance.reactivateShip(gameObject);
					}
					else
					{
						moveObjectSinking();
					}
				}
				else
				{
					moveObjectSinking();
				}

				if(transform.position.y < -10)
				{
					turnOffFire();
				}
				
				break;
		}
	}

	
	// an RPC to make sure new clients get an accurate state and position for ships
	//
	[PunRPC]
	void rpc_syncState(Vector3 pos, Quaternion rot, Vector3 firepos1, Vector3 firepos2, Vector3 firepos3)
	{
		transform.position	= pos;
		transform.rotation	= rot;
		
		// A nonzero position lights a fire only if this slot is still at local zero; setFire then
		// fills the first inactive slot, which need not be this one, and does nothing unless state
		// is "normal".
		if( firepos1 != Vector3.zero)
		{
			if(fire1.transform.localPosition==Vector3.zero)
				setFire(firepos1,true);
		}
		else 
		{
			// A zero position means the master has no fire here, so an active local one is put
			// out.
			if(fire1.active)
				turnOffFireNumber(1);
		}
		
		if( firepos2 != Vector3.zero)
		{
			if(fire2.transform.localPosition==Vector3.zero)
				setFire(firepos2,true);
		}
		else 
		{
			if(fire2.active)
				turnOffFireNumber(2);
		}	
		
		if( firepos3 != Vector3.zero)
		{
			if(fire3.transform.localPosition==Vector3.zero)
				setFire(firepos3,true);
		}
		else 
		{
			if(fire3.active)
				turnOffFireNumber(3);
		}
	}
	
	void moveObjectNormal()
	{
		// apply simple circular movement
		//
		transform.RotateAround (center.position, Vector3.up, Time.deltaTime * speed);
	}

	void moveObjectSinking()
	{
	
	}

	/// <summary>
	/// Broadcasts with PhotonTargets.All, so rpc_setState also runs on this client and applies the
	/// models and physics.
	/// </summary>
	public	void setState(string thestate)
	{
		state = thestate;
		
		// start 'dead' timer
		//
		photonView.RPC("rpc_setState", PhotonTargets.All, state);
		
		if(state == "dead")
		{
			deadTimeCount = Time.time + deadTime;
		}
	}
	
	[PunRPC]
	void rpc_setState(string thestate)
	{
		state = thestate;

		setColor();

		if(state == "normal")
		{
			damagedModel.active = false;
			healthyModel.active = true;
			
			lightsOn();
			
			// Kinematic with no gravity or drag lets moveObjectNormal move the transform directly;
			// flattening rotation and zeroing height undo any sinking.
			GetComponent<Rigidbody>().isKinematic = true;
			
			GetComponent<Rigidbody>().useGravity = false;

			Quaternion q = transform.rotation;
			q.x = 0;
			q.z = 0;
			transform.rotation = q;
			
			GetComponent<Rigidbody>().drag = 0;
			
			GetComponent<Rigidbody>().angularDrag = 0;
			
			Vector3 p = tr.position;
			
			p.y = 0;
			
			tr.position = p;
		}
		
		if(state == "dead")
		{
			// Every client rolls salvage here and marks the wreck salvagable.
			gameObject.GetComponent<salvage>().setRandomSalvage();
			
			gameObject.GetComponent<salvage>().salvagable = true;
			
			damagedModel.active = true;
			healthyModel.active = false;
			
			lightsOff();
			
			// The rigidbody now falls under gravity, with drag and angular drag of 12 slowing the
			// sink.
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<Rigidbody>().useGravity = true;
			GetComponent<Rigidbody>().drag = 12;
			GetComponent<Rigidbody>().angularDrag = 12;
			
			deadTimeCount = Time.time + deadTime;
		}
	}
	
	/// <summary>
	/// While dead, tilts the hull 2 degrees per second about x and 1 about z until eulerAngles.x
	/// reaches 30; the angle reads 0 to 360, so a hull tipped nose up (e.g. 355) is not turned.
	/// </summary>
	public void FixedUpdate()
	{
		if(state == "dead")
		{
			Vector3 eul = tr.eulerAngles;
			
			if(eul.x < 30)
			{
				// Past 10 degrees of tilt the rigidbody is set non-kinematic with gravity on
				// again.
				if(tr.eulerAngles.x > 10f)
				{
			 		GetComponent<Rigidbody>().isKinematic = false;
					GetComponent<Rigidbody>().useGravity = true;
				}	
				
				tr.Rotate(2 * Time.fixedDeltaTime, 0, 1 *  Time.fixedDeltaTime);
			}
		}
	}
	
	void setColor()
	{
	}

	/// <summary>
	/// Refreshes enemies every checkEnemiesTime seconds and, every reAimTime seconds, takes the
	/// closest valid enemy as target and aims at it.
	/// </summary>
	void checkAimFire()
	{
		if(Time.time > checkEnemiesTimeCount)
		{
			checkEnemiesTimeCount = Time.time + checkEnemiesTime;
			
			getCurrentEnemies();
		}

		// enemies is null only until the first refresh; an empty array is skipped by the Length
		// test.
		if(enemies == null)
			return;
		
		if(enemies.Length > 0 && Time.time > reAimTimeCount)
		{
			reAimTimeCount = Time.time + reAimTime;
				
			GameObject closestEnemy = GetClosestEnemy( enemies );
			
			if(closestEnemy)
			{
				target = closestEnemy;
				
			    int id = closestEnemy.GetComponent<PhotonView>().ownerId;

			    aimGunAtTarget();
			}
		}
	}
	
	/// <summary>
	/// Picks a gun by angle from the ship's forward axis: bow within maxAngleBow, else stern when
	/// its angle is at least maxAngleStern or the stern fires homing missiles. With both limits at
	/// 140, a target at 90 degrees uses the bow and one at 170 the stern.
	/// </summary>
	void aimGunAtTarget()
	{
		// only master client does this
		//
		if(!PhotonNetwork.isMasterClient)
			return;
		
		usegun = "bow";
		
		Vector3 targetDir;
		
		targetDir = (target.transform.position - gunBow.transform.position).normalized;
		
	    // Vector3.Angle returns 0 to 180, so either side of the ship compares the same way.
	    float angle = Vector3.Angle(transform.forward, targetDir);
	    
		if(Mathf.Abs(angle) > maxAngleBow )
			{
				usegun = string.Empty;
			}
			
		// hack because of centering issue with ball target on sinking ship
		//
		if(target.transform.position.y < - 3 && missileModelStern == "homing")
			usegun = string.Empty;
		
		// Reached when the bow is out of arc or a deep target meets a homing stern gun.
		if(usegun == string.Empty)
		{
			targetDir =  target.transform.position - gunStern.transform.position;
			
			targetDir = targetDir.normalized;
			
			angle = Vector3.Angle(transform.forward, targetDir);
				
			if(Mathf.Abs(angle) < maxAngleStern && missileModelStern != "homing")
			{
				usegun = string.Empty;
			}	
			else 
				usegun = "stern";
		}
		
		// No gun can bear, so nothing turns or fires this tick.
		if(usegun == string.Empty)
			return;
		
	    Quaternion rot = Quaternion.LookRotation(targetDir);
	    
	    lookRot = rot;
	    
	    Vector3 rotEuler = rot.eulerAngles;
	    // Only yaw is kept, so guns swing horizontally.
	    rotEuler.x = 0;
		rotEuler.z = 0;
		
		Vector3 bowrot 	= Vector3.zero;
		float distToTarget = 0f;
		// only use one gun at a time to
		//
		if(usegun == "bow")
		{
			bowrot = gunBow.transform.eulerAngles;

			// LerpAngle clamps its factor to 1, so at 60 fps (0.0167 × 80 ≈ 1.33) the gun snaps
			// straight to the target yaw; only above 80 fps does it move part way per frame.
			bowrot.y 		= Mathf.LerpAngle(bowrot.y, rotEuler.y, Time.deltaTime * 80.0f);
			
			gunBow.transform.eulerAngles 	= bowrot;
	
			distToTarget = Vector3.Distance(gunBow.transform.position,target.transform.position);
			
			// Targets closer than 4 units are aimed at but not fired on.
			if(distToTarget >= 4)
				fireGunBow();
		}
		else 
		{
			bowrot = gunStern.transform.eulerAngles;

			bowrot.y 		= Mathf.LerpAngle(bowrot.y, rotEuler.y, Time.deltaTime * 80.0f);
			
			gunStern.transform.eulerAngles 	= bowrot;

			distToTarget = Vector3.Distance(gunStern.transform.position,target.transform.position);
			
			if(distToTarget >= 4)
				fireGunStern();
		}
	}

	void getCurrentEnemies()
	{
		enemies = GameObject.FindGameObjectsWithTag("Player");
	}
	
	/// <summary>
	/// Keeps enemies that exist, whose NetworkRBplayer state is "active", that lie above y -3
	/// unless the stern is homing, within maxFireDistance of the bow gun and in sight; returns the
	/// nearest, or null. Each Player-tagged object needs a NetworkRBplayer.
	/// </summary>
	GameObject GetClosestEnemy( GameObject[] enemies )
	{
	    tMin 				=  null;
	    float minDist 		= Mathf.Infinity;
	    Vector3 currentPos 	=  gunBow.transform.position;
	    
		foreach (GameObject t in enemies)
		{
			if(t)
			{
				if(t.GetComponent<NetworkRBplayer>().state == "active")
				{
					if(t.transform.position.y > -3 || missileModelStern == "homing")
					{

						float dist = Vector3.Distance(t.transform.position, currentPos);
						
						if(dist < maxFireDistance)
						{
							// can ai see player - line of sight
							//
							if(canSeeSub(t))
							{
								if (dist < minDist) 
								{
									tMin 	= t;
									minDist = dist;
								}
							}
						}
					}
				}
			}
		}
		return tMin;
	}
	
	/// <summary>
	/// True only when the first collider on the segment from the bow gun carries the Player tag,
	/// which may be a different player than enemy; a segment hitting nothing gives false.
	/// </summary>
	bool canSeeSub (GameObject enemy)
	{
		RaycastHit hit;

		if(Physics.Linecast (gunBow.position, enemy.transform.position, out hit))
		{
			if(hit.collider.gameObject.tag == "Player")
			{
				return true;
			}
		}
			
		return false;
	}
	
	/// <summary>
	/// Launch velocity that reaches target after timeToTarget seconds under gravity: horizontal
	/// speed is distance / t, vertical is dy / t + g·t/2. A target 20 units away at equal height
	/// with t = 1 and g = 9.81 gives 20 horizontally and about 4.9 upward.
	/// </summary>
	Vector3 calculateBestThrowSpeed(Vector3 origin, Vector3 target, float timeToTarget) 
	{
	    // calculate vectors
	    Vector3 toTarget = target - origin;
	    Vector3 toTargetXZ = toTarget;
	    toTargetXZ.y = 0;

	    // calculate xz and y
	    float y = toTarget.y;
	    float xz = toTargetXZ.magnitude;


	    // calculate starting speeds for xz and y. Physics forumulase deltaX = v0 * t + 1/2 * a * t * t 
	    // where a is "-9.81" (gravity)
	    float vy = y / timeToTarget + 0.5f * Physics.gravity.magnitude * timeToTarget;
	    
	    float vxz = xz / timeToTarget;

	    // create result vector for calculated starting speeds
	    Vector3 result = toTargetXZ.normalized;        
	    result *= vxz;
	    result.y = vy;

	    return result;
	}
	
	/// <summary>
	/// Fires only after the shared cooldown, then restarts it and delays the next enemy refresh.
	/// </summary>
	void fireGunBow()
	{
		if(Time.time > coolDownTimeCount)
		{
			coolDownTimeCount 			= Time.time + coolDownTime;
			checkEnemiesTimeCount 		= Time.time + checkEnemiesTime;

			shootMissileBow();
		}	
	}
	
	void fireGunStern()
	{
		if(Time.time > coolDownTimeCount)
		{
			coolDownTimeCount 			= Time.time + coolDownTime;
			checkEnemiesTimeCount 		= Time.time + checkEnemiesTime;

			shootMissileStern();
		}	
	}
	
	void shootMissileBow()
	{
		Debug.DrawLine(gunBow.transform.position,target.transform.position,Color.yellow);
		
		float distance = Vector3.Distance(gunBow.transform.position,target.transform.position);
		
		// Flight time is distance / 20 clamped to 0.3..1.2 seconds: 4 units gives 0.3, 10 gives
		// 0.5, 30 or more gives 1.2.
		Vector3 shootDir = calculateBestThrowSpeed(gunBow.transform.position, target.transform.position, Mathf.Clamp(distance / 20.0f, 0.3f, 1.2f));

		// aim error
		//
		float rand = Random.Range(1.0f - aimError, 1.0f + aimError); 
		
		// Scaling the whole vector changes speed and arc together, so shots land short or long on
		// the same bearing.
		shootDir *= rand;

		// only do this on master client
		//
		if(shootEnabled)
		{
			if(missileModelBow == "cannon")
			{
				MissileMan.instance.shipFireMissile(missileType, missileModelBow, 0, shipType, firePointBow.transform.position, firePointBow.transform.rotation, shootDir);
			}
			
			// lookrot = robot we are facing
			// this is so the laser is matched with robot rotation
			//
			if(missileModelBow == "fireball")
			{
				Quaternion shootRot = lookRot;
				// Adds a small random amount to the raw z component of lookRot as jitter.
				shootRot.z += Random.Range(-0.01f, 0.01f);
				
				MissileMan.instance.shipFireMissile(missileType, missileModelBow, 0, shipType, firePointBow.transform.position, shootRot, shootDir);
			}
			
		}
	}
	
	/// <summary>
	/// Same ballistic aim as the bow; cannon shots pass "shipMissile" as type, and homing shots
	/// launch "torpedo2" from the underwater point, naming the target by its object name.
	/// </summary>
	void shootMissileStern()
	{
		Debug.DrawLine(gunStern.transform.position,target.transform.position,Color.cyan);
		
		float distance = Vector3.Distance(gunStern.transform.position, target.transform.position);
		
		Vector3 shootDir = calculateBestThrowSpeed(gunStern.transform.position, target.transform.position, Mathf.Clamp(distance / 20.0f, 0.3f, 1.2f));
	
		// aim error
		//
		float rand = Random.Range(1.0f - aimError, 1.0f + aimError); 
		
		shootDir *= rand;

		// only do this on master client
		//
		if(shootEnabled)
		{
			if(missileModelStern == "cannon")
			{
				MissileMan.instance.shipFireMissile("shipMissile", missileModelStern, 0, shipType, firePointStern.transform.position, firePointStern.transform.rotation, shootDir);
			}
			
			if(missileModelStern == "homing")
			{
				MissileMan.instance.shipFireHoming("shipMissile", "torpedo2", firePointUnderwater.transform.position, firePointUnderwater.transform.rotation, 0, shipType, 5000, target.name);
			}

			// lookrot = robot we are facing
			// this is so the laser is matched with robot rotation
			//
			if(missileModelStern == "fireball")
			{
				Quaternion shootRot = lookRot;
				shootRot.z += Random.Range(-0.01f, 0.01f);

				MissileMan.instance.shipFireMissile(missileType, missileModelStern, 0, shipType, firePointStern.transform.position, shootRot, shootDir);
			}
		}
	}
	
	void lightsOff()
	{
		lights.active = false;
	}
	
	void lightsOn()
	{
		lights.active = true;
	}
	
	/// <summary>
	/// Lights one fire in the first inactive slot and starts the fire sound; does nothing when
	/// state is not "normal", when pos is zero, or when all three slots burn. World positions are
	/// raised by 2; local ones from rpc_syncState are used as given.
	/// </summary>
	public	void setFire(Vector3 pos, bool isLocalPosition)
	{
		// anyone can turn off fire (all clients)
		// but only master does setting here
		//
		bool don = PhotonNetwork.isMasterClient;
		
		if(state != "normal")
			return;
		
		if(pos == Vector3.zero)
			return;
		
		if(!isLocalPosition)
		{
			pos.y += 2;
		}
		
		if(!fire1.active)
		{
			if(isLocalPosition)
			{
				fire1.transform.localPosition	= pos;
			}
			else 
			{
				// Detaching, placing in world space and reparenting leaves the fire at the world
				// point while it moves with the ship.
				fire1.transform.parent			= null;
				fire1.transform.position		= pos;
				fire1.transform.parent			= transform;
			}
			
			fire1.active = true;

			if(!soundFire.isPlaying)
			{
				// Only this first slot sets volume to 1 before playing.
				soundFire.volume = 1f;				
				soundFire.Play();
			}
		}
		else if(!fire2.active)
		{
			if(isLocalPosition)
			{
				fire2.transform.localPosition	= pos;
			}
			else 
			{
				fire2.transform.parent			= null;
				fire2.transform.position		= pos;
				fire2.transform.parent			= transform;
			}
			
			fire2.active = true;

			if(!soundFire.isPlaying)
			{
				soundFire.Play();
			}
		}
		else if(!fire3.active)
		{
			if(isLocalPosition)
			{
				fire3.transform.localPosition	= pos;
			}
			else 
			{
				fire3.transform.parent			= null;
				fire3.transform.position		= pos;
				fire3.transform.parent			= transform;
			}
			
			fire3.active = true;
			
			if(!soundFire.isPlaying)
			{
				soundFire.Play();
			}
		}
 	}
	
	/// <summary>
	/// Puts out one slot (1 to 3) and resets it to local zero so it reads as free; other numbers
	/// change nothing. The sound stops once no slot is active.
	/// </summary>
	public	void turnOffFireNumber(int num)
	{
		if(num == 1 && fire1.active)
		{
			fire1.active = false;
		    fire1.transform.localPosition = Vector3.zero;
		}
		if(num == 2 && fire2.active)
		{
			fire2.active = false;
		    fire2.transform.localPosition = Vector3.zero;
		}
		if(num == 3 && fire3.active)
		{
			fire3.active = false;
		    fire3.transform.localPosition = Vector3.zero;
		}
		
		if(!fire1.active && !fire2.active && !fire3.active)
		{
			if(soundFire.isPlaying)
			{
				soundFire.Stop();
			}
		}
 	}
	
	/// <summary>
	/// Puts out all three slots and stops the sound; does nothing when none burns.
	/// </summary>
	public	void turnOffFire()
	{
		if(fire1.active || fire2.active || fire3.active)
		{
			fire1.active = fire2.active = fire3.active = false;
		    fire1.transform.localPosition = Vector3.zero;
		    fire2.transform.localPosition = Vector3.zero;
		    fire3.transform.localPosition = Vector3.zero;
		    
		    if(soundFire.isPlaying)
				soundFire.Stop();
		}
	}
	
	void fadeInEngine(float vol)
	{
		soundEngine.volume = vol;
	}
}
