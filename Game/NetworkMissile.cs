/*
 * Drives a reusable torpedo. activate places and launches it and sets its owner and model;
 * destroyMe only calls reset, which parks it inactive high above the origin. While isActive is
 * set, Update enforces the self-destruct time and keeps the missile at or below y = 0. In
 * multiplayer, the master client also sends a deflection with a random sign through MissileMan at
 * intervals. FixedUpdate steers "torpedo2" models toward target, offset by homingRandomness.
 * Collisions end the flight with an explosion chosen by layer and depth, and hits on layers 13 or
 * 14 go to DamageMan.
 */
using UnityEngine;

public class NetworkMissile : MonoBehaviour
{

		/// <summary>
		/// Seconds from activate until Update calls destroyMe; reset restores it to 25.
		/// </summary>
		public float selfDestructTime = 25f;
		/// <summary>
		/// Overwritten by activate from the owner type and passed to DamageMan on a hit.
		/// </summary>
		public string missileType = "shipMissile";
		/// <summary>
		/// Only "torpedo2" gets the homing steering in FixedUpdate.
		/// </summary>
		public string missileModel = "torpedo1";
		public int missilePower = 100;
		
		public bool predictMovement = true;
		
		public float poslerptime = 3.0f;
		public float rotlerptime = 3.0f;
		public float speed = 0.1f;
		
		bool owner = false;
		int ownerID;
		string ownerType = string.Empty;
		
		public GameObject radarob;
		
		float selfDestructTimeCount;
		
		float homingRandomness = 0.0f;

		/// <summary>
		/// Gates Update, FixedUpdate, collisions and syncState. It is cleared before an explosion,
		/// so one impact is handled only once.
		/// </summary>
		public bool isActive = false;

		/// <summary>
		/// Size of the deflection the master client sends; the sign is chosen at random on each
		/// send.
		/// </summary>
		public float randomDeflection;

		/// <summary>
		/// Must be set before activate, which logs target.name. If it becomes null, FixedUpdate
		/// ends the flight.
		/// </summary>
		public GameObject target;
		
		public float sendingTime = 3.0f;
		/// <summary>
		/// Makes the first Update after activate send at once instead of waiting sendingTime.
		/// </summary>
		bool forceFirstSync = false;
		
		Vector3 syncPosition = Vector3.zero;
		Vector3 syncVelocity = Vector3.zero;
		Quaternion syncRotation;
		float syncDelay = 0;
		float syncTime = 0;
		Vector3 syncStartPosition = Vector3.zero;
		Vector3 syncEndPosition = Vector3.zero;
		
		Vector3 realPosition = Vector3.zero;
		private Quaternion realRotation;
		
		private bool gotFirstUpdate = false;
		
		public Transform center;
		
		private float lastSyncTime = 0;
		
		int state;
		int laststate;
		
		public GameObject shipModel;
		public GameObject playerModel;

		private PhotonView PV;
	
		private GameManager gameManager;
		private Transform tr;

		private float sendingTimeCount;
		private Vector3 pos;
		private bool haveUpdate = false;
		private bool firstTime = true;
		// Use this for initialization
		void Start ()
		{
				tr = transform;
				syncRotation = Quaternion.identity;
		}

		/// <summary>
		/// Arms the missile. An ownType of "player" selects the player model and "playerTorpedo";
		/// any other value selects the ship model and "shipMissile". A zero forceVector launches it
		/// with a forward relative force of fireForce; otherwise forceVector becomes the starting
		/// velocity. The self-destruct and sync timers both count from Time.time here.
		/// </summary>
		public void activate (string thename, int ownID, string ownType,Vector3 startPos, Quaternion startRot, float fireForce, Vector3 forceVector)
		{
				name = thename;	
				radarob.SetActive(true);

				sendingTimeCount = Time.time + sendingTime;

				ownerID = ownID;
				ownerType = ownType;
				if (ownerType == "player")
				{
						missileType = "playerTorpedo";
						playerModel.SetActive (true);
						shipModel.SetActive (false);
				}
				else
				{
						missileType = "shipMissile";
						playerModel.SetActive (false);
						shipModel.SetActive (true);
				}

				this.isActive = true;
				forceFirstSync = true;
				
				selfDestructTimeCount = Time.time + selfDestructTime;
				transform.position = startPos;
				transform.rotation = startRot;
				
				if (forceVector == Vector3.zero)
				{
						GetComponent<Rigidbody>().AddRelativeForce (Vector3.forward * fireForce);
				}
				else
				{
						GetComponent<Rigidbody>().velocity = forceVector;
				}
				Debug.Log ("homing Missile activate: " + ownerType + " with ID " + ownerID + " fired at target " + target.name);
		}
		
