/*
 * Circles a ship around a centre point. Each time a search timer expires, it finds the nearest
 * Player-tagged object that is near the surface, closer than minFireDistance and in line of sight.
 * It then turns the bow gun toward that object and fires if the cooldown allows. A shot restarts
 * both the cooldown and the search timer.
 */
using UnityEngine;

public class shipMovement : MonoBehaviour 
{
	
	private GameObject[] enemies;
	private GameObject tMin;
	private Vector3 v;
	private MissileMan missilemanager;
	private GameObject target;
	private bool fired;
	private float checkEnemiesTime=1.0f;

	public float fireCoolDown = 3.0f;
	public float checkEnemiesMaxTime=1.0f;
	public ParticleSystem barrelSmokeBow;
	public Transform center;
	public float speed = 0;
	public Transform gunBow;
	public Transform gunStern;
	public Transform firePointBow;
	public Transform firePointStern;
	public float minFireDistance = 30.0f;
	public float maxAngle = 140; 
	public float RotationSpeed = 2f;
	private float coolDown = 2.0f;




	void Start () 
	{
		v = transform.position - center.position;
		missilemanager = FindObjectOfType<MissileMan>();
		target = null;
	}

	void Update() 
	{
		coolDown -= Time.deltaTime;		
		transform.RotateAround (center.position, Vector3.up, Time.deltaTime * speed);

		checkEnemiesTime-=Time.deltaTime;
		// Targeting runs only when this timer expires, so the gun turns one step per search rather
		// than every frame.
		if(checkEnemiesTime<0)
		{
			checkEnemiesTime=checkEnemiesMaxTime;
			getCurrentEnemies();
			if(enemies.Length>0)
			{
				GameObject otherObj = GetClosestEnemy (enemies);

				if(otherObj)
				{
					if(otherObj != null)
					{	
						target = otherObj;
						
						string name = otherObj.name;
						aimGunAtTarget();		
					}
				}
			}
		}
	}

	void aimGunAtTarget()
	{
		Vector3 aimAt;
		Vector3 newDir = (target.transform.position - gunBow.transform.position);
		aimAt = newDir.normalized;

		float angle = Vector3.Angle(transform.forward, aimAt);
		// Vector3.Angle lies in 0 to 180, so with 140 only targets within 40 degrees of straight
		// astern are skipped.
		if(Mathf.Abs(angle) > maxAngle)
		{
			return;
		}
		Quaternion targetRotation = Quaternion.LookRotation(aimAt);
		
		Vector3 targetRot = targetRotation.eulerAngles;
		targetRot.x = 0;
		targetRot.z = 0;
		
		Vector3 current = gunBow.transform.eulerAngles;
		current.y = Mathf.LerpAngle(current.y ,targetRot.y, Time.deltaTime*50.0f);

		gunBow.transform.eulerAngles = current;	

		Debug.DrawLine(gunBow.transform.position, target.transform.position, Color.yellow);

		float dist = Vector3.Distance(gunBow.transform.position,target.transform.position);
		// Targets closer than 4 units are tracked but never shot at.
		if(dist>=4.0f)fireGunBow();
	}

	void getCurrentEnemies()
	{
		
		enemies = GameObject.FindGameObjectsWithTag ("Player");
	}

	GameObject GetClosestEnemy (GameObject[] enemies)
	{
		tMin = null;

		
		float minDist = Mathf.Infinity;
		Vector3 gunPos = gunBow.transform.position;	
		
		foreach (GameObject t in enemies)
		{
			// Only objects above a height of -0.1 count, so anything deeper is never chosen.
			if(t.transform.position.y>-0.1f)
			{
				float dist = Vector3.Distance (t.transform.position, gunPos);
				if(dist < minFireDistance)
				{
					if(canSeeSub(t))
					{
							if(dist < minDist)
							{			
								tMin = t;
								minDist = dist;
							}
					}
				}
			}
		}

		
		return tMin;
	}

	bool canSeeSub(GameObject enemy)
	{
		RaycastHit hit;

		// The line from the gun must hit something, and the closest collider hit must itself be
		// Player-tagged, so anything in between blocks the target.
		if(!Physics.Linecast (gunBow.position, enemy.transform.position, out hit))
		{
			return false;
		}
		if (hit.collider.gameObject.tag=="Player")	
		{
			return true;
		}
		
		return false;
	}

	Vector3 calculateBestThrowSpeed(Vector3 origin, Vector3 target, float timeToTarget) 
	{
		// calculate vectors
		Vector3 toTarget = target - origin;
		Vector3 toTargetXZ = toTarget;
		toTargetXZ.y = 0;
		
		// calculate xz and y
		float y = toTarget.y;
		// The vertical launch speed adds half of g times t to make up the fall during flight: with
		// no height difference, t of 1 and g of 9.81, vy is 4.905.
		float xz = toTargetXZ.magnitude;
		
		// calculate starting speeds for xz and y. Physics forumulee for distance = speed * time are used here
		float vy = y / timeToTarget + 0.5f * Physics.gravity.magnitude * timeToTarget;
		float vxz = xz / timeToTarget;
		
		// create result vector for calculated starting speeds.
		Vector3 result = toTargetXZ.normalized;
		result *= vxz;
		result.y = vy;
		
		return result;
	}

	void shootMissileBow()
	{
			float dist = Vector3.Distance(gunBow.transform.position,target.transform.position);
			// Flight time is distance over 20, clamped to 0.3 to 1.2 seconds, so 10 units gives
			// 0.5 s and anything past 24 units gives 1.2 s.
			Vector3 fireDirection = calculateBestThrowSpeed(gunBow.transform.position,target.transform.position,Mathf.Clamp(dist/20.0f,0.3f,1.2f));			
			float randomness = Random.Range(0.97f,1.03f);
			fireDirection *=randomness;
	}

	void fireGunBow()
	{
		 // Returns until coolDown drops to 0.01 or below; it starts at 2, so the first shot comes
		 // no sooner than about 2 seconds in.
		 if(coolDown > 0.01f)return;
		coolDown = fireCoolDown;
		checkEnemiesTime = checkEnemiesMaxTime;
		shootMissileBow();
	}

}
