/*
 * Pushes a Player-tagged rigidbody away from each particle contact with an explosion force, then
 * passes the hit object and last contact point to PSobjectpool on the parent.
 */
using UnityEngine;

public class particleCollider : MonoBehaviour 
{
	// this will hold collision infos for us.
	ParticleCollisionEvent[] collisionEvents = new ParticleCollisionEvent[16];
	private Vector3 contact;
	
	private bool hitplayer;
	
	void Start()
	{
	
	}
	
	void OnParticleCollision(GameObject collideGO)
	{
		print (this.gameObject.name + " particle collide with " + collideGO.name);
		
		hitplayer = false;
		
		int events = GetComponent<ParticleSystem>().GetSafeCollisionEventSize();
		
		// The buffer grows to the size the particle system reports, so no events are cut off; p
		// stays zero when there are none.
		if(collisionEvents.Length < events)
		{
			collisionEvents = new ParticleCollisionEvent[events];
		}
		
		int safeLength = GetComponent<ParticleSystem>().GetCollisionEvents(collideGO, collisionEvents);

		Vector3 p = Vector3.zero;
		
		for(int i = 0; i < safeLength; i++)
		{
			p				= collisionEvents[i].intersection;
			
			Vector3 intVel	= collisionEvents[i].velocity;

			if(collideGO.tag == "Player")
			{
				collideGO.GetComponent<Rigidbody>().AddExplosionForce(60000f, p, 20f, 1f, ForceMode.Force);	
				
				hitplayer = true;
			}
		}
		
		transform.parent.gameObject.GetComponent<PSobjectpool>().particleCollide(collideGO,p);	
	}
}
