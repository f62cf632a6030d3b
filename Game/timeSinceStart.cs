/*
 * Copies Time.time into a static field once per frame, after all Update calls.
 */
using UnityEngine;

public class timeSinceStart : MonoBehaviour {

	static public float SinceTime;
	
	void LateUpdate()
	{
		SinceTime = Time.time;
	}
}
