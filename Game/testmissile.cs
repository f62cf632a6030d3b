/*
 * Moves the object in its parent's space along a bouncing path. x swings between -10 and 10 with a
 * period of 2π seconds. y is |5 sin 5t|, so it bounces between 0 and 5 five times faster.
 */
using UnityEngine;

public class testmissile : MonoBehaviour {

	
	float index;
	
	float amplitudeX = 10f;
	float amplitudeY = 5f;
	
	float omegaX = 1f;
	float omegaY = 5f;
	
	
	public void Update() {
		index += Time.deltaTime;
		float x = amplitudeX * Mathf.Cos(omegaX * index);
		float y = Mathf.Abs(amplitudeY * Mathf.Sin(omegaY * index));	
		transform.localPosition = new Vector3(x,y,0);
	}
	
}
