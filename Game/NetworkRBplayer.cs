/*
 * Synchronises a player's ship over Photon and manages up to three fire effects on it. The owning
 * client sends its position, rotation and the local positions of the three fire objects; other
 * clients smooth toward the received pose in Update and mirror the fires, treating a zero local
 * position as no fire. The state string gates behaviour: only while it is "active" are fires lit
 * and collisions and triggers acted on, and deactivate switches it to "inactive" while hiding the
 * ship. setFire, turnOffFire and turnOffFireNumber keep the fire objects, their positions and the
 * looping fire sound in step.
 */
using UnityEngine;

public class NetworkRBplayer : Photon.MonoBehaviour 
{

	public GameObject fire1, fire2, fire3;
	private float fireTime1, fireTime2, fireTime3;
	private AudioSource[] sounds;
	private AudioSource soundIce;
	private AudioSource soundFire;
	private AudioSource soundHorn;
	private AudioSource soundEngine;
	private AudioSource soundAlarm;
	
	private Vector3 realPosition = Vector3.zero;
	private Quaternion realRotation = Quaternion.identity;
	private bool gotFirstUpdate = false;
	private bool gotFirstFrame = false;
	public float poslerptime = 3;
	public float rotlerptime = 3;
	private Vector3 firepos1 = Vector3.zero;
	private Vector3 firepos2 = Vector3.zero;
	private Vector3 firepos3 = Vector3.zero;
	private Quaternion syncRotation;
	private float fireDuration = 10f;
	private int health = 1000;
	private int shipColor = 1;
	private int subNumber = 1;
	private Vector3 syncPosition = Vector3.zero;
	private Vector3 syncVelocity = Vector3.zero;
	private Vector3 syncStartPosition = Vector3.zero;
	private Vector3 syncEndPosition = Vector3.zero;
	private float syncDelay = 0;
	private float syncTime = 0;
	private float lastSyncTime = 0;
	public float timeActivateDelay = 5f;
	private float timeActivateDelayCount = 0f;
	public bool activateNow = false;
	public bool shouldActivate = true;
	/// <summary>
	/// Only the exact value "active" enables setFire and the collision and trigger handlers; Awake
	/// moves it through "init" to "active" straight away.
	/// </summary>
	public string state = "not active yet"; // init, active or inactive

	int slotNumber;

	GameObject subModel;
	GameObject subWake;

	void Awake()
	{
		fire1.active = false;
		fire2.active = false;
		fire3.active = false;
		firepos1 = Vector3.zero;
		firepos2 = Vector3.zero;
		firepos3 = Vector3.zero;
		
		// Needs at least two AudioSource components on this object, ice first and fire second,
		// plus children named subModel and subWake.
		sounds = gameObject.GetComponents<AudioSource>();
		soundIce = sounds[0];
		soundFire = sounds[1];
		subModel = transform.Find("subModel").gameObject;
		subWake = transform.Find("subWake").gameObject;
		
		state = "init";
		activate();
	} // Awake

	public void activate()
	{
		fire1.active = false;
		fire2.active = false;
		fire3.active = false;
		firepos1 = Vector3.zero;
		firepos2 = Vector3.zero;
		firepos3 = Vector3.zero;
		
		state = "active";
	} // activate


	public void deactivate()
	{
		// Stops the salvage sound, mutes the fire loop and removes every fire before hiding the
		// ship and disabling its collider, so a deactivated ship no longer collides or triggers.
		SoundManager.instance.stopSoundEffects("salvaging");
		soundFire.volume = 0f;
		
		turnOffFire ();
		
		subModel.active = false;
		subWake.active = false;
		// turn off collider
		GetComponent<Collider>().enabled = false;
		
		state = "inactive";
	} // deactivate

	void Start()
	{
		// Names the object after its Photon owner, so owner ID 3 gives "playerID3".
		gameObject.name = "playerID" + gameObject.GetComponent<PhotonView>().owner.ID;
	} // Start


