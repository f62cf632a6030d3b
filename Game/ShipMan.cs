/*
 * Keeps one scene-wide ShipMan reachable through a lazy static accessor and applies combat
 * outcomes to AI ships and destroyed submarines. Torpedo hits go through registerHit, which lowers
 * the victim's networkShip health, lights a fire at the contact point and switches the ship to
 * "dead" once health reaches zero or below. reactivateShip returns a ship to service by clearing
 * its motion, placing it on the rim of its patrol circle and resetting its salvage. makeDestroyed
 * spawns a pooled wreck and points the main camera at it for the owning player, and setVis sets
 * the eight ships' firing range for a visibility mode.
 */
using UnityEngine;

public class ShipMan : MonoBehaviour{

	private static ShipMan s_Instance = null;
	/// <summary>
	/// Looks for an existing ShipMan in the scene first; only if none is found does it build a new
	/// GameObject carrying one, so callers never receive null.
	/// </summary>
	public static ShipMan instance{
		get{
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(ShipMan)) as ShipMan;
				
			}
			if (s_Instance == null){
				GameObject obj = new GameObject("ShipMan");
				s_Instance = obj.AddComponent(typeof(ShipMan)) as ShipMan;
				Debug.Log ("Could not locate a ShipMan object.  ShipMan was Generated Automaticly.");
			}
			return s_Instance;
		}
		
	}

	public GameObject[] shipCargo;
	public GameObject[] shipCruiser;

	public GameObject subDestroyed;
	public GameObject cameraMain;

	public GameObject subShangDestroyed;
	public GameObject subAstuteDestroyed;
	public GameObject subU212Destroyed;
	public GameObject subTyphoonDestroyed;
	public GameObject subSeawolfDestroyed;
	public GameObject subBoreiDestroyed;
	public GameObject subAkulaDestroyed;

	public GameObject shipDestroyer1;
	public GameObject shipDestroyer2;
	public GameObject shipDestroyer3;
	public GameObject shipDestroyer4;

	public GameObject shipCruiser1;
	public GameObject shipCruiser2;
	public GameObject shipCruiser3;
	public GameObject shipCruiser4;

	public float time_shipCruisers = 20f;

	
	/// <summary>
	/// victimGO must carry a networkShip component; missilePower is subtracted from its health and
	/// contactPoint is where the fire is started.
	/// </summary>
	public void registerHit(string missileType, string missileModel, int missilePower, int ownerID, string ownerType, GameObject victimGO, Vector3 contactPoint) {
		
		print ("ShipMan.registerhit from "+ownerType+" ID "+ownerID+" hit ship "+victimGO.name);
		
		// ship hit by torpedo
		int health = victimGO.GetComponent<networkShip>().health;
		
		// no damage for already dead
		if (health <= 0) {
			print ("ship "+victimGO.name+" took hit but already dead");
			// The guard keeps setState from being called again on a ship that already reports
			// "dead".
			if (victimGO.GetComponent<networkShip>().state != "dead") {
				victimGO.GetComponent<networkShip>().setState("dead");
			}
		} else {
			
			// reduce ship's health
			health -= missilePower;
			// Worked example: health 30 hit with power 50 gives -20, which is stored as is; the
			// fire below starts before the death check, so a killing hit also sets the ship
			// alight.
			victimGO.GetComponent<networkShip>().health = health;
			
			// set fire
			victimGO.GetComponent<networkShip>().setFire(contactPoint, false);
			print ("ShipMan.registerhit setFire at pos "+contactPoint);
			
			// check for ship's death
			if (health <= 0) {
				victimGO.GetComponent<networkShip>().setState("dead");
				
			}
		}
	}

	public void reactivateShip(GameObject theship) {
		print ("ShipMan.reactivateShip "+theship.name);

		// Velocity, spin and rotation are all cleared first so the ship does not carry momentum or
		// tilt into its new position.
		theship.GetComponent<Rigidbody>().velocity = Vector3.zero;
		theship.GetComponent<Rigidbody>().angularVelocity = Vector3.zero; 
		theship.GetComponent<Rigidbody>().transform.rotation = Quaternion.identity;
		theship.transform.rotation = Quaternion.identity;
		theship.transform.localRotation = Quaternion.identity;

		Transform center = theship.GetComponent<networkShip>().center;
		setRandomPos (theship, center);

		// networkShip is reactivated only after the new pose is set, and salvage is emptied before
		// a fresh random load is drawn.
		theship.GetComponent<networkShip>().reactivate ();
		theship.GetComponent<salvage>().resetSalvage ();
		theship.GetComponent<salvage>().setRandomSalvage();

	}


	/// <summary>
	/// Places the ship on the rim of its patrol circle, whose radius is half the center's x scale
	/// (scale 400 gives radius 200), and heads it along the rim. The cross of the outward radius
	/// with world up is horizontal and tangent to the circle; the 180° turn reverses the direction
	/// of travel.
	/// </summary>
	private void setRandomPos (GameObject ship, Transform center) {
		Utilities ut = Utilities.instance;
		Vector3 c, tempVec = center.position, up;
		up.x =0;
		up.y = 1;
		up.z=0;
		
		c = ut.RandomCircle (tempVec, center.localScale.x/2);
		// Height is forced to 0 whatever the center's y, so ships always sit at world height zero.
		c.y = 0;
		ship.transform.position = c;
		Vector3 tempPos;
		tempPos = Vector3.Cross(ship.transform.position-center.position, up);
		
		ship.transform.rotation = Quaternion.LookRotation(tempPos, up);
		ship.transform.Rotate(0f, 180, 0f);
		Quaternion tempRot = ship.transform.rotation;
		tempRot.x = 0;
		tempRot.z = 0;
		ship.transform.rotation = tempRot;
		
		
	}
	public void makeDestroyed(string modelType, int modelNum, int playerID, Vector3 pos, Quaternion rot, int sTorpedo1, int sTorpedo2, int sExtra1, int sExtra2){
		GameObject tempgo = null;

		// The wreck comes from ObjectPoolManager rather than a new instantiation; modelNum is
		// handed to networkDestroyed.activate and the four ints to the wreck's salvage.
		tempgo = ObjectPoolManager.CreatePooled (subDestroyed, pos, rot);

		tempgo.GetComponent<networkDestroyed>().activate(modelNum);
		tempgo.GetComponent<salvage>().setSalvage(sTorpedo1, sTorpedo2, sExtra1, sExtra2);
		// Only the client whose Photon player ID matches playerID moves its camera to the wreck;
		// other clients keep their view.
		if (PhotonNetwork.player.ID == playerID) {
			cameraMain.GetComponent<SmoothFollowCS>().target = tempgo.transform;
		}
	}
	/// <summary>
	/// Destroyers always get the shorter range: normal 150 and 200, fog 50 and 80, night 80 and
	/// 120. A string matching no case leaves every range unchanged.
	/// </summary>
	public void setVis (string vis){
		switch (vis) {
		case "normal":
			shipDestroyer1.GetComponent<networkShip>().maxFireDistance = 150;
			shipDestroyer2.GetComponent<networkShip>().maxFireDistance = 150;
			shipDestroyer3.GetComponent<networkShip>().maxFireDistance = 150;
			shipDestroyer4.GetComponent<networkShip>().maxFireDistance = 150;
			
			shipCruiser1.GetComponent<networkShip>().maxFireDistance = 200;
			shipCruiser2.GetComponent<networkShip>().maxFireDistance = 200;
			shipCruiser3.GetComponent<networkShip>().maxFireDistance = 200;
			shipCruiser4.GetComponent<networkShip>().maxFireDistance = 200;
			break;
		case "fog":
			shipDestroyer1.GetComponent<networkShip>().maxFireDistance = 50;
			shipDestroyer2.GetComponent<networkShip>().maxFireDistance = 50;
			shipDestroyer3.GetComponent<networkShip>().maxFireDistance = 50;
			shipDestroyer4.GetComponent<networkShip>().maxFireDistance = 50;
			
			shipCruiser1.GetComponent<networkShip>().maxFireDistance = 80;
			shipCruiser2.GetComponent<networkShip>().maxFireDistance = 80;
			shipCruiser3.GetComponent<networkShip>().maxFireDistance = 80;
			shipCruiser4.GetComponent<networkShip>().maxFireDistance = 80;
			break;
		case "night":
			shipDestroyer1.GetComponent<networkShip>().maxFireDistance = 80;
			shipDestroyer2.GetComponent<networkShip>().maxFireDistance = 80;
			shipDestroyer3.GetComponent<networkShip>().maxFireDistance = 80;
			shipDestroyer4.GetComponent<networkShip>().maxFireDistance = 80;
			
			shipCruiser1.GetComponent<networkShip>().maxFireDistance = 120;
			shipCruiser2.GetComponent<networkShip>().maxFireDistance = 120;
			shipCruiser3.GetComponent<networkShip>().maxFireDistance = 120;
			shipCruiser4.GetComponent<networkShip>().maxFireDistance = 120;
			break;
		}
	}
}
