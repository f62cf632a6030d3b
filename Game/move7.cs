/*
 * Turns touch or mouse input into movement for a CharacterController through two on-screen sticks.
 * Start picks touch input for Android and iPhone and mouse input for everything else. It also
 * records where the stick pads rest and hides both sticks. Each Update zeroes the axes, then
 * getInputs fills them and movePlayer applies them. A press on the left half of the screen places
 * the left stick, which gives forward and sideways movement. A press on the right half places the
 * right stick, which gives vertical movement only. A press that the HUD raycast hits flips
 * modalScreens, and while it is true steering is suppressed.
 */
using UnityEngine;

public class move7 : MonoBehaviour
{
	
	/// <summary>
	/// Axis values from -1 to 1: mlr and mfr come from the left stick and mud from the right one.
	/// They are zeroed every frame, so releasing a stick stops movement at once.
	/// </summary>
	private float mlr 				= 0.0f;
	private float mud 				= 0.0f;
	private float mfr 				= 0.0f;
	private float tapposx 			= 0.0f;
	private float tapposy 			= 0.0f;
	public 	float fadeTime			= 1f;
	/// <summary>
	/// When true, sticks fade in and out with LeanTween alpha; when false they are switched on and
	/// off with active.
	/// </summary>
	public 	bool anim 				= false;
	private string platform 		= "";
	/// <summary>
	/// Starts true, so steering stays off until the first HUD tap flips it; each later tap flips it
	/// again.
	/// </summary>
	public 	bool modalScreens 		= true;
	private Vector3 moveDirection 	= Vector3.zero;
	private Vector3 newTouchPosition;
	/// <summary>
	/// The finger that began the current left-stick touch; moves from any other finger are ignored
	/// for that side.
	/// </summary>
	private int leftFingerId;
	private int rightFingerId;
	private RaycastHit hit;
	private Ray touchRay;
	private RaycastHit touchHit;
	private Vector2 touchPosition;
	private bool tap 				= false;
	private string tapButtonName;// this tapped button 
	private GameObject tapGO;
	/// <summary>
	/// The result of the most recent press's raycast, kept between frames. A drag that began on a
	/// HUD object keeps steering off until the next press.
	/// </summary>
	private bool didTapButton;

	
	public Camera cameraHud;
	public GameObject steerLeftOutline, steerLeftPad, steerRightOutline, steerRightPad;
	
	/// <summary>
	/// Stick centres where the current press began, and the points the pads slide back to on
	/// release.
	/// </summary>
	private Vector3 outlinePosLeft, outlinePosRight;
	private CharacterController cc;
	
	// Use this for initialization
	void Start ()
	{
		
		// We're going to use touch, mouse, or keys, depending on the platform
		switch (Application.platform) {
		case RuntimePlatform.WindowsPlayer:
			platform = "windows";
			break;
		case RuntimePlatform.Android:
			platform = "android";
			break;
		case RuntimePlatform.WindowsEditor:
			platform = "editor";
			break;
		case RuntimePlatform.IPhonePlayer:	// touch, as on android
			platform = "android";
			break;
		default:	// mouse and keys, as on windows
			platform = "windows";
			break;
		}
		
		// Until the first press, the pads' scene positions serve as the rest centres.
		outlinePosLeft = steerLeftPad.transform.position;
		outlinePosRight = steerRightPad.transform.position;
		
		cc = GetComponent<CharacterController>();
		hideSteeringLeft();
		hideSteeringRight();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Zeroing first means a frame with no input produces no movement.
		mlr = mfr = mud = 0f;
		getInputs();
		movePlayer();
	}

