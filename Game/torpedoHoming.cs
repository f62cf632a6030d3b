/*
 * Steers a rigidbody toward target by applying torque about the cross product of its forward
 * vector and the direction to the target. The cross product's size and the angle in degrees both
 * grow with the aim error. Because the direction is not normalized, torque also grows with
 * distance. target and a Rigidbody must both be present.
 */
using UnityEngine;

public class torpedoHoming : MonoBehaviour {
	public Transform target; //Assign the object that the projectile will follow in the inspector.
	public float force = 0.1f;
	void FixedUpdate() { //Always use FixedUpdate when working with Rigidbodies!
 
        Vector3 targetDir = target.position - transform.position;
        float angle = Vector3.Angle(transform.forward, targetDir);
        Vector3 cross = Vector3.Cross(transform.forward, targetDir);
        GetComponent<Rigidbody>().AddTorque(cross * angle * force);
    }
}
