/*
 * Keeps the object upright every frame by zeroing the x and z parts of its rotation quaternion,
 * leaving only the y and w parts.
 */
using UnityEngine;

public class radarScript : MonoBehaviour {

	Transform tr;
	Transform trParent;
	Vector3 trY;
	public float radarObY = 0;	// in inspector
	
	Quaternion orot; 
	
	private void Start () {
		tr = transform;
		
		orot = tr.rotation;
	}
	
	private void Update () {
		
		orot = tr.rotation;
		orot.x = 0;
		orot.z = 0;
		tr.rotation = orot;
	}
}
