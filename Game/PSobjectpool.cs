/*
 * Drives a pooled particle effect from start until it goes back into the pool. Awake caches every
 * child ParticleSystem and Start calls activate, which starts the particles at once or after
 * activateDelay seconds; startParticles plays the optional sound, restarts the emitters and starts
 * the self-destruct clock. Update returns the object to the pool once that clock runs out, and
 * particleCollide applies damage and spawns an impact explosion chosen by the hit object's layer
 * before returning it early.
 */
using UnityEngine;

public class PSobjectpool : MonoBehaviour 
{
	public bool isActive = false;
	private ParticleSystem[] particleSystems;
	public string ptype;
	public string missileType;
	public string missileModel;
	public int missilePower;
	public float selfDestructTime = 25f;
	private float selfDestructTimeRemain = 25f;
	public float activateDelay = -1f;
	public bool playTopEmitterOnly;
	public ParticleSystem topEmitter;
	private int ownerID;
	private string ownerType = string.Empty;
	public string soundName;
	public float volume = 1f;
	public bool randomizePitch;
	public bool loopSound;
	public Transform theParent;

	void	Awake	()
	{
		ptype = gameObject.name;
		particleSystems = GetComponentsInChildren<ParticleSystem>();
	}


	//activate an object with the particle system on it
	void Start () 
	{
		activate();
	}


	public void reset()
	{
		isActive = false;
		for (int i=0; i<particleSystems.Length; i++) 
		{
			if (particleSystems[i].isPlaying)
			{
				particleSystems[i].Stop();
			} // pause
			particleSystems[i].Clear();
		} // 
	
	} // reset

	public void setFireBallRotation (Quaternion rot)
	{

	}

	public void setowner (int oID, string oType) 
	{
		ownerID = oID;
		ownerType = oType;
	} // setowner


	public void activate()
	{
		if (missileModel == "fireBall")
		{
		} // if fire ball
		// -1 means no delay; any other value, including 0, goes through Invoke.
		if (activateDelay == -1f)
		{
			startParticles ();
		} // if no delay
		else
		{
			Invoke ("startParticles", activateDelay);
		}
	} // activate

	void startParticles ()
	{
		if (soundName != string.Empty)
		{
			float thePitch = 1f;
			if (randomizePitch == true)
			{
				thePitch = Random.Range (0.5f, 1.2f);
			}
			SoundManager.instance.playSound(soundName, transform.position, thePitch, volume, loopSound, theParent);
		} // if soundName
		// An absolute time: started at 10 s with selfDestructTime 25, the effect returns to the
		// pool after 35 s.
		selfDestructTimeRemain = Time.time + selfDestructTime;
		isActive = true;
		if (playTopEmitterOnly == true)
		{
			topEmitter.Play();
		}
		else
		{
			for (int i=0; i<particleSystems.Length; i++) 
			{
				if (particleSystems[i].isPlaying)
				{
					particleSystems[i].Stop();
				} // pause
				particleSystems[i].Clear();
				particleSystems[i].Play ();
			} // go through list
		} // multiple emitters

	} // startParticles

	void	Update	()
	{
		if (isActive)
		{
			// A selfDestructTime of -1 turns the timer off, leaving the return to the pool to
			// particleCollide.
			if (selfDestructTime != -1f)
			{
				if (Time.time > selfDestructTimeRemain)
				{
					destroyMe ();
				} // if past destruct time
			} // if self destruct
		} // if active
	} // Update

	void destroyMe ()
	{
		isActive = false;
		ObjectPoolManager.DestroyPooled(gameObject);
	} // destroyMe

	public void particleCollide(GameObject collider, Vector3 contact) {
		isActive = false;		
		// Layers 13 and 14 take damage carrying this effect's missile data and the owner stored by
		// setowner; ship missiles also get an above-water fire explosion.
		if (collider.layer == 13 || collider.layer == 14) 
		{//check if the collider is an enemy
			DamageMan.instance.missileHit (missileType, missileModel, missilePower, collider.transform.position, ownerID, ownerType, collider, contact);

			if (missileType == "shipMissile")
			{
				ExplosionMan.instance.makeExplosion ("torpedoXaboveWaterFire", collider, contact, Quaternion.identity);
			}

		} // if player/enemy/player hit by cannonball or torpedo
		if (collider.gameObject.layer == 8)
		{
			Vector3 thepos = collider.transform.position;
			// Terrain hits below y = -5 explode at the contact point; above-water terrain
			// explosions are placed at this effect's own position instead.
			if (thepos.y < -5)
			{
				ExplosionMan.instance.makeExplosion ("torpedoXbelowWaterTerrain", collider, contact, Quaternion.identity);
			}
			else
			{
				ExplosionMan.instance.makeExplosion ("torpedoXaboveWaterTerrain", collider, transform.position, Quaternion.identity);
			}
		} // terrain

		if (collider.gameObject.layer == 12)
		{
			// Ice uses the same -5 depth split, always at the contact point.
			if (collider.transform.position.y < -5)
			{
				ExplosionMan.instance.makeExplosion ("torpedoXbelowWaterIce", collider, contact, Quaternion.identity);
			}
			else
			{
				ExplosionMan.instance.makeExplosion ("torpedoXaboveWaterIce", collider, contact, Quaternion.identity);
			}
		} // if ice



		// Every hit, whatever the layer, returns the effect to the pool.
		destroyMe ();
	} // Collider

} // PSobjectpool
