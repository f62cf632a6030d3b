/*
 * Steers an AI submarine: each physics step it sets its state from distance to the object named
 * "localPlayer" (attack under attackDistance, chase under chaseDistance, else roam), then turns
 * and moves toward a target point. Periodic raycasts spot obstacles and switch to a sideways
 * avoidance point while speed decays. At zero health it sinks under added forces and, after
 * timeDead or on touching terrain, explodes, spawns the destroyed prefab and removes itself.
 */
using UnityEngine;

public class patrolSub : MonoBehaviour {

	private	MissileMan 		missilemanager;

	public	GameObject			subFirePointLeft;
	
	public	GameObject			patrolSubDestroyed;
	
	public	float				roamSpeed		= 2.0f;
	
	public	float				roamRotateSpeed	= 2.0f;

	public	float				chaseSpeed		= 2.0f;
	
	public	float				chaseRotateSpeed= 2.0f;
	
	public	int					health			= 100;
	
	public	float				timeDead		= 3;
	
	public	float				torpedoForce;

	public	float				timeCoolDown;
	public	float				timeOnHeading;
	
	public	float				obstacleDistance= 20;
	
	public	float				maintainHeadingTime= 5;
	
	public	float				timeAvoid;
	
	public	float				avoidanceDamp	= 0.9f; 
	
	public	float				chaseDistance	= 40;
	
	public	float				attackDistance	= 5;

	private Vector3				playerTarget	= Vector3.zero;
	
	/// <summary>
	/// checkPlayer overwrites this every step unless it is "dead".
	/// </summary>
	private string				state			= "roam";	

	private float 				speed			= 2.0f;
	
	private float 				rotateSpeed		= 2.0f;
	
	private float 				timeDeadCount;
	
	private float 				timeCoolDownCount;

	private float 				timeAvoidCount;

	private Vector3 			currentPos;
	
	private Vector3 			targetPos;
		
	private bool 				havePlayerTarget;
	
	private Transform			tr;
	
	private ExplosionManager	explosionManager;
	
	
	private RaycastHit			hit;

    private Ray					touchRay;
    
    public	float 				timeCheckOb;
	private float 				timeCheckObCount;
	
	private bool 				avoiding		= false;
	
	private bool 				diedHitTerrain;
	
	private GameObject localPlayer;

	// Use this for initialization
	void Start () 
	{
		
		explosionManager = FindObjectOfType(typeof(ExplosionManager)) as ExplosionManager;
		
		tr = transform;
		
		timeCheckObCount 	= Time.time + timeCheckOb;
		
		timeOnHeading = Time.time;
		
		speed				= roamSpeed;
		
		getNewRandomPos("forward");
		
		localPlayer 		= GameObject.Find("localPlayer");
	}
	
	void FixedUpdate () 
	{
		if(state == "dead")
		{
			// Pushes down and slightly forward each step while dead; both forces scale with
			// fixedDeltaTime.
			GetComponent<Rigidbody>().AddForce(-Vector3.up * Time.fixedDeltaTime * 20.0f);
			
			GetComponent<Rigidbody>().AddForce(transform.forward * Time.fixedDeltaTime * 1.0f);
			
			if(Time.time > timeDeadCount || diedHitTerrain)
			{
				destroyMe();
			}	
		
			return;
		}
	
		// check we have a player
		//
		checkPlayer();
		
		switch(state)
		{
			case "roam":
			
				if( !avoiding )
				{
					rotateSpeed = roamRotateSpeed;
					speed = roamSpeed;
	
					checkObs();
				
					
				}
				else 
				{
					// Each avoiding step multiplies speed by avoidanceDamp: at 0.9 it falls to
					// about 35% after 10 steps.
					speed *= avoidanceDamp;

					if(Time.time > timeAvoidCount)
						{
							avoiding = false;
						}
				}
			
				if(Vector3.Distance(tr.position, targetPos) < 10)
				{
					getNewRandomPos("forward");
				}
				
				if(Time.time - timeOnHeading > maintainHeadingTime)
				{
					// Integer Range(1,1000) yields 1 to 999, so 49 values pass: about a 5% chance
					// per step of a new heading once maintainHeadingTime has passed.
					if(UnityEngine.Random.Range(1,1000) > 950)
					{
						getNewRandomPos("forward");
					}
				}
				break;
			
			case "chase":
	
				if( avoiding )
				{
					speed *= avoidanceDamp;
					
					if(Time.time > timeAvoidCount)
					{
						avoiding = false;
					}
				}
				else 
				{
					speed 			= chaseSpeed;
					rotateSpeed 	= chaseRotateSpeed;
					targetPos		= localPlayer.transform.position;
					checkObs();
					
					fireGun();
				}
				break;
				
			case "attack":
					// Speed is zeroed, then the creep below adds 0.001, so the sub barely drifts
					// while still turning toward its target point.
					speed 		= 0;	
					fireGun();
				break;
		}
		
		// Below roamSpeed speed recovers by only 0.001 per step, so climbing back after damping
		// takes many steps.
		if(speed < roamSpeed)
			speed += 0.001f;
		
		tr.rotation = Quaternion.Slerp(tr.rotation, Quaternion.LookRotation(targetPos - tr.position), Time.fixedDeltaTime * rotateSpeed);
			
		// Translate is not time-scaled: speed is units per physics step, so 2 at a 0.02 s step
		// moves 100 units per second.
		transform.Translate(Vector3.forward * speed);
	}