		/// <summary>
		/// Returns the missile to idle: physics stopped and put to sleep, offsets cleared, the
		/// player model shown, and a random height between 1000 and 2000 above the origin.
		/// </summary>
		public void reset ()
		{
				isActive = false;
				playerModel.SetActive(true);
				shipModel.SetActive(false);
				radarob.SetActive(false);
				selfDestructTime = 25f;
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				GetComponent<Rigidbody>().rotation = Quaternion.identity;
				GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				GetComponent<Rigidbody>().Sleep();
				transform.rotation = Quaternion.identity;
				homingRandomness = 0.0f;
				randomDeflection = 0.0f;
				sendingTimeCount = Time.time + sendingTime;
				transform.position = new Vector3 (0, UnityEngine.Random.Range(1000f,2000f), 0);
		}
	
		
		// Update is called once per frame
		void Update ()
		{
				if (!isActive)
						return;

				// destroyMe parks the missile and clears isActive; the rest of this frame is skipped
				// so the height clamp below does not pull it back to the origin.
				if (Time.time > selfDestructTimeCount)
				{
						destroyMe ();
						return;
				}

				Vector3 pos = this.transform.position;

				// The missile cannot rise above the surface at y = 0; any positive height is set
				// back to 0.
				if (pos.y > 0)
				{
					this.transform.position = new Vector3(this.transform.position.x,0,this.transform.position.z);
				}


				if (aa.instance.gameMode == "MultiPlayer")
				{
						if (PhotonNetwork.isMasterClient)
						{
								
								// Only the master client sends: at most once every sendingTime
								// seconds, plus once straight after activate.
								if (Time.time > sendingTimeCount || forceFirstSync)
								{
										forceFirstSync = false;
										sendingTimeCount = Time.time + sendingTime;

												float deflection = 0.0f;
												// Integer Range(0, 100) returns 0 to 99, so 51 to 99
												// (49 of 100) gives the positive sign and 0 to 50
												// (51 of 100) the negative.
												if (UnityEngine.Random.Range (0, 100) > 50)
												{
														deflection = randomDeflection;
												}
												else
												{ 
														deflection = -randomDeflection;
												}

												syncState (name, deflection);
										

								}
						}
						
				}


				
				
		}

		
		/// <summary>
		/// Turns toward target and moves forward 11 units per second. Slerp by 0.1 × deltaTime
		/// closes only about 0.17% of the angle per frame at 60 fps.
		/// </summary>
		void moveMissile ()
		{
				Vector3 relativePos = target.transform.position - transform.position;
				
				// the second argument, upwards, defaults to Vector3.up
				Quaternion rotation = Quaternion.LookRotation (relativePos);
				transform.rotation = Quaternion.Slerp (transform.rotation, rotation, 0.1f * Time.deltaTime);
				transform.position += transform.forward * 11f * Time.deltaTime;
				
		}

		void FixedUpdate ()
		{
				if (!isActive)
						return;
				if (missileModel == "torpedo2")
				{
						if (target == null)
						{
								destroyMe();
						}
						else
						{
								// The same homingRandomness is added to all three axes. For
								// example, 2 moves an aim point at (10, 0, 5) to (12, 2, 7).
								Vector3 tpos = target.transform.position;
								tpos.x = tpos.x + homingRandomness;
								tpos.y = tpos.y + homingRandomness;
								tpos.z = tpos.z + homingRandomness;

								// Speed is reset every physics step to 10 units per second along
								// the current heading, before the heading turns.
								GetComponent<Rigidbody>().velocity = transform.forward * 10f;
								
								var targetRotation = Quaternion.LookRotation (tpos - this.GetComponent<Rigidbody>().transform.position);
								// Turns at most 44 degrees per second toward the aim point, so the
								// torpedo arcs instead of snapping.
								this.GetComponent<Rigidbody>().transform.rotation = Quaternion.RotateTowards (this.GetComponent<Rigidbody>().transform.rotation, targetRotation, 44* Time.fixedDeltaTime);
								
								
								targetRotation = transform.rotation;
								targetRotation.x = 0;
								transform.rotation = targetRotation;
								

								// Above the surface, a downward force of 1000 pushes the torpedo
								// back under, alongside the height clamp in Update.
								if (this.GetComponent<Rigidbody>().transform.position.y > 0)
								{
										GetComponent<Rigidbody>().AddForce (-Vector3.up * 1000f);
								}
						}
				}
				
		}


	
		/// <summary>
		/// Passes the missile name and signed deflection to MissileMan.syncHomingMissile; nothing
		/// is passed once the missile is inactive.
		/// </summary>
		void syncState (string thename, float deflection)
		{
				if (!isActive)
						return;

				MissileMan.instance.syncHomingMissile (thename, deflection);
		}
		
		
		
