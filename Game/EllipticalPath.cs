/*
 * Moves an enemy along an ellipse around a centre transform. When the local player comes within 60
 * units, the enemy stops moving and turns to face them instead.
 */
using UnityEngine;

public class EllipticalPath : MonoBehaviour
{
	public Transform center; // Set by thing that instantiates the object, should be the mesh center

	private GameObject localPlayer;
	public float radiusA = 5f; // Int the x dir
	public float radiusB = 10f; // In the z dir
	public float patrolSpeed = 1f;  
	public float attackSpeed = 1f;  
	private float angle;
	private bool playerInRange;
	private float speed = 1f;

	void  Start (){
		localPlayer = GameObject.Find("localPlayer");
		// The inspector radii are overwritten with half the centre's x and z scale.
		radiusA = center.localScale.x/2.0f;
		radiusB = center.localScale.z/2.0f;
	}
	void FixedUpdate(){
		playerInRange = false;
		if(!localPlayer){
			localPlayer = GameObject.Find("localPlayer");
		}
		float dist = localPlayer ? Vector3.Distance(transform.position,localPlayer.transform.position) : Mathf.Infinity;
		if(dist<60f)playerInRange = true;

		if(playerInRange){
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(localPlayer.transform.position-transform.position), Time.deltaTime * 1f);
		} else{
			speed = patrolSpeed;
			// Angle advances patrolSpeed radians per second, so a speed of 1 gives a full lap in
			// about 6.3 seconds. It is held while the player is near, so the patrol resumes where
			// it stopped.
			angle = angle + (speed * Time.fixedDeltaTime);  // Angle in radians
			float pointx = radiusA * Mathf.Cos(angle);
			float pointz = radiusB * Mathf.Sin(angle);
			Vector3 point = center.position + new Vector3(pointx,0,pointz);
			transform.rotation = Quaternion.Slerp(transform.rotation, 
			                                      Quaternion.LookRotation(point-transform.position), Time.deltaTime * 0.25f);
			transform.position = Vector3.Lerp(transform.position, point, 5f*Time.fixedDeltaTime);
		}
	}
}
