/*
 * Each physics step, applies a buoyant force at an offset point whenever that point is below
 * waterLevel plus floatHeight.
 */
using UnityEngine;

public class Floater : MonoBehaviour 
{
	public float waterLevel = 0.0f;
	public float floatHeight;
	public Vector3 buoyancyCentreOffset;
	public float bounceDamp;
	void FixedUpdate ()
	{
		Vector3 actionPoint = transform.position + transform.TransformDirection(buoyancyCentreOffset);
		// With floatHeight 2 and the point 1 unit below water, the factor is 1.5.
		float forceFactor = 1f - ((actionPoint.y - waterLevel) / floatHeight);
	
		if (forceFactor > 0f){
			Vector3 uplift = -Physics.gravity * (forceFactor - GetComponent<Rigidbody>().velocity.y * bounceDamp);
			GetComponent<Rigidbody>().AddForceAtPosition(uplift, actionPoint);
		}
	}
}
