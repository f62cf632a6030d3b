/*
 * Each frame, writes the local player's depth, pitch, heading and depth to bottom into text
 * meshes, redrawing a field only when its value changes. Below 5 units of depth to bottom, the
 * readout turns red and a warning sound plays.
 */
using UnityEngine;

public class hudGUI : MonoBehaviour {

	
	public GUIText fps;
	public TextMesh textDepth;		
	public TextMesh textAngle;
	public TextMesh textHeading;
	public TextMesh textDepthToBottom;
	public GameObject localPlayer;
	
	private Vector3 lastPos = Vector3.zero;
	private Vector3 r;
	private Vector3 lastAngle = Vector3.zero;
	private float heading;
	private float lastHeading;
	private bool havePlayer; //First time round find the players position, afterwards compare to see if need to update text
	private int counter = 20;
			
	void Start () 
	{
		textDepth.text = "0.00";
		textAngle.text = "0.00";
		textHeading.text = "0.00";
		textDepthToBottom.text = "0.00";
	}
	
	void Update () 
	{						
		if(GameManager.instance.player)
		{
			//****** Only refresh text when the current position does not match the last, saves updates *******************
			
			//Depth
			Vector3 pos1 = GameManager.instance.player.transform.position;
			// Depth to bottom and its warning are refreshed only inside this check, so they stay
			// unchanged while the player moves only horizontally.
			if(pos1.y != lastPos.y)
			{
				lastPos = GameManager.instance.player.transform.position;
				textDepth.text = Mathf.Abs(lastPos.y).ToString("F2");	
				textDepthToBottom.text =  Mathf.Abs(GameManager.instance.depthToBottom).ToString("F2");
				if(GameManager.instance.depthToBottom <5.0f)
				{
					textDepthToBottom.color = Color.red;
					SoundManager.instance.playSoundEffects("depthWarning",0.2f,0f);
				}
				else
				{
					textDepthToBottom.color = Color.green;
					SoundManager.instance.stopSoundEffects("depthWarning");
				}
			}		
			
			//Angle
			Vector3 pos2 = GameManager.instance.player.transform.eulerAngles;
			// eulerAngles already lie in 0 to 360, so Abs changes nothing, and a pitch of -10
			// degrees reads 350.00.
			if(pos2.x != lastAngle.x)
			{
				lastAngle = GameManager.instance.player.transform.eulerAngles;
				textAngle.text = Mathf.Abs(lastAngle.x).ToString("F2");
			}
			
			//Heading
			heading = -GameManager.instance.player.transform.rotation.eulerAngles.y;			
			// Heading is the negated yaw, so it reads from 0 down to just above -360.
			if(heading != lastHeading)
			{
				lastHeading = heading;
				textHeading.text = heading.ToString("F2");				
			}
		}
	}
}