		/// <summary>
		/// With predictMovement, position moves from start to end by syncTime / syncDelay; for
		/// example, 0.5 over 2 puts it a quarter of the way. Otherwise position eases toward
		/// syncPosition by deltaTime × poslerptime on each call.
		/// </summary>
		void SyncedMovement ()
		{
				syncTime += Time.deltaTime;
				if (predictMovement)
				{
						GetComponent<Rigidbody>().rotation = Quaternion.Lerp (this.GetComponent<Rigidbody>().rotation, syncRotation, Time.deltaTime * rotlerptime);
						GetComponent<Rigidbody>().position = Vector3.Lerp (syncStartPosition, syncEndPosition, syncTime / syncDelay);
				}
				else
				{
						GetComponent<Rigidbody>().rotation = Quaternion.Lerp (this.GetComponent<Rigidbody>().rotation, syncRotation, Time.deltaTime * rotlerptime);
						GetComponent<Rigidbody>().position = Vector3.Lerp (this.GetComponent<Rigidbody>().position, syncPosition, Time.deltaTime * poslerptime);
				}
		}

		void moveObjectNormal ()
		{
				this.GetComponent<Rigidbody>().transform.RotateAround (center.position, Vector3.up, Time.deltaTime * speed);
		}
		
		/// <summary>
		/// Offsets add up: calls with 1.5 and then -0.5 leave homingRandomness at 1.0 until reset
		/// clears it.
		/// </summary>
		public void addRandom (float deflection)
		{
				homingRandomness = homingRandomness + deflection;
		}
		
		void moveObjectSinking ()
		{
				// Constant world-space forces: 5 downward and 2 along world forward.
				GetComponent<Rigidbody>().AddForce (-Vector3.up * 5f);
				GetComponent<Rigidbody>().AddForce (Vector3.forward * 2f);
		}
		
		void setLocation ()
		{
				GetComponent<Rigidbody>().position = syncPosition;
				GetComponent<Rigidbody>().rotation = syncRotation;
		}

		void OnCollisionEnter (Collision collider)
		{
				if (!isActive)
						return;

				// Only the first contact point is used for damage and explosion placement.
				missileCollide (collider.gameObject, collider.contacts[0]);
		}
		
		void OnTriggerEnter (Collider collider)
		{
				if (!isActive)
						return;

				
				// Entering a volume tagged water explodes the missile there; the collider is
				// passed to the explosion.
				if (collider.gameObject.tag == "water")
				{
						// Cleared before the explosion, so later trigger or collision callbacks
						// are ignored.
						isActive = false;
						ExplosionMan.instance.makeExplosion ("torpedoXaboveWater", collider.gameObject, transform.position, Quaternion.identity);
						destroyMe ();
				}
		}
		
		void destroyMe ()
		{
				reset();
		}
		
		/// <summary>
		/// A GameObject has one layer, so at most one of the 13/14, 8 or 12 branches runs. Any
		/// other layer gets no explosion, but the missile is still reset.
		/// </summary>
		void missileCollide (GameObject collider, ContactPoint contact)
		{
				if (!isActive)
						return;

				isActive = false;


				if ((collider.layer == 13) || (collider.layer == 14))
				{
						DamageMan.instance.missileHit (missileType, missileModel, missilePower, transform.position, ownerID, ownerType,  collider.gameObject, contact.point);
						ExplosionMan.instance.makeExplosion ("torpedoXaboveWaterFire", collider, transform.position, Quaternion.identity);
				}

				if ((collider.gameObject.layer == 8))
				{
						Vector3 pos = this.transform.position;
						// Only a depth below -5 picks the underwater effect; a hit at -3 counts as
						// above water.
						if (pos.y < -5)
						{
								ExplosionMan.instance.makeExplosion ("torpedoXbelowWaterTerrain", collider, transform.position, Quaternion.identity);
						}
						else
						{
								ExplosionMan.instance.makeExplosion ("torpedoXaboveWaterTerrain", collider, transform.position, Quaternion.identity);
						}
				}

				if ((collider.gameObject.layer == 12))
				{
						if (transform.position.y < -5)
						{
								ExplosionMan.instance.makeExplosion ("torpedoXbelowWaterIce", collider, transform.position, Quaternion.identity);
						}
						else
						{
								ExplosionMan.instance.makeExplosion ("torpedoXaboveWaterIce", collider, transform.position, Quaternion.identity);
						}
				}

				// Runs for every layer, so any collision ends the flight.
				destroyMe ();
		}
	
}
