/*
 * Keeps the local player's ID, the one that may hold master client status. When the master client
 * pauses, masterPaused hands master client status to the remaining player with the highest ID
 * before GameManager leaves the room.
 */
using UnityEngine;

public class MasterManager : MonoBehaviour {

	static private MasterManager s_Instance;
	static public MasterManager instance {
		get {
			if(s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(MasterManager)) as MasterManager;
			}
			
			if(s_Instance == null) {
				GameObject go = new GameObject("MasterManager");
				s_Instance = go.AddComponent(typeof(MasterManager)) as MasterManager;
				Debug.Log("Could not locate a MasterManager object.  MasterManager was Generated Automaticly.");
			}
			
			return s_Instance;
		}
	}
	
	private int myID = 0;
	
	public void setID(int id) {
		myID = id;
		print ("MasterManager.setID " + myID);
	}
	
	public void masterPaused() {
		if(!PhotonNetwork.isMasterClient)
			return;
		
		PhotonPlayer newMaster = null;
		
		foreach(PhotonPlayer p in PhotonNetwork.playerList)
		{
			if(p.ID != myID && (newMaster == null || p.ID > newMaster.ID))
			{
				newMaster = p;
			}
		}
		
		if(newMaster != null)
		{
			print ("MasterManager.masterPaused: master client goes to player " + newMaster.ID);
			PhotonNetwork.SetMasterClient(newMaster);
		}
	}
}