    /// <summary>
    /// Casts forward up to obstacleDistance; a miss or a hit on localPlayer gives "clear".
    /// Otherwise probes straight left and right and picks the side with the farther hit, a missed
    /// side counting as infinite.
    /// </summary>
    string checkObstacles() 
    {
		Vector3 forward 		= tr.TransformDirection(Vector3.forward) * 300;
	    Vector3 forwardLeft 	= tr.TransformDirection(-Vector3.right) * 300;
	    Vector3 forwardRight 	= tr.TransformDirection(Vector3.right) * 300;
	    
	    float forwardLeftDist = Mathf.Infinity;	// a side whose ray hits nothing is open
        float forwardRightDist = Mathf.Infinity;

	    if (Physics.Raycast(tr.position, forward, out hit, obstacleDistance))
	    {
	    	if(hit.collider.gameObject.name == "localPlayer")
	    		return "clear";
	    		
	    	Debug.DrawRay(tr.position,forward,Color.green);

	        if (Physics.Raycast(tr.position, forwardLeft, out hit, obstacleDistance))
	        {
		        forwardLeftDist = hit.distance;
	        	
		        Debug.DrawRay(tr.position,forwardLeft,Color.yellow);
	        }

	        if (Physics.Raycast(tr.position, forwardRight, out hit, obstacleDistance))
	        {
		        forwardRightDist = hit.distance;
				
		        Debug.DrawRay(tr.position,forwardRight,Color.red);
	        }
	        
	        // With obstacleDistance at 50 or less a hit never exceeds 50, so this branch means
	        // both side rays missed; the side is then random, left on 501 to 999.
	        if(forwardLeftDist > 50 && forwardRightDist > 50)
	        {
	        	if(Random.Range(0,1000) > 500)
	        		return "left";
	        	else 
	        		return "right";
	        }
	        
	        // Equal distances go right.
	        if(forwardLeftDist > forwardRightDist)
	        	return "left";
	        else 
	        	return "right";
	    } 
		else 
		return "clear";
	}

	/// <summary>
	/// Target is 300 units along the direction plus up to ±120 on world x and z, at the sub's
	/// current height; the heading timer restarts.
	/// </summary>
	void getNewRandomPos(string dir)
	{
		Vector3 pos = Vector3.zero;
		
		if(dir == "forward")
			pos = tr.forward * 300;
		if(dir == "left")
			pos = tr.right * 300;
		if(dir == "right")
			pos = -tr.right * 300;
			
		pos.x = pos.x + UnityEngine.Random.Range(-120f,120f);
		pos.z = pos.z + UnityEngine.Random.Range(-120f,120f);
		
		pos.y = 0;

		targetPos = tr.position + pos;
		
		timeOnHeading = Time.time;
	}
	
	/// <summary>
	/// Like getNewRandomPos with ±10 spread, with "left" mapped to -tr.right and "right" to
	/// tr.right.
	/// </summary>
	void getAvoidancePos(string dir)
	{
		Vector3 pos = Vector3.zero;
	
		if(dir == "left")
			pos = -tr.right * 300;
		if(dir == "right")
			pos = tr.right * 300;
			
		pos.x = pos.x + UnityEngine.Random.Range(-10f,10f);
		pos.z = pos.z + UnityEngine.Random.Range(-10f,10f);
		
		pos.y = 0;

		targetPos = tr.position + pos;
		
		timeOnHeading = Time.time;	
	}

	/// <summary>
	/// Raycasts at most once per timeCheckOb seconds; a blocked result starts avoidance for
	/// timeAvoid seconds, a clear one ends it.
	/// </summary>
	void checkObs()
	{
		if(Time.time > timeCheckObCount)
		{
			timeCheckObCount 	= Time.time + timeCheckOb;
			
			string dir	= checkObstacles();
			
			if(dir != "clear")
			{
				avoiding 		= true;
				
				timeAvoidCount	= Time.time + timeAvoid;
				
				getAvoidancePos(dir);
				
				speed *= avoidanceDamp;
			}
			else 
			{
				avoiding = false;
			}
			
		}
	}
	
	void checkPlayer()
	{	
		// The player is looked up again each step until found; without one the state stays "roam".
		if(!localPlayer)
			localPlayer = GameObject.Find("localPlayer");
		
		if(localPlayer)
		{
			float dist = Vector3.Distance(tr.position, localPlayer.transform.position);
	
			if(dist < attackDistance)
				state = "attack";
			else 
			if(dist < chaseDistance)
				state = "chase";
			else 
				state = "roam";
		}
		else 
			state = "roam";
	}

	void fireGun()
	{
		if(Time.time > timeCoolDownCount)
		{
			timeCoolDownCount 			= Time.time + timeCoolDown;
		}	
	}
	
	/// <summary>
	/// Ignored once dead. With health 100 and hits of 30: 70, 40, 10, then -20 switches to "dead",
	/// frees the rigidbody and starts the timeDead countdown.
	/// </summary>
	public		void reduceHealth(int amount)
	{
		if(state != "dead")
		{
			health = health - amount;

			if(health <= 0 )
			{
				GetComponent<Rigidbody>().isKinematic = false;
				state			= "dead";
				timeDeadCount 	= Time.time + timeDead;
			}
		}
	}
	
	void OnCollisionEnter(Collision c)
	{
		print ("collsion with " + c.gameObject.name);

		// Terrain contact while dead makes the next FixedUpdate destroy the sub at once.
		if(c.gameObject.name == "terrain" && state == "dead")
		{
			diedHitTerrain = true;
		}
	}
	
	/// <summary>
	/// Spawns the named explosion and the destroyed prefab at the current pose, then removes this
	/// object.
	/// </summary>
	void destroyMe()
	{
		// torpedo X
		//
		explosionManager.makeExplosion("torpedoXbelowWaterTerrain", this.gameObject,transform.position, Quaternion.identity);
		
		Instantiate(patrolSubDestroyed, transform.position, transform.rotation);
		
		Destroy(this.gameObject);
	}
	
}
