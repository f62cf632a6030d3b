/*
 * Applies a corrective torque each physics step to keep a rigidbody upright. It predicts where the
 * local up axis will point after turning at the current angular velocity for a short look-ahead,
 * then pushes that predicted up back toward world up with torque scaled by speed squared.
 */
using UnityEngine;

public class ShipStabilzer : MonoBehaviour {
	
	public float stability = 0.3f;
	public float speed = 2.0f;
	
	private float nspeed;
	
	private Transform tr;
	private Rigidbody rb;
	
	
	void Start () {
		tr = transform;
		rb = GetComponent<Rigidbody>();
	}
	
	void FixedUpdate () {
		
		nspeed = speed;
		
		// The look-ahead is stability/speed seconds of rotation: with the defaults 0.3 and 2 it
		// rotates up by 0.15 s worth of the current spin.
		Vector3 predictedUp = Quaternion.AngleAxis(
			GetComponent<Rigidbody>().angularVelocity.magnitude * Mathf.Rad2Deg * stability / nspeed,
			GetComponent<Rigidbody>().angularVelocity
			) * transform.up;
		// The cross product is zero when already upright and grows with tilt, so torque fades as
		// the body levels.
		Vector3 torqueVector = Vector3.Cross(predictedUp, Vector3.up);
		GetComponent<Rigidbody>().AddTorque(torqueVector * nspeed * nspeed);
	}
	
}
