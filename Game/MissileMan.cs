/*
 * Fires and keeps the torpedoes and the ships' shells. Every shot goes to the whole room through an
 * RPC (run locally offline), so each client flies the same shot and sees its hits and explosions.
 * Torpedoes are NetworkMissile objects kept in a reusable pool: a flight takes one that is not
 * active, or a new copy of the torpedo template, and gets a name unique in the room (the firing
 * player's ID and a count), its model and a target before activate. A straight torpedo's target is
 * noTarget, a placeholder of MissileMan's own; a homing torpedo's is the object named targetName,
 * and a client that cannot find it does not fly that torpedo. Shells are pooled particle shots
 * (PSobjectpool) sent off with the velocity the ship gives.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissileMan : Photon.MonoBehaviour {

	static private MissileMan s_Instance;
	static public MissileMan instance {
		get {
			if(s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(MissileMan)) as MissileMan;
			}
			
			if(s_Instance == null) {
				GameObject go = new GameObject("MissileMan");
				s_Instance = go.AddComponent(typeof(MissileMan)) as MissileMan;
				Debug.Log("Could not locate a MissileMan object.  MissileMan was Generated Automaticly.");
			}
			
			return s_Instance;
		}
	}
	
	// templates: the torpedo (NetworkMissile) and the ships' shells (PSobjectpool with a Rigidbody)
	public GameObject torpedo;
	public GameObject cannonShell;
	public GameObject fireBall;
	
	private List<NetworkMissile> missiles = new List<NetworkMissile>();
	
	private GameObject noTarget;
	
	private int fireCount = 0;
	
	void Awake () {
		noTarget = new GameObject("noTarget");
		noTarget.transform.parent = transform;
	}
	
	public void playerFireTorpedo(string missileType, string missileModel, Vector3 pos, Quaternion rot, int ownerID, float force, string targetName) {
		print ("MissileMan.playerFireTorpedo " + missileType + " " + missileModel + " owner " + ownerID + " target " + targetName);
		fireTorpedo(missileModel, pos, rot, ownerID, "player", force, targetName);
	}
	
	public void shipFireHoming(string missileType, string missileModel, Vector3 pos, Quaternion rot, int ownerID, string shipType, float force, string targetName) {
		print ("MissileMan.shipFireHoming " + missileType + " " + missileModel + " from " + shipType + " target " + targetName);
		fireTorpedo(missileModel, pos, rot, ownerID, shipType, force, targetName);
	}
	
	void fireTorpedo(string missileModel, Vector3 pos, Quaternion rot, int ownerID, string ownerType, float force, string targetName) {
		fireCount++;
		string thename = "torpedo" + PhotonNetwork.player.ID + "_" + fireCount;
		
		photonView.RPC("rpc_fireTorpedo", PhotonTargets.All, thename, missileModel, pos, rot, ownerID, ownerType, force, targetName);
	}
	
	[PunRPC]
	void rpc_fireTorpedo(string thename, string missileModel, Vector3 pos, Quaternion rot, int ownerID, string ownerType, float force, string targetName) {
		GameObject target = noTarget;
		
		if(missileModel == "torpedo2")
		{
			target = GameObject.Find(targetName);
			if(target == null)
			{
				print ("MissileMan: no target " + targetName + " here for " + thename);
				return;
			}
		}
		
		NetworkMissile missile = getFreeMissile();
		missile.missileModel = missileModel;
		missile.target = target;
		missile.activate(thename, ownerID, ownerType, pos, rot, force, Vector3.zero);
	}
	
	NetworkMissile getFreeMissile() {
		foreach(NetworkMissile m in missiles)
		{
			if(m != null && !m.isActive)
				return m;
		}
		
		GameObject go = Instantiate(torpedo);
		NetworkMissile missile = go.GetComponent<NetworkMissile>();
		missiles.Add(missile);
		
		return missile;
	}
	
	public void syncHomingMissile(string missileName, float deflection) {
		photonView.RPC("rpc_syncHomingMissile", PhotonTargets.All, missileName, deflection);
	}
	
	[PunRPC]
	void rpc_syncHomingMissile(string missileName, float deflection) {
		foreach(NetworkMissile m in missiles)
		{
			if(m != null && m.isActive && m.name == missileName)
			{
				m.addRandom(deflection);
				return;
			}
		}
	}
	
	public void shipFireMissile(string missileType, string missileModel, int ownerID, string shipType, Vector3 pos, Quaternion rot, Vector3 velocity) {
		photonView.RPC("rpc_shipFireMissile", PhotonTargets.All, missileType, missileModel, ownerID, shipType, pos, rot, velocity);
	}
	
	[PunRPC]
	void rpc_shipFireMissile(string missileType, string missileModel, int ownerID, string shipType, Vector3 pos, Quaternion rot, Vector3 velocity) {
		GameObject shell = cannonShell;
		if(missileModel == "fireball")
			shell = fireBall;
		
		GameObject go = ObjectPoolManager.CreatePooled(shell, pos, rot);
		
		PSobjectpool shot = go.GetComponent<PSobjectpool>();
		shot.missileType = missileType;
		shot.missileModel = missileModel;
		shot.setowner(ownerID, shipType);
		if(missileModel == "fireball")
			shot.setFireBallRotation(rot);
		
		go.GetComponent<Rigidbody>().velocity = velocity;
	}
}