	void getInputs(){
		if(platform == "android"){
			getInputAndroid();
		}else
		if(platform == "editor" || platform == "windows"){
			getInputWeb();
		}
	}
	
	
	void getInputWeb(){
		// pc/web player mouse
		// STEERING LEFT
		if(Input.GetMouseButtonDown(0)){
			didTapButton = tappedButton(Input.mousePosition);
		}
		if(!didTapButton && !modalScreens){
			if(Input.GetMouseButtonDown(0)) {			
				// The screen is split at half its width, so on a 1920-pixel screen x below 960
				// belongs to the left stick.
				if(Input.mousePosition.x < Screen.width/2){
					showSteeringLeft();
					// The HUD camera converts the press to world space; each sprite then keeps its
					// own z so the outline and pad stay on their depth layers.
					outlinePosLeft = cameraHud.ScreenToWorldPoint(Input.mousePosition);
					outlinePosLeft.z = steerLeftOutline.transform.position.z;
					steerLeftOutline.transform.position = outlinePosLeft;
					outlinePosLeft.z = steerLeftPad.transform.position.z;
					steerLeftPad.transform.position = outlinePosLeft;
				}
				// STEERING RIGHT
				if(Input.mousePosition.x >= Screen.width/2){
					showSteeringRight();
					outlinePosRight = cameraHud.ScreenToWorldPoint(Input.mousePosition);
					outlinePosRight.z = steerRightOutline.transform.position.z;
					steerRightOutline.transform.position = outlinePosRight;
					outlinePosRight.z = steerRightPad.transform.position.z;
					steerRightPad.transform.position = outlinePosRight;
				}
			}	
			if(Input.GetMouseButton(0)) {	
				if(Input.mousePosition.x < Screen.width/2){
					newTouchPosition = cameraHud.ScreenToWorldPoint(Input.mousePosition);
					newTouchPosition.z = steerLeftPad.transform.position.z;
					Vector3 difference = newTouchPosition - outlinePosLeft;
					
					// The offset is limited to a radius of 1.5, and dividing by 1.5 maps it to -1
					// to 1. For example, a drag 3 units right is clamped to 1.5, giving mlr 1 and
					// mfr 0.
					Vector3 newPadPosition = outlinePosLeft + Vector3.ClampMagnitude(difference,1.5f);
					
					mfr = (newPadPosition.y - steerLeftOutline.transform.position.y)/1.5f;
					mlr = (newPadPosition.x - steerLeftOutline.transform.position.x)/1.5f;
					
					// The pad eases at 10 units per second, but the axes above already use the
					// clamped target, so the response does not lag the visual.
					steerLeftPad.transform.position = Vector3.MoveTowards(steerLeftPad.transform.position,newPadPosition,10f*Time.deltaTime);
				}
				if(Input.mousePosition.x >= Screen.width/2){
					newTouchPosition = cameraHud.ScreenToWorldPoint(Input.mousePosition);
					newTouchPosition.z = steerRightPad.transform.position.z;
					// Locking x to the pad leaves only vertical offset, so the right stick can
					// only produce mud.
					newTouchPosition.x = steerRightPad.transform.position.x;
					Vector3 difference = (newTouchPosition - steerRightOutline.transform.position);
					Vector3 newPadPosition = steerRightOutline.transform.position + Vector3.ClampMagnitude(difference,1.5f);
					newPadPosition.z = steerRightPad.transform.position.z;
					mud = (newPadPosition.y - steerRightOutline.transform.position.y)/1.5f;
					steerRightPad.transform.position = Vector3.MoveTowards(steerRightPad.transform.position,newPadPosition,10f*Time.deltaTime);
				}
			} else {
				// While the button is up, this runs every frame, so the pads keep sliding home at
				// 2 units per second as they hide.
				steerLeftPad.transform.position = Vector3.MoveTowards(steerLeftPad.transform.position,outlinePosLeft,2f*Time.deltaTime);
				steerRightPad.transform.position = Vector3.MoveTowards(steerRightPad.transform.position,outlinePosRight,2f*Time.deltaTime);
				hideSteeringLeft();
				hideSteeringRight();
				// let the pad go back to start
			}
		}
	}
	
	
	void getInputAndroid(){
		// touch devices android/iphone
		if(Input.touchCount != 0){
			// Every active touch is handled in turn within one frame, so two fingers can drive
			// both sticks at once.
			foreach (Touch touch in Input.touches) {
				if(touch.phase == TouchPhase.Began){
					didTapButton = tappedButton(touch.position);
				}
				// A HUD tap or a modal screen stops processing of all remaining touches this frame
				// and hides both sticks.
				if(didTapButton || modalScreens){
					hideSteeringLeft();
					hideSteeringRight();
					return;
				}
				if (touch.phase == TouchPhase.Began) {
					if(tappedButton(touch.position)){
						return;
					}
					if(touch.position.x < Screen.width/2){
						showSteeringLeft();
						leftFingerId = touch.fingerId;
						outlinePosLeft = cameraHud.ScreenToWorldPoint(touch.position);
						outlinePosLeft.z = steerLeftOutline.transform.position.z;
						steerLeftOutline.transform.position = outlinePosLeft;
						outlinePosLeft.z = steerLeftPad.transform.position.z;
						steerLeftPad.transform.position = outlinePosLeft;
						print("touch down left side");
					}
					if(touch.position.x >= Screen.width/2){
						rightFingerId = touch.fingerId;
						showSteeringRight();
						outlinePosRight = cameraHud.ScreenToWorldPoint(touch.position);
						outlinePosRight.z = steerRightOutline.transform.position.z;
						steerRightOutline.transform.position = outlinePosRight;
						outlinePosRight.z = steerRightPad.transform.position.z;
						steerRightPad.transform.position = outlinePosRight;
						print("touch down right side");
					}
				}
				if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary){
					// Both the screen half and the finger id must match, so a finger that crosses
					// the midline stops steering its stick.
					if(touch.position.x < Screen.width/2 && leftFingerId == touch.fingerId){
						newTouchPosition = cameraHud.ScreenToWorldPoint(touch.position);
						newTouchPosition.z = steerLeftPad.transform.position.z;
						Vector3 difference = newTouchPosition - outlinePosLeft;
						
						Vector3 newPadPosition = outlinePosLeft + Vector3.ClampMagnitude(difference,1.5f);
						
						mfr = (newPadPosition.y - steerLeftOutline.transform.position.y)/1.5f;
						mlr = (newPadPosition.x - steerLeftOutline.transform.position.x)/1.5f;
						
						steerLeftPad.transform.position = Vector3.MoveTowards(steerLeftPad.transform.position,newPadPosition,10f*Time.deltaTime);
						print("touch MOVE left side");
					}
					if(touch.position.x >= Screen.width/2 && rightFingerId == touch.fingerId){ 
						newTouchPosition = cameraHud.ScreenToWorldPoint(touch.position);
						newTouchPosition.z = steerRightPad.transform.position.z;
						newTouchPosition.x = steerRightPad.transform.position.x;

						Vector3 difference = (newTouchPosition - steerRightOutline.transform.position);
						Vector3 newPadPosition = steerRightOutline.transform.position + Vector3.ClampMagnitude(difference,1.5f);
						newPadPosition.z = steerRightPad.transform.position.z;
						mud = (newPadPosition.y - steerRightOutline.transform.position.y)/1.5f;
						steerRightPad.transform.position = Vector3.MoveTowards(steerRightPad.transform.position,newPadPosition,10f*Time.deltaTime);
						print("touch MOVE right side");
					}
				}
				if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
					// Only one small step back is taken before hiding; the pad is moved to the new
					// press point on the next touch anyway.
					if(leftFingerId == touch.fingerId){
					steerLeftPad.transform.position = Vector3.MoveTowards(steerLeftPad.transform.position,outlinePosLeft,2f*Time.deltaTime);
						hideSteeringLeft();
					}
					if(rightFingerId == touch.fingerId){
					steerRightPad.transform.position = Vector3.MoveTowards(steerRightPad.transform.position,outlinePosRight,2f*Time.deltaTime);
						hideSteeringRight();
					}
					
					print("touch ended or cancelled");
				} // end if touch.phase
			}
		} // end if touch.count
		return;
	}
	

	void showSteeringLeft(){
		// Cancelling running tweens stops a fade-out in progress, and alpha then returns to 1
		// almost at once.
		if(anim){
			LeanTween.cancel(steerLeftOutline);
			LeanTween.cancel(steerLeftPad);
			LeanTween.alpha(steerLeftOutline, 1f, 0.01f);
			LeanTween.alpha(steerLeftPad, 1f, 0.01f);
			} else {
			steerLeftOutline.active = true;
			steerLeftPad.active = true;
		}
	}
	
	void hideSteeringLeft(){
		if(anim){
			// A fade is only started when none is running, so calling this every frame does not
			// keep restarting it.
			if(!LeanTween.isTweening(steerLeftOutline))
				LeanTween.alpha(steerLeftOutline, 0f, fadeTime);
			if(!LeanTween.isTweening(steerLeftPad))
				LeanTween.alpha(steerLeftPad, 0f, fadeTime);	
		} else {
			steerLeftPad.active = false;
			steerLeftOutline.active = false;
		}
	}
	
	void showSteeringRight(){
		if(anim){
			LeanTween.cancel(steerRightOutline);
			LeanTween.cancel(steerRightPad);
			LeanTween.alpha(steerRightOutline, 1f, 0.01f);
			LeanTween.alpha(steerRightPad, 1f, 0.01f);
		}
		else {
			steerRightOutline.active = true;
			steerRightPad.active = true;
		}
		
	}
	
	void hideSteeringRight(){
		if(anim){
			if(!LeanTween.isTweening(steerRightOutline))
				LeanTween.alpha(steerRightOutline, 0f, fadeTime);
			if(!LeanTween.isTweening(steerRightPad))
				LeanTween.alpha(steerRightPad, 0f, fadeTime);	
		} else {
			steerRightPad.active = false;
			steerRightOutline.active = false;
		}
	}
	
	void movePlayer(){
		// Local stick axes become world directions; full deflection moves 5 units per second, so
		// mfr 1 gives 5 units forward each second.
		moveDirection = transform.TransformDirection(new Vector3(mlr,mud,mfr));
		cc.Move(moveDirection * Time.deltaTime*5);
	}
	void tapbutton(string thebtn){
		print(">>>>>>>>>>>>>>>>>>>>>>>>> tap " + thebtn);
		// Any HUD hit flips modal mode; the button name is only printed.
		modalScreens = !modalScreens;
	}
	
	bool tappedButton(Vector2 pos)
	{
		tapGO = checktap2(pos);
		if(tapGO){
			tapbutton(tapGO.name);
			return true;
		}
		return false;	
	}
	
	GameObject checktap2(Vector2 touchPosition)
	{
		
		// Casts from the HUD camera through the screen point and returns the first collider hit on
		// the default raycast layers, or null.
		touchRay = cameraHud.ScreenPointToRay(touchPosition);
		
		// Does the ray intersect any objects
		if (Physics.Raycast(touchRay, out hit)){
			return hit.collider.gameObject;
		}	
		return null;
	}
}
