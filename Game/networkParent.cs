/*
 * Moves an object forward on the master client and mirrors that motion on other clients through
 * Photon serialization. The master translates it at 2 units per second and writes its position,
 * rotation and velocity. Receivers estimate where the object will be one update interval later.
 * SyncedMovement then slides the rigidbody from its current spot toward that point over the
 * interval.
 */
using UnityEngine;

public class networkParent : Photon.MonoBehaviour
{
	private bool go;
	private float checkPhotonTime = 1;
	bool updatePlayers;
	float sendingTimeCount;
	PhotonView pv;
	
	// Network setup
	private Vector3 syncPosition = Vector3.zero;
	private Vector3 syncVelocity = Vector3.zero;
	private Vector3 syncStartPosition = Vector3.zero;
	private Vector3 syncEndPosition = Vector3.zero;
	private bool gotFirstUpdate = false;
	private bool gotFirstFrame = false;
	private Quaternion syncRotation = Quaternion.identity;
	private float syncDelay = 0.0f;
	private float syncTime = 0.0f;
	private float lastSyncTime = 0.0f;
	
	public string state = "init";
	public float sendingTime = 3;
	public TextMesh msgtext;
	// Use this for initialization
	void Start ()
	{
		// OnPhotonSerializeView ignores every call until state becomes "active", which happens
		// here.
		state = "active";
	}
	
	// Update is called once per frame
	void Update ()
	{
			
		if(aa.instance.gameMode == "SinglePlayer")
				return;
		if(PhotonNetwork.isMasterClient){
			// Translate moves along the object's own forward axis.
			transform.Translate(Vector3.forward * 2f * Time.deltaTime);
		}else if(gotFirstFrame){
			// Interpolation waits for the first serialization call, so it does not start before
			// any sync data is set.
			SyncedMovement();
		}
	}
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		
		if(state != "active")
			return;
		if(stream.isWriting){
			stream.SendNext(GetComponent<Rigidbody>().position);
			stream.SendNext(GetComponent<Rigidbody>().rotation);
			stream.SendNext(GetComponent<Rigidbody>().velocity);
		}else{
			// Received the position and velocity; calculate where the object would be at this point of time.
			syncPosition = (Vector3)stream.ReceiveNext();
			
			syncRotation = (Quaternion)stream.ReceiveNext();
			syncVelocity = (Vector3)stream.ReceiveNext();
			
			syncTime = 0f;
			// The time between received packets serves both as the extrapolation time and as the
			// interpolation length.
			syncDelay = Time.time - lastSyncTime;
			lastSyncTime = Time.time;
			
			// For example, a position of (0,0,10), a velocity of (0,0,2) and a delay of 0.1 give
			// an end point of (0,0,10.2).
			syncEndPosition = syncPosition + syncVelocity * syncDelay;
			syncStartPosition = GetComponent<Rigidbody>().position;
		}
		if(!gotFirstFrame){
			gotFirstFrame = true;
		}
		
	}
	
	void SyncedMovement() {
			syncTime += Time.deltaTime;
			GetComponent<Rigidbody>().rotation = syncRotation;
			// The fraction reaches 1 after one packet interval, and Lerp clamps it there until the
			// next packet resets syncTime to 0.
			GetComponent<Rigidbody>().position = Vector3.Lerp(syncStartPosition, syncEndPosition, syncTime / syncDelay);
	}
	
	void init(){
		print ("netman.init");
	}
	
	[PunRPC]
	void rpc_test(string textmsg, PhotonMessageInfo info){
		msgtext.text = textmsg;
	}
}
