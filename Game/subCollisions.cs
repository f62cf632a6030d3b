/*
 * Damps a submarine's rigidbody on impact. On each new contact, linear and angular velocity drop
 * to a quarter and drag is raised to 1. Drag goes back to 0.8 when the contact ends.
 */
using UnityEngine;

public class subCollisions : MonoBehaviour {

	GameManager gm;
	Transform tr;
	Rigidbody rb;
	
	void Start () {
		tr = transform;
		rb = GetComponent<Rigidbody>();
		gm = (GameManager)FindObjectOfType(typeof(GameManager));
	}
	
	void OnCollisionEnter(Collision collision) {
		
		
		Vector3 v3 = rb.velocity;
		v3.x *= 0.25f;
        v3.z *= 0.25f;
        v3.y *= 0.25f;
		rb.velocity = v3;
		
		v3 = rb.angularVelocity;
		v3.x *= 0.25f;
        v3.z *= 0.25f;
        v3.y *= 0.25f;
		rb.angularVelocity = v3;
		
		rb.drag = 1f;
	
    }

    void OnCollisionExit(Collision collisionInfo) {
        rb.drag = 0.8f;
    }


    void OnCollisionStay(Collision collision) {
        if (tr.position.y > -0.01) {
        }
    }
}
