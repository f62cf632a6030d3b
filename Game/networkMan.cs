/*
 * Tests Photon messaging and does nothing in single player. In multiplayer, waitForPhoton checks
 * once per second until the client is in a room, then sets go. From then on, the master client
 * sends rpc_test with a timestamp to the other players every sendingTime seconds. Both sender and
 * receivers show the text in msgtext.
 */
using UnityEngine;
using System.Collections;

public class networkMan : Photon.MonoBehaviour
{
	private bool go;
	private float checkPhotonTime = 1;
	private int state = 1;
	bool updatePlayers;
	float sendingTimeCount;
	PhotonView pv;

	public float sendingTime = 3;
	public TextMesh msgtext;
	// Use this for initialization
	void Start ()
	{
		
		if(aa.instance.gameMode == "SinglePlayer"){
			go = true;
		}else{
			StartCoroutine("waitForPhoton");
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(aa.instance.gameMode == "SinglePlayer")
				return;
		if(go){
			if(PhotonNetwork.isMasterClient){
				// sendingTimeCount starts at 0, so the first send happens on the first Update
				// after go is set.
				if(Time.time > sendingTimeCount){
					print("netman ismine, master client, sending rpc " );
					msgtext.text = "send at " + Time.time;
								sendingTimeCount = Time.time + sendingTime;
								photonView.RPC("rpc_test", PhotonTargets.Others , "rpc from master: " + Time.time);
						}else{
							print("Wating to send " + Time.time + " (" + sendingTimeCount + "}");
						}
						
					}
		}else{
			print("no go...");
				}
	}
	
	IEnumerator waitForPhoton(){
		
		if(PhotonNetwork.inRoom){
			print(PhotonNetwork.playerName + " is in room " + PhotonNetwork.room);
			pv = GetComponent<PhotonView>();
			go = true;
			init();
		}else{
			print("waitforPhoton...not in photon room yet");
			yield return new WaitForSeconds(checkPhotonTime);
			// Each retry starts a fresh coroutine after a one-second wait rather than looping
			// inside this one.
			StartCoroutine("waitForPhoton");
		}
	}
	

	void init(){
		print ("netman.init");
	}
	
	[PunRPC]
	void rpc_test(string textmsg, PhotonMessageInfo info){
		msgtext.text = textmsg;
	}
}
