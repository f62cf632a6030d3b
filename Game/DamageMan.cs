/*
 * Routes missile and booby-trap hits to the right damage handler, using the victim's layer (13 for
 * players, 14 for ships). A player hit is registered only on the client that owns the missile or
 * the victim, depending on missile type. A ship hit is registered only on the master client, and
 * only for objects tagged shipNetwork. Explosion effects are spawned on every client that calls
 * in. Booby traps apply damage and push locally, then send an RPC so other clients show only the
 * explosion.
 */
using UnityEngine;



public class DamageMan : Photon.MonoBehaviour {
	
	


	static private DamageMan s_Instance;
	/// <summary>
	/// Lazy singleton: it finds an existing DamageMan in the scene, or creates a GameObject with
	/// one.
	/// </summary>
	static public DamageMan instance {
		get {
			if(s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(DamageMan)) as DamageMan;
			}
			
			if(s_Instance == null) {
				GameObject go = new GameObject("DamageMan");
				s_Instance = go.AddComponent(typeof(DamageMan)) as DamageMan;
				Debug.Log("Could not locate an DamageMan object.  AManager was Generated Automaticly.");
			}
			
			return s_Instance;
		}
	}
	
	

	
	ExplosionManager explosionManager;
	
	public void Awake(){
		explosionManager =  Object.FindObjectOfType<ExplosionManager>();
	}
	
	public void Start(){
		
		
	}


	

	public void missileHit(string  missileType, string missileModel, int missilePower,Vector3 pos,int ownerID, string ownerType, GameObject victimGO,Vector3 contactPoint) {


		print ("DamageMan.missilehit from "+ownerType+" ID "+ ownerID+ 
		       " hit target " + victimGO.name+" with missiletype="+ missileType + " with power="+ missilePower);

		int victimID = 0;

		int layer = victimGO.layer;
		switch(missileType)
		{
			
		case "playerTorpedo":
			// Missile types and layers not matched here cause no explosion and no damage.
			switch (layer){
				
			case 13: // hit allyplayer
				
				ExplosionMan.instance.makeExplosion("torpedoXaboveWaterFire",victimGO,pos,Quaternion.identity);
				victimID = victimGO.GetComponent<PhotonView>().ownerId;
				
				print ("DamageMan.missilehit from "+ownerType+" ID "+ ownerID+ 
				       " hit player " + victimID+ " with missiletype="+ missileType + " with power="+ missilePower);

				
				// A player torpedo's damage is registered by the shooter's client, so each hit is
				// counted once.
				if(ownerID == PhotonNetwork.player.ID)
				{

					print ("DamageMan.missileHit - My missile (playerID"+ownerID + " just hit playerID "+victimID);
					PlayerManager.instance.registerHit(missileType, missileModel,missilePower, ownerID, ownerType, victimID, "player");

				}
				
				// The victim's own client starts the fire effect on its ship object.
				if (PhotonNetwork.player.ID == victimID) {
					print ("FRIENDLY FIRE damageman.register hit ....I just got hit...?");
					
					victimGO.GetComponent<NetworkRBplayer>().setFire(contactPoint, false);
				}
				
				break;	
				
			case 14: // hit allyShip
				print ("hit ship..");
				
				ExplosionMan.instance.makeExplosion("torpedoXaboveWaterFire",victimGO,pos,Quaternion.identity);
				
				// Ship state is handled only on the master client, so other clients just show the
				// explosion.
				if(PhotonNetwork.isMasterClient)
				{
					print ("master hit ship..");
					if(victimGO.tag=="shipNetwork")
					{
						print ("tag=shipnetwork..");
						ShipMan.instance.registerHit(missileType, missileModel,missilePower, ownerID, ownerType, victimGO, contactPoint);
					}
					else print ("tag=" + victimGO.tag);
				}
				
				break;
				
			}
			break;
			
		case "shipMissile":
			// victimID has not been set yet, so this always logs 0.
			print ("DamageMan.missilehit shipmissile victimID="+victimID);
			switch (layer){
				
			case 13: // hit playerGO
				
				victimID = victimGO.GetComponent<PhotonView>().ownerId;
				
				// For ship missiles, the victim's client both registers the damage and starts the
				// fire.
				if(victimID == PhotonNetwork.player.ID)
				{
				
					PlayerManager.instance.registerHit( missileType,missileModel,missilePower,ownerID,ownerType,victimID,"player");
					victimGO.GetComponent<NetworkRBplayer>().setFire(contactPoint, false);
				}
				
				break;
				
			case 14: // hit shipGO
				if(PhotonNetwork.isMasterClient)
				{
					if(victimGO.tag == "shipNetwork"){
						ShipMan.instance.registerHit(missileType,missileModel,missilePower,ownerID,ownerType,victimGO,contactPoint);
					}
				}
				
				ExplosionMan.instance.makeExplosion("torpedoXaboveWaterFire", victimGO,pos, Quaternion.identity);
				
				
				break;
				
				
			}
			
			
			break;
			
			
			
		}
		
		
		
	}
	
	
	
	/// <summary>
	/// Treats the local player as the victim. It registers a fixed 800-power hit with owner 0,
	/// spawns the explosion with a push, and sends others a visual-only explosion.
	/// </summary>
	public void boobyTrapHit(Vector3 pos) {

		print ("DamageMan.boobytraphit ");


		GameObject playerGO = PlayerManager.instance.player; // for the victim
		int victimID = playerGO.GetComponent<PhotonView>().ownerId;

		if(victimID == PhotonNetwork.player.ID)
		{
			PlayerManager.instance.registerHit( "boobyTrap","crate",800,0,"Booby Trap",victimID,"player");
		}

		ExplosionMan.instance.makeBoobyExplosionLocal(pos);
		// Other clients receive only the effect; they get neither the force nor the damage.
		photonView.RPC("rpc_makeExplosion", PhotonTargets.Others, pos);

	}

	
	[PunRPC]
	void rpc_makeExplosion( Vector3 pos) {
		ExplosionMan.instance.makeBoobyExplosion(pos);

	}
	
}
