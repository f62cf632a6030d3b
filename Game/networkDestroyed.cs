/*
 * Drives the wreck of a destroyed submarine. activate shows one of seven wreck models, chosen by
 * number from 1 to 7. It turns the rigidbody into a heavily damped body with gravity and schedules
 * an immediate first sync. Update does nothing while state is "init", which this class never
 * changes. Once state is "active", the wreck is pushed down and forward each frame. In
 * multiplayer, the master client also sends its position and rotation to the other players every
 * sendingTime seconds through rpc_syncState.
 */
using UnityEngine;

public class networkDestroyed : Photon.MonoBehaviour
{
	private Vector3 syncPosition = Vector3.zero;
	private Vector3 syncVelocity = Vector3.zero;
	private Vector3 syncStartPosition = Vector3.zero;
	private Vector3 syncEndPosition = Vector3.zero;
	private Vector3 realPosition;
	private Quaternion realRotation;
	private bool gotFirstUpdate = false;
	private Quaternion syncRotation = Quaternion.identity;
	private float syncDelay = 0.0f;
	private float syncTime = 0.0f;
	private float lastSyncTime = 0.0f;
	public string state = "init";
	public 	bool predictMovement = true;
	
	public 	float poslerptime = 3.0f;
	public 	float rotlerptime = 3.0f;
	
	private string laststate = "init";
	
	private PhotonView PV;
	private Transform tr; 
	
	public float sendingTime = 3;
	private float sendingTimeCount;
	
	public float deadTime = 3;
	private float deadTimeCount;
	
	private bool firstTime = true;
	public GameObject  subShangDestroyed, subAstuteDestroyed, subU212Destroyed, subTyphoonDestroyed, subSeawolfDestroyed, subBoreiDestroyed,subAkulaDestroyed;
	
	private Vector3 pos;
	private bool haveUpdate;
	
	private bool forceFirstSync;
	
	void Start () {
		tr = transform;
		syncRotation = Quaternion.identity;
	}
	
	public void activate(int subNum){
		// All models are hidden first, so a number outside 1 to 7 leaves none visible.
		subShangDestroyed.active = false;
		subAstuteDestroyed.active = false;
		subU212Destroyed.active = false;
		subTyphoonDestroyed.active = false;
		subSeawolfDestroyed.active = false;
		subBoreiDestroyed.active = false;
		subAkulaDestroyed.active = false;
		switch(subNum){
		case 1:
			subShangDestroyed.active = true;
			break;
		case 2:
			subAstuteDestroyed.active = true;
			break;
		case 3:
			subU212Destroyed.active = true;
			break;
		case 4:
			subTyphoonDestroyed.active = true;
			break;
		case 5:
			subSeawolfDestroyed.active = true;
			break;
		case 6:
			subBoreiDestroyed.active = true;
			break;
		case 7:
			subAkulaDestroyed.active = true;
			break;
		}
		// A random period from 1 to 3 seconds, drawn on each activation; for example, 2.4 means
		// one RPC every 2.4 seconds.
		sendingTime = Random.Range(1f,3f);
		sendingTimeCount = Time.time + sendingTime;
		// Makes the next active Update send at once instead of waiting out the first period.
		forceFirstSync = true;
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().useGravity = true;
		// Drag of 8 on both motion and spin keeps the sinking slow and steady under the small
		// forces in moveObjectSinking.
		GetComponent<Rigidbody>().drag = 8f;
		GetComponent<Rigidbody>().angularDrag = 8f;
		deadTimeCount = Time.time + deadTime;
	}
	
	void Update(){
		if(state == "init"){
			return; 
		}
		
		if(state == "active"){
			moveObjectSinking();
			if(aa.instance.gameMode == "MultiPlayer"){
				if(PhotonNetwork.isMasterClient){
					if(Time.time > sendingTimeCount || forceFirstSync){
						forceFirstSync = false;
						sendingTimeCount = Time.time + sendingTime;
						photonView.RPC("rpc_syncState", PhotonTargets.Others , GetComponent<Rigidbody>().position, GetComponent<Rigidbody>().rotation);
					}
				}
			}
		}
	}
	
	[PunRPC]
	void rpc_syncState(Vector3 pos, Quaternion rot){
		print("RPC:networkDestroyed rpc_syncState  receive destroyed position...");
		transform.position = pos;
		transform.rotation = rot;
	}
	
	
	
	void moveObjectSinking(){
		// A steady downward force of 5 and a world-forward force of 2 are applied on every Update
		// frame while active.
		GetComponent<Rigidbody>().AddForce(-Vector3.up * 5f);
		GetComponent<Rigidbody>().AddForce(Vector3.forward * 2f);
	}	
}