	void Update()
	{
		// Update remote player (smooth this, this looks good, at the cost of some accuracy)
		if (photonView.isMine == true)
		{
			// The owner's ship only checks for dropping below y = -5, which puts out every fire,
			// and then returns, skipping the smoothing and fire mirroring below.
			if (transform.position.y < -5) 
			{
				turnOffFire ();
			} // if under water
			return;
		}
		else
		{
			if (gotFirstUpdate == false) return;
			// Each frame covers deltaTime times poslerptime of the remaining distance, about 5
			// percent at 60 fps with the default of 3.
			transform.position = Vector3.Lerp(transform.position,realPosition, Time.deltaTime * poslerptime);
			// Rotation blending is skipped while the received rotation is exactly identity, the
			// value realRotation starts with.
			if (realRotation != Quaternion.identity)
				transform.rotation = Quaternion.Lerp(transform.rotation,realRotation, Time.deltaTime * rotlerptime);
		}
		// A non-zero received position while the local fire still sits at zero means a fire to
		// show; a zero received position while the fire is active means it went out. setFire fills
		// the first free slot, so a fire may land in a different numbered slot than on the owner.
		if (firepos1 != Vector3.zero)
		{
			if (fire1.transform.localPosition == Vector3.zero)
			{
				setFire (firepos1, true);
			}
		}
		else
		{
			if (fire1.active == true)
			{
				turnOffFireNumber (1);
			}
		} // if no fire

		if (firepos2 != Vector3.zero)
		{
			if (fire2.transform.localPosition == Vector3.zero)
			{
				setFire (firepos2, true);
			}
		}
		else
		{
			if (fire2.active == true)
			{
				turnOffFireNumber (2);
			}
		} // if no fire 2

		if (firepos3 != Vector3.zero)
		{
			if (fire3.transform.localPosition == Vector3.zero)
			{
				setFire (firepos3, true);
				
				
			}
		}
		else
		{
			if (fire3.active == true)
			{
				turnOffFireNumber (3);
			}
		} // if no fire 3
	} // Update

	void OnPhotonSerializeView(PhotonStream stream,PhotonMessageInfo info)
	{
		// We own this player: send the others our data
		if (stream.isWriting == true)
		{
			// Five values in a fixed order; the reading branch below takes them in the same order
			// and types.
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(fire1.transform.localPosition);
			stream.SendNext(fire2.transform.localPosition);
			stream.SendNext(fire3.transform.localPosition);

		} 
		else
		{
			// Network player, receive data
			realPosition = (Vector3)stream.ReceiveNext();
			realRotation = (Quaternion)stream.ReceiveNext();
			firepos1 = (Vector3)stream.ReceiveNext();
			firepos2 = (Vector3)stream.ReceiveNext();
			firepos3 = (Vector3)stream.ReceiveNext();

			// This is the first read: jump to the position
			if (gotFirstUpdate == false)
			{
				gotFirstUpdate = true;
				transform.position = realPosition;
				transform.rotation = realRotation;
				if (firepos1 != Vector3.zero)
				{
					setFire (firepos1, true);
				}
				
				if (firepos2 != Vector3.zero)
				{
					setFire (firepos2, true);
				}
				
				if (firepos3 != Vector3.zero)
				{
					setFire (firepos3, true);
				} // fire positions

			} // 
		} // reading

		if (gotFirstFrame == false)
		{
			gotFirstFrame = true;
		}
	} // OnPhotonSerializeView

	
	void SyncedMovement ()
	{
		syncTime += Time.deltaTime;
		// Sets the body to the synced rotation and moves it from syncStartPosition toward
		// syncEndPosition by syncTime/syncDelay, which Vector3.Lerp clamps to 0–1.
		GetComponent<Rigidbody>().rotation = syncRotation;
		GetComponent<Rigidbody>().position = Vector3.Lerp(syncStartPosition,syncEndPosition, syncTime/syncDelay);
	} // syncedMovement



	
	public void setShipColor (int thecolor)
	{
		shipColor = thecolor;
		// 1 red, 2 green, 3 yellow, 4 blue; any other number is stored but leaves the colour as it
		// was.
		switch (thecolor)
		{
		case 1:
			GetComponent<Renderer>().material.color = Color.red;
			break;
		case 2:
			GetComponent<Renderer>().material.color = Color.green;
			break;
		case 3:
			GetComponent<Renderer>().material.color = Color.yellow;
			break;
		case 4:
			GetComponent<Renderer>().material.color = Color.blue;
			break;
		} // switch
		
	} // setShipColor

	void OnPhotonInstantiate(PhotonMessageInfo info)
	{
	} // onPhotonInstantiate

	void doRPC ()
	{
	} // doRPC


	
	public void setState (string thestate)
	{
		state = thestate;
	} // setState

	void OnCollisionStay (Collision cc)
	{
		// Runs on every physics step the contact lasts, so salvageStuff is called repeatedly while
		// touching; layers 19 and 14 are handled alike and expect a salvage component on the other
		// object.
		if (photonView.isMine == true && state == "active")
		{
			if (cc.gameObject.layer == 19)
			{
				cc.gameObject.GetComponent<salvage>().salvageStuff ();
				SoundManager.instance.playSoundEffects("salvaging",1f,1f);
			}
			else if (cc.gameObject.layer == 14)
			{
				cc.gameObject.GetComponent<salvage>().salvageStuff ();
				SoundManager.instance.playSoundEffects("salvaging",1f,1f);
			}
		}
	}// OnCollisionStay

