/*
 * Moves this object toward a point above and behind, or ahead of, a target in the target's own
 * frame and turns it to face the target, easing both position and rotation each physics step.
 */
using UnityEngine;

public class SmoothFollow2 : MonoBehaviour {
	
	public Transform target;
	public float distance = 3.0f;
	public float height = 3.0f;
	public float damping = 5.0f;
	public bool smoothRotation = true;
	public bool followBehind = true;
	public float rotationDamping = 10.0f;

	void FixedUpdate () {
		Vector3 wantedPosition;
		// The offset (0, height, ±distance) is in the target's local space, so it follows the
		// target's rotation and scale; target must be assigned before the first physics step.
		if (followBehind) 
			wantedPosition = target.TransformPoint(0, height, -distance);
		else
			wantedPosition = target.TransformPoint(0, height, distance);
		
		// Lerp by deltaTime times damping closes that fraction of the remaining gap each step:
		// damping 5 at a 0.02 s step closes 10%.
		transform.position = Vector3.Lerp (transform.position, wantedPosition, Time.deltaTime * damping);
		
		if (smoothRotation) {
			Quaternion wantedRotation = Quaternion.LookRotation(target.position - transform.position, target.up);
			transform.rotation = Quaternion.Slerp (transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
		}
		else transform.LookAt (target, target.up);
	}
}
