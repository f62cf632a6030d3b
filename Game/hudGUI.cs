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
			// Any move refreshes depth, depth to bottom and its warning, since the bottom changes
			// under a player that moves only horizontally.
			if(pos1 != lastPos)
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
			// eulerAngles lie in 0 to 360, so the pitch is taken as -180 to 180 first, and a pitch
			// of -10 degrees reads 10.00.
			if(pos2.x != lastAngle.x)
			{
				lastAngle = GameManager.instance.player.transform.eulerAngles;
				textAngle.text = Mathf.Abs(Mathf.DeltaAngle(0f, lastAngle.x)).ToString("F2");
			}
			
			//Heading
			heading = GameManager.instance.player.transform.rotation.eulerAngles.y;			
			// Heading is the yaw, a compass heading from 0 to just under 360.
			if(heading != lastHeading)
			{
				lastHeading = heading;
				textHeading.text = heading.ToString("F2");				
			}
		}
	}
}