	void OnCollisionExit (Collision cc)
	{
		// Leaving contact with either salvage layer hides the salvaging HUD and stops its sound.
		if (photonView.isMine == true && state == "active")
		{
			if (cc.gameObject.layer == 19)
			{
				PlayerManager.instance.hideHudSalvaging ();
				SoundManager.instance.stopSoundEffects("salvaging");
			}
			else if (cc.gameObject.layer == 14)
			{
				PlayerManager.instance.hideHudSalvaging ();
				SoundManager.instance.stopSoundEffects("salvaging");
			}
			
		} // 
	} // OnCollisionExit

	void OnTriggerStay (Collider cc)
	{

		if (photonView.isMine == true && state == "active")
		{
			// Matches the trigger by exact object name; the flag is set on every step inside and
			// cleared in OnTriggerExit.
			if (cc.gameObject.name == "aquaTronTrigger")
			{
				GameManager.instance.inAquaTron = true;
			}// aqauTron
		} // networkView
	} // OnTriggerStay

	void OnTriggerExit (Collider cc)
	{
		if (photonView.isMine == true && state == "active")
		{
			if (cc.gameObject.name == "aquaTronTrigger")
			{
				GameManager.instance.inAquaTron = false;
			}// aquaTron
		}
	} // OnTriggerExit

	public void turnOffFire()
	{
		// Does nothing when no fire is lit, so the fireOut sound, pitched between 0.7 and 1.1,
		// plays only when something is actually put out.
		if (fire1.active == true || fire2.active == true || fire3.active == true)
		{
			SoundManager.instance.playSound("fireOut",transform.position, Random.Range(0.7f, 1.1f), 1f, false, null);
			
			fire1.active = false;
			fire2.active = false;
			fire3.active = false;
			// A zero local position is the no-fire marker that Update and OnPhotonSerializeView
			// read on the other clients.
			fire1.transform.localPosition = Vector3.zero;
			fire2.transform.localPosition = Vector3.zero;
			fire3.transform.localPosition = Vector3.zero;

			if (soundFire.isPlaying)
			{
				soundFire.Stop();
			}
		}
	} // turnOffFire

	public void turnOffFireNumber (int num)
	{
		if (num == 1)
		{
			if (fire1.active == true)
			{
				fire1.active = false;
				fire1.transform.localPosition = Vector3.zero;
			}
		} // if 1

		if (num == 2)
		{
			if (fire2.active == true)
			{
				fire2.active = false;
				fire2.transform.localPosition = Vector3.zero;
			}
		} // if 2

		if (num == 3)
		{
			if (fire3.active == true)
			{
				fire3.active = false;
				fire3.transform.localPosition = Vector3.zero;
			}
		} // if 3
		// The fire loop stops only once all three slots are out.
		if (fire1.active == false && fire2.active == false && fire3.active == false)
		{
			if (soundFire.isPlaying)
			{
				soundFire.Stop();
			}
		}
	} // turnOffFireNumber

	public void setFire (Vector3 pos, bool isLocalPosition)
	{
		// if in salvage mode, don't set fires
		if (state != "active") 
		{
			return;
		}
		else if (pos == Vector3.zero) 
		{
			return;
		} // if no position

	
		if (isLocalPosition == false)
		{
			// World positions are raised by 0.2 units; local positions from the network are used
			// as given.
			pos.y = pos.y + 0.2f;
		}
		// Slots fill in order 1, 2, 3; with all three already lit the call does nothing.
		if (fire1.active == false)
		{
			
			if (isLocalPosition == true)
			{

				fire1.transform.localPosition = pos;
			}
			else
			{

				// Detaching, setting the world position and reattaching leaves the fire at that
				// world point while making it follow the ship.
				fire1.transform.parent = null;
				fire1.transform.position = pos;
				fire1.transform.parent = transform;

			}
			fire1.active = true;
			if (soundFire.isPlaying == false)
			{
				// Only the first slot restores full volume before playing the loop.
				soundFire.volume = 1f;
				soundFire.Play();
			
			}
			// Records when this fire is due to end, fireDuration (10 s) after it was lit.
			fireTime1 = Time.time + fireDuration;
		} // fire 1
		else if (fire2.active == false)
		{
			if (isLocalPosition == true)
			{
				fire2.transform.localPosition = pos;
			}
			else
			{

				fire2.transform.parent = null;
				fire2.transform.position = pos;
				fire2.transform.parent = transform;
			}
			fire2.active = true;
			if (soundFire.isPlaying == false)
			{
				soundFire.Play();
			}
			fireTime2 = Time.time + fireDuration;
		} // fire 2
		else if (fire3.active == false)
		{
			if (isLocalPosition == true)
			{
				fire3.transform.localPosition = pos;
			}
			else
			{

				fire3.transform.parent = null;
				fire3.transform.position = pos;
				fire3.transform.parent = transform;
			}
			fire3.active = true;
			if (soundFire.isPlaying == false)
			{
				soundFire.Play();
			}
			fireTime3 = Time.time + fireDuration;
		} // fire 3
	} // setFire
} // NetworkRBplayer
