/*
 * Moves this object once, at start, to a random point inside the box that spawnBoxTransform
 * describes.
 */
using UnityEngine;

public class crateSpawn : MonoBehaviour {

	public Transform spawnBoxTransform;
	
	void Start () {
		Vector3 spawnPos = new Vector3( Random.Range(-1.0f,1.0f), Random.Range(-1.0f,1.0f), Random.Range(-1.0f,1.0f) );
		// Offsets of -1 to 1, halved, give a unit cube centred on the box's local origin, which
		// TransformPoint then scales, rotates and places in the world.
		spawnPos = spawnBoxTransform.TransformPoint(spawnPos * .5f);
		transform.position = spawnPos;
	}
	

}
