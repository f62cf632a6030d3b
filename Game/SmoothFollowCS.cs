/*
 * Follows only a target's yaw and height: each physics step it eases its own yaw and height toward
 * the target's, stands distance units behind the target along the eased yaw and looks at it.
 * ShipMan.makeDestroyed retargets this component on the main camera to a wreck. With no target it
 * does nothing.
 */
using UnityEngine;

public class SmoothFollowCS : MonoBehaviour {
	
	public Transform target;
	public float distance = 10.0f;
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;

	void FixedUpdate (){
		
		if (!target) 
			return;
		
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		
		// LerpAngle takes the short way round: easing from 350 toward 10 passes through 0, not
		// back through 180.
		currentRotationAngle = Mathf.LerpAngle( currentRotationAngle, wantedRotationAngle, rotationDamping*Time.deltaTime);
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping*Time.deltaTime);
		
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		
		transform.position = target.position;
		// Horizontal position snaps to the target each step and only yaw and height are eased.
		// Example: eased yaw 90 and distance 10 put the camera 10 units along -x from the target.
		transform.position -= currentRotation * Vector3.forward * distance;
		
		transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
		transform.LookAt (target);
	}

}
