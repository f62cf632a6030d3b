/*
 * Orbits a camera around a fixed point with the left and right arrows, moves it nearer or farther
 * with up and down, and shows a hint label.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour {
	public GameObject camera;  // drag your camera into this slot in the inspector
	private Transform cameraTransform;
	public GameObject target; //define the target the camera will rotate around
	private Vector3 targetPosition; //will hold the position of our target
	public float speed; //how fast the camera will rotate around the target
	// Use this for initialization
	void Start () {

		cameraTransform = camera.transform;  // cache the transform of your camera for quicker reference 
		//cache the target position so we don't have to find it with every update
		targetPosition = target.transform.position;  
		// The target's position was read only once, so if the target later moves, the orbit keeps
		// circling its starting spot.
		cameraTransform.LookAt(target.transform); //make our camera look at our target
	}
	// Update is called once per frame
	void Update () {
		// RotateAround turns the camera as well as moving it, so the camera keeps facing the point
		// it was aimed at in Start.
		if (Input.GetKey(KeyCode.LeftArrow)) //if the left arrow is being pressed
		{
			//rotate our camera around our target on the y axis at the speed we defined
			cameraTransform.RotateAround(targetPosition, Vector3.up, speed*Time.deltaTime);
		}

		if (Input.GetKey (KeyCode.RightArrow)) //if the right arrow is being pressed
		{
			//rotate our camera around our target on the y axis at the speed we defined going the opposite direction
			cameraTransform.RotateAround(targetPosition, Vector3.up, -speed * Time.deltaTime);
		}

		// Translation runs along the camera's own forward axis at 3 units per second, with no
		// distance limit.
		if (Input.GetKey (KeyCode.UpArrow)) //if the up arrow is being pressed
		{
			//translate our camera so it moves towards the target
			cameraTransform.Translate(Vector3.forward * Time.deltaTime * 3, Space.Self);
		}

		if (Input.GetKey (KeyCode.DownArrow))  ///if the down arrow is being pressed
		{
			//translate our camera so it moves away from the target
			cameraTransform.Translate(Vector3.back * Time.deltaTime * 3, Space.Self);
		}
	}
	void OnGUI ()
	{
		// Shifting the spare width right by one halves it, which centres the 300-wide label near
		// the bottom of the screen.
		GUI.Label (new Rect ((Screen.width - 300) >> 1, Screen.height - 100, 300, 100), "Use the arrow keys to move the camera");
	}
}
