/*
 * Holds the local player's submarine state (health, torpedo and extra counts, gold) and keeps HUD
 * widgets in step with it. Hits go to every client through a Photon RPC, but only the client whose
 * player ID matches the victim applies damage; at zero health it credits the killer, calls
 * GameManager, and broadcasts a wreck with random salvage amounts. Inventory moves between per-sub
 * slots on aa.instance, chosen by ppcurrentSub, through getSavedSubInfo and setSavedSubInfo.
 * Photon player custom properties carry nickname, model and health, which other clients read for
 * toasts and player lists.
 */
using UnityEngine;

using ExitGames.Client.Photon;

public class PlayerManager : Photon.MonoBehaviour 
{
	/// <summary>
	/// Cached singleton, filled lazily by the instance getter.
	/// </summary>
	private static PlayerManager s_Instance;
	
	
	
	/// <summary>
	/// Copied from aa.instance.ppplayerName and published under the "nickname" property.
	/// </summary>
	[HideInInspector] public string nickname = string.Empty;
	/// <summary>
	/// Holds the killer's ownerType, or the killer's nickname when that player is still found;
	/// showKilledBy matches "shipCruiser" and "shipDestroyer" against it.
	/// </summary>
	[HideInInspector] public string killedby = string.Empty;
	/// <summary>
	/// Sub model 1 to 6; it selects the salvage ranges in killPlayer and the name in getModelName.
	/// </summary>
	[HideInInspector] public int modelNumber = 1;
	
	/// <summary>
	/// Kept within 0 to 1000 by setHealth; rpc_takeHit ignores hits once it is 0.
	/// </summary>
	public int health = 1000;
	
	[HideInInspector] private string pkilledby = string.Empty;
	
	public GameObject vehicle;
	
	/// <summary>
	/// Moved to the sunk sub's position and rotation, and the camera then follows it.
	/// </summary>
	public GameObject deadMarker;
	
	public GameObject cameraMain;
	
	public GameObject hudHealthBar;
	public GameObject hudSalvage;
	
	public GameObject hudtextPlayerNames;
	public GameObject hudtextPlayerSubs;
	
	public GUIText guihealth1;
	public GUIText guihealth2;
	public GUIText guihealth3;
	
	
	public GUIText guimsg;
	
	public bool inVehicle;
	
	private bool alreadydead;
	
	/// <summary>
	/// Torpedo counts: lowered by the use methods with a floor of 0, raised by salvage, persisted
	/// per sub.
	/// </summary>
	public int torpedo1;
	public int torpedo2;
	/// <summary>
	/// Passed on as wreck salvage in killPlayer only when exactly 1.
	/// </summary>
	public int extra1;
	public int extra2;
	public int kills;
	public int deaths;
	public int didhit;
	public int gothit;
	public int gold;
	/// <summary>
	/// radar and radarJamming are stored in the per-sub extr1 and extr2 slots; salvage sets them to
	/// 1.
	/// </summary>
	public int radar;
	public int radarJamming;
	
	private int pgothit;
	private int pdidhit;
	private int pkills;
	private int pdeaths;
	private int phealth;
	
	public GameObject hudNewPlayerToast;
	public TextMesh hudguitextNewPlayerName;
	
	public GameObject hudOldPlayerToast;
	public TextMesh hudguitextOldPlayerName;
	
	public TextMesh hudguitextTorpedo1;
	public TextMesh hudguitextTorpedo2;
	public TextMesh hudguitextKills;
	
	public TextMesh hudguitextRoom;
	
	
	public TextMesh hudtextRoomName;
	public TextMesh hudtextPlayerName;
	
	public GameObject hudSalvageTorpedo1;
	public GameObject hudSalvageTorpedo2;
	public GameObject hudSalvageExtra1;
	public GameObject hudSalvageExtra2;
	public GameObject hudSalvageExtra3;
	public GameObject hudSalvageExtra4;
	public GameObject hudSalvageGold;
	public GameObject hudSalvageComplete;
	public GameObject hudSalvageQty;
		
	public GameObject hudKilledByCruiser;
	public GameObject hudKilledByAntiSub;
	public GameObject hudKilledBySub;
	public TextMesh hudKilledByName;
	
	public GameObject player;
	
	/// <summary>
	/// Used for torpedo counts above 5; lower counts are shown red.
	/// </summary>
	public Color torpedoHudColor;
	
	//******** singleton instance
	public static PlayerManager instance
	{
		// Looks for an existing PlayerManager in the scene first, and only if none is found
		// creates a new GameObject carrying one; later calls return the cached reference.
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType(typeof(PlayerManager)) as PlayerManager;
			}

			if ( s_Instance == null )
			{
				GameObject go = new GameObject("PlayerManager");
				s_Instance = go.AddComponent(typeof(PlayerManager)) as PlayerManager;
				Debug.Log("Could not locate a PlayerManager object.  PlayerManager was Generated Automaticly.");
			}

			return s_Instance;
		}
	}
	
	/// <summary>
	/// Hides the salvage panel and each item icon and blanks the quantity text; the quantity
	/// object's active state and the complete icon are left as they are.
	/// </summary>
	public void StartUp()
	{
		hudSalvage.active = false;
		
		hudSalvageQty.GetComponent<TextMesh>().text = string.Empty;
		
		hudSalvageTorpedo1.active = false;
		hudSalvageTorpedo2.active = false;
		hudSalvageExtra1.active = false;
		hudSalvageExtra2.active = false;
		hudSalvageExtra3.active = false;
		hudSalvageExtra4.active = false;
		hudSalvageGold.active = false;
		
		
	}
	
	
	
	/// <summary>
	/// Fills in the arriving player's nickname from their custom properties, slides the toast from
	/// y 8 to 1.5 over 0.7 s, then hideNewPlayerToast holds it 3 s and raises it back over 1 s.
	/// </summary>
	public void showNewPlayer(PhotonPlayer newPlayer)
	{
		hudguitextNewPlayerName.text = (string)newPlayer.customProperties["nickname"];
		
		// A near-instant tween puts the toast at its start height before the slide-in begins.
		LeanTween.moveY(hudNewPlayerToast, 8, 0.001f);
		
		LeanTween.moveY(hudNewPlayerToast, 1.5f, 0.7f).setOnComplete(hideNewPlayerToast).setEase(LeanTweenType.easeOutQuad);
		
		SoundManager.instance.playSound("playerArrive");
		
	}
	
	/// <summary>
	/// The 3 s delay is the time the toast stays readable; it then eases back up to y 8 over 1 s.
	/// </summary>
	private void hideNewPlayerToast()
	{
		LeanTween.moveY(hudNewPlayerToast, 8, 1.0f).setOnComplete(deactivatePlayerToast).setDelay(3.0f).setEase(LeanTweenType.easeInQuad);
		
	}
	
	private void hideOldPlayerToast()
	{
		LeanTween.moveY(hudOldPlayerToast, 8, 1.0f).setOnComplete(deactivatePlayerToast).setDelay(3.0f).setEase(LeanTweenType.easeInQuad);
		
	}
	
	private void deactivatePlayerToast()
	{
		
	}
	
	
	/// <summary>
	/// Same slide-in, hold and slide-out as showNewPlayer, using the departing player's toast and
	/// the "playerLeave" sound.
	/// </summary>
	public void showOldPlayer(PhotonPlayer oldPlayer)
	{
		hudguitextOldPlayerName.text = (string)oldPlayer.customProperties["nickname"];
		
		
		LeanTween.moveY(hudOldPlayerToast, 8f, 0.001f);
		
		LeanTween.moveY(hudOldPlayerToast, 1.5f, 0.7f).setOnComplete(hideOldPlayerToast).setEase(LeanTweenType.easeOutQuad);
		
		SoundManager.instance.playSound("playerLeave");
		
	}
	
	/// <summary>
	/// Sends the hit to every client, this one included; rpc_takeHit decides by victimID who
	/// applies it, so the caller need not be the victim.
	/// </summary>
	public void registerHit(string weaponType, string weaponModel, int weaponPower, int ownerID, string ownerType , int victimID, string victimType)
	{
		photonView.RPC("rpc_takeHit", PhotonTargets.All,  weaponType,  weaponModel,  weaponPower, ownerID, ownerType,victimID, victimType);
	}
	
	/// <summary>
	/// Runs on all clients, but only the victim's client changes health. Example: health 300 and
	/// weaponPower 400 gives setHealth(-100), which clamps to 0 and publishes it, so the death
	/// branch runs. Because of the health &gt; 0 guard, later hits do nothing until health is
	/// reset, so killPlayer runs once per death.
	/// </summary>
	[PunRPC] void rpc_takeHit(string weaponType, string weaponModel, int weaponPower, int ownerID, string ownerType, int victimID, string victimType)
	{
		
		if ( PhotonNetwork.player.ID == victimID)
		{
			if ( health > 0)
			{
			setHealth(health - weaponPower);
			
			// show stats to all
			photonView.RPC("rpc_showStats", PhotonTargets.All);
			
			if ( health <= 0 )
			{
				// Ship kills keep the ownerType string; a player kill replaces it with the
				// killer's nickname when the killer can still be found.
				killedby = ownerType;
				
				if ( ownerType == "player")
				{
					PhotonPlayer owner = PhotonPlayer.Find(ownerID);
					
					if (owner != null)
					{
						killedby = (string)owner.customProperties["nickname"];
						
					}
					else
					{
						// probably discinnected
					}
					
					
					// Sent to Others, so only the killer's client matches ownerID and counts the
					// kill; when ownerID is the victim's own ID, no client matches and no kill is
					// credited.
					photonView.RPC("rpc_allocateKills", PhotonTargets.Others, ownerID);
				}
				
					GameManager.instance.youAreDead();
					killPlayer();
				
				
			}
			}
			
		}
		
		if (PhotonNetwork.player.ID == ownerID)
		{
			//do nothing. score counted by 'victim'
		}
		
	}
	
	/// <summary>
	/// Only the client whose ID equals ownerID raises aa.instance.pptotsubssunk and redraws the
	/// kill counter.
	/// </summary>
	[PunRPC] void rpc_allocateKills(int ownerID)
	{
		// is the message for me?
		if ( PhotonNetwork.player.ID == ownerID)
		{
			aa.instance.pptotsubssunk++;
			
			showKills();
		}
			
	}
	
	/// <summary>
	/// Broadcasts rpc_showStats so every client runs showStats.
	/// </summary>
	public void refreshStats()
	{
		photonView.RPC("rpc_showStats", PhotonTargets.All);
	}
	
	[PunRPC] void rpc_showStats()
	{
		showStats();	
		
	}
	
	[PunRPC] void rpc_announceDeath(int victimID, int ownerID, string ownerType)
	{
		guimsg.text = "MSG:player ID "+victimID.ToString()+" killed by player ID "+ownerID.ToString();
	}
	
	void showStats()
	{
	}
	
	
	/// <summary>
	/// Resets local counters for a new life and loads nickname and model from aa.instance. In
	/// multiplayer it publishes them as custom properties, including "active" = 1, then loads this
	/// sub's inventory, redraws the HUD and tells the other clients a player has arrived. Receivers
	/// of rpc_newPlayer read the "nickname" property set here.
	/// </summary>
	public void initLocalPlayerProperies()
	{
		
		modelNumber = aa.instance.ppcurrentSub;
		health = 1000;
		kills = 0;
		deaths = 0;
		didhit = 0;
		gothit = 0;
		nickname = aa.instance.ppplayerName;
		killedby = string.Empty;
		
		if ( aa.instance.gameMode == "MultiPlayer")
		{
			Hashtable customProps = new Hashtable();
		
			// update health in network player cusom property table
			customProps.Add("model", modelNumber);
			customProps.Add("health", health);
			customProps.Add("kills", kills);
			customProps.Add("deaths", deaths);
			customProps.Add("didhit", didhit);
			customProps.Add("gothit", gothit);
			customProps.Add("killedby", killedby);
			customProps.Add("nickname", nickname);
			customProps.Add("active", 1);
		
			// save hashtable to network player properties
			PhotonNetwork.SetPlayerCustomProperties(customProps);
			
			
			
		}
			
		getSavedSubInfo();
	
		refreshStats();
		showHudTorpedos();
		showKills();
		showHudHealth();
		
		if ( aa.instance.gameMode == "MultiPlayer")
		{
			// social
			photonView.RPC("rpc_newPlayer", PhotonTargets.Others, PhotonNetwork.player.ID);
		
		}
		
		
	}
	
	/// <summary>
	/// If the player has already left, Find returns null and no toast is shown.
	/// </summary>
	[PunRPC] void rpc_newPlayer(int pID)
	{
		PhotonPlayer newPlayer = PhotonPlayer.Find(pID);
		
		if (newPlayer != null)
		{
			showNewPlayer(newPlayer);
		}
		
	}
	
	/// <summary>
	/// Parks deadMarker at the sunk sub's pose, points the camera at it and deactivates the local
	/// NetworkRBplayer. In multiplayer it then rolls salvage amounts for the model; in solo play
	/// they stay 0. It broadcasts the wreck with those values.
	/// </summary>
	void killPlayer()
	{
		deadMarker.transform.position = player.transform.position;		
		deadMarker.transform.rotation = player.transform.rotation;
		
		cameraMain.GetComponent<SmoothFollowCS>().target = deadMarker.transform;
		
		int theid = player.GetComponent<PhotonView>().viewID;
		
		int playerID = PhotonNetwork.player.ID;
		
		
		player.GetComponent<NetworkRBplayer>().deactivate();
		
		// calculate salvage value
		
		int sTorpedo1 = 0;
		int sTorpedo2 = 0;
		int sExtra1 = 0;
		int sExtra2 = 0;
		
		
		if ( aa.instance.gameMode == "MultiPlayer")
		{
		
		// Random.Range with ints leaves out the upper bound: model 1 yields torpedo1 4 to 7 and
		// torpedo2 2 to 5. A model outside 1 to 6 leaves both at 0.
		switch (modelNumber)
		{
		case 1:
			sTorpedo1 = UnityEngine.Random.Range(4,8);
			sTorpedo2 = UnityEngine.Random.Range(2,6);	
			break;
		case 2:
			sTorpedo1 = UnityEngine.Random.Range(6,10);
			sTorpedo2 = UnityEngine.Random.Range(4,8);	
			break;
		case 3:
			sTorpedo1 = UnityEngine.Random.Range(6,10);
			sTorpedo2 = UnityEngine.Random.Range(2,4);	
			break;
		case 4:
			sTorpedo1 = UnityEngine.Random.Range(10,20);
			sTorpedo2 = UnityEngine.Random.Range(8,14);	
			break;
		case 5:
			sTorpedo1 = UnityEngine.Random.Range(20,30);
			sTorpedo2 = UnityEngine.Random.Range(20,30);	
			break;
		case 6:
			sTorpedo1 = UnityEngine.Random.Range(15,40);
			sTorpedo2 = UnityEngine.Random.Range(20,30);	
			break;
		}
	
		if (extra1 == 1){ sExtra1 = 1;}
		if (extra2 == 1){ sExtra2 = 1;}
		}
		
		// The amounts are rolled once here and sent as arguments, so every client builds a wreck
		// with the same salvage; viewID lets each client find the sunk sub's PhotonView.
		photonView.RPC("rpc_createDestroyedPlayer", PhotonTargets.All, theid, playerID, deadMarker.transform.position, deadMarker.transform.rotation,modelNumber, sTorpedo1,sTorpedo2,sExtra1,sExtra2);	
		
		
	}
	
	/// <summary>
	/// On each client, deactivates a remote copy of the sunk sub (the owner already did so in
	/// killPlayer), then has ShipMan build the wreck at the given pose with the salvage amounts.
	/// </summary>
	[PunRPC] void rpc_createDestroyedPlayer(int pvID, int playerID, Vector3 pos, Quaternion rot, int modelNum, int sTorpedo1, int sTorpedo2, int sExtra1, int sExtra2)
	{
		string newname = "playerID"+playerID.ToString()+aa.instance.randString(4);
		
		PhotonView pv = PhotonView.Find(pvID);
		if ( pv != null)
		{
		
			Transform tp = pv.gameObject.GetComponent<Transform>();
			if (tp)
			{
				if ( pv.isMine)
				{
				}
				else
				{
					tp.GetComponent<NetworkRBplayer>().deactivate();
				}
			}
			
		}
	
		
		ShipMan.instance.makeDestroyed("player",  modelNum,  playerID, pos,  rot, sTorpedo1,sTorpedo2,sExtra1,sExtra2);
		
		if ( PhotonNetwork.player.ID == playerID)
		{
			//I am the victim
			
			
			
		}
		
	}		
	
	
	
	void disconnectMe()
	{
		PhotonNetwork.Disconnect();
	}
	
	
    /// <summary>
    /// Removes one torpedo, never going below 0, redraws the count and saves it at once through
    /// setSavedSubInfo, which also calls savePlayerPrefs.
    /// </summary>
    public void useTorpedo1()
    {
        torpedo1--;

        if (torpedo1 < 0)
        {
            torpedo1 = 0;
        }



        showHudTorpedos();

		setSavedSubInfo();
    }

    /// <summary>
    /// Same as useTorpedo1, for the second torpedo type.
    /// </summary>
    public void useTorpedo2()
    {
        torpedo2--;

        if (torpedo2 < 0)
        {
            torpedo2 = 0;
        }


        showHudTorpedos();

		
		setSavedSubInfo();
    }

    /// <summary>
    /// Shows the Photon room name in multiplayer, where PhotonNetwork.room is read, and a fixed
    /// "Solo Explore" label otherwise.
    /// </summary>
    public void hudShowRoom()
    {
        if (aa.instance.gameMode == "MultiPlayer")
        {
            hudguitextRoom.text = PhotonNetwork.room.name;
            hudtextRoomName.text = PhotonNetwork.room.name;
        }
        else
        {
            hudguitextRoom.text = "Solo Explore";
            hudtextRoomName.text = "Solo Explore";

        }

        
        hudtextPlayerName.text = aa.instance.ppplayerName;
    }

    /// <summary>
    /// Displays the saved aa.instance.pptotsubssunk total, not the kills field.
    /// </summary>
    public void showKills()
    {
        hudguitextKills.text = aa.instance.pptotsubssunk.ToString();
    }


    /// <summary>
    /// Counts of 5 or less turn red: 6 uses torpedoHudColor, 5 is red.
    /// </summary>
    public void showHudTorpedos()
    {
        hudguitextTorpedo1.text = torpedo1.ToString();
        hudguitextTorpedo2.text = torpedo2.ToString();

        if (torpedo1 > 5)
        {
            hudguitextTorpedo1.color = torpedoHudColor;
        }
        else
        {
            hudguitextTorpedo1.color = Color.red;
        }

        if (torpedo2 > 5)
        {
            hudguitextTorpedo2.color = torpedoHudColor;
        }
        else
        {
            hudguitextTorpedo2.color = Color.red;
        }
    }
	
	
	/// <summary>
	/// Clamps to 0 to 1000 (1200 becomes 1000, -50 becomes 0), then publishes only the "health"
	/// key, so other published properties keep their values, and redraws the bar.
	/// </summary>
	public void setHealth(int thehealth)
	{
		health = thehealth;
		
		// clip at 0 and 1000
		if ( health < 0)
		{
			health = 0;
		}
		else if ( health > 1000)
		{
			health = 1000;
		}
		
		
		// save to network
		Hashtable customProps = new Hashtable();
		customProps.Add("health", health);
		PhotonNetwork.SetPlayerCustomProperties(customProps);
		
		showHudHealth();
		
	}
	
	public void showHudHealth()
	{

		// X scale is (health+1)/100, a float division: 1000 gives 10.01 and 0 gives 0.01, so the
		// bar never reaches zero width.
		hudHealthBar.transform.localScale = new Vector3((health+1)/100f, 0.4F, 1F);

	}
	
	
	/// <summary>
	/// Writes the torpedo counts and extra1/extra2 into the slots chosen by modelNumber, not
	/// ppcurrentSub, then saves player prefs.
	/// </summary>
	void reduceInventory()
	{
		
		//save to property manager
		switch (modelNumber)
		{
		case 1:
			aa.instance.ppsub1_torp1 = torpedo1;
			aa.instance.ppsub1_torp2 = torpedo2;
			aa.instance.ppsub1_extr1 = extra1;
			aa.instance.ppsub1_extr2 = extra2;
			break;
			
		case 2:
			aa.instance.ppsub2_torp1 = torpedo1;
			aa.instance.ppsub2_torp2 = torpedo2;
			aa.instance.ppsub2_extr1 = extra1;
			aa.instance.ppsub2_extr2 = extra2;
			break;
			
		case 3:
			aa.instance.ppsub3_torp1 = torpedo1;
			aa.instance.ppsub3_torp2 = torpedo2;
			aa.instance.ppsub3_extr1 = extra1;
			aa.instance.ppsub3_extr2 = extra2;
			break;
		case 4:
			aa.instance.ppsub4_torp1 = torpedo1;
			aa.instance.ppsub4_torp2 = torpedo2;
			aa.instance.ppsub4_extr1 = extra1;
			aa.instance.ppsub4_extr2 = extra2;
			break;
        case 5:
            aa.instance.ppsub5_torp1 = torpedo1;
            aa.instance.ppsub5_torp2 = torpedo2;
            aa.instance.ppsub5_extr1 = extra1;
            aa.instance.ppsub5_extr2 = extra2;
            break;
        case 6:
            aa.instance.ppsub6_torp1 = torpedo1;
            aa.instance.ppsub6_torp2 = torpedo2;
            aa.instance.ppsub6_extr1 = extra1;
            aa.instance.ppsub6_extr2 = extra2;
            break;
		}
		
		aa.instance.savePlayerPrefs();
		
	}
	
	public void showHudSalvaging()
	{
		hudSalvage.active = true;
	}
	
	/// <summary>
	/// Saves only when the panel was showing, so repeated calls persist the inventory once.
	/// </summary>
	public void hideHudSalvaging()
	{
		if ( hudSalvage.active )
		{
			
			hudSalvage.active = false;
			setSavedSubInfo();
		}
		
	}
	
	/// <summary>
	/// Hides every icon, then shows the one for theItem and applies it: torpedoes add num, extra1
	/// and extra2 set radar or radarJamming to 1 whatever num is, extra3 heals through setHealth
	/// (900 + 250 clamps to 1000), extra4 passes num to speedBoost, gold adds num. Nothing is saved
	/// here; hideHudSalvaging does that.
	/// </summary>
	public void showHudSalvageItem(string theItem, int num)
	{
		hudSalvageTorpedo1.active = false;
		hudSalvageTorpedo2.active = false;
		hudSalvageExtra1.active = false;
		hudSalvageExtra2.active = false;
		hudSalvageExtra3.active = false;
		hudSalvageExtra4.active = false;
		hudSalvageGold.active = false;
		hudSalvageComplete.active = false;
		hudSalvageQty.active = false;
		
		hudSalvageQty.GetComponent<TextMesh>().color = Color.cyan;
		
		if (theItem == "torpedo1" )
		{
			hudSalvageTorpedo1.active = true;
			torpedo1 = torpedo1 + num;
		}
		else if (theItem == "torpedo2" )
		{
			hudSalvageTorpedo2.active = true;
			torpedo2 = torpedo2 + num;
		}
		else if (theItem == "extra1" )
		{
			hudSalvageExtra1.active = true;
			radar = 1;
		}
		else if (theItem == "extra2" )
		{
			hudSalvageExtra2.active = true;
			radarJamming = 1;
				
		}
		else if (theItem == "extra3" )
		{
			hudSalvageExtra3.active = true;
			setHealth(health+num);
			
		}
		else if (theItem == "extra4" )
		{
			hudSalvageExtra4.active = true;
			
			
			GameManager.instance.speedBoost(num);
		}
		else if (theItem == "gold" )
		{
			hudSalvageGold.active = true;
            hudSalvageQty.GetComponent<TextMesh>().color = Color.black;

			gold = gold + num;
			
		}
		else if (theItem == "complete" )
		{
			hudSalvageComplete.active = true;
		}
		
		// "complete" shows no quantity; an unknown item still shows num with no icon.
		if (theItem != "complete")
		{
			hudSalvageQty.active = true;
			hudSalvageQty.GetComponent<TextMesh>().text = num.ToString();
		}
		
		showHudTorpedos();
	}
	
	
	/// <summary>
	/// Unlike StartUp, also hides the complete icon and the quantity object.
	/// </summary>
	public void clearHudSalvage()
	{
		hudSalvageTorpedo1.active = false;
		hudSalvageTorpedo2.active = false;
		hudSalvageExtra1.active = false;
		hudSalvageExtra2.active = false;
		hudSalvageExtra3.active = false;
		hudSalvageExtra4.active = false;
		hudSalvageGold.active = false;
		hudSalvageComplete.active = false;
		hudSalvageQty.active = false;
		hudSalvageQty.GetComponent<TextMesh>().text = string.Empty;
		
		
	}
	
	/// <summary>
	/// Loads gold, which is shared across subs, and the counts for the sub in ppcurrentSub from its
	/// per-sub slots. A sub number outside 1 to 6 leaves the current counts unchanged.
	/// </summary>
	public void getSavedSubInfo()
	{
		print(">>>>>>>>>>>>> getSavedSubInfo sub="+aa.instance.ppcurrentSub+" aa.instance.torpedo1="+aa.instance.ppsub1_torp1);

		gold = aa.instance.ppgold;
		switch ( aa.instance.ppcurrentSub )
		{
		case 1:
			torpedo1 = aa.instance.ppsub1_torp1;
            print("xxx playermanager set torped1=" + torpedo1);
			torpedo2 = aa.instance.ppsub1_torp2;
			radar = aa.instance.ppsub1_extr1;
			radarJamming = aa.instance.ppsub1_extr2; 
			
			break;			
		case 2:
			torpedo1 = aa.instance.ppsub2_torp1;
			torpedo2 = aa.instance.ppsub2_torp2;
			radar = aa.instance.ppsub2_extr1;
			radarJamming = aa.instance.ppsub2_extr2; 
			break;
			
		case 3:
			torpedo1 = aa.instance.ppsub3_torp1;
			torpedo2 = aa.instance.ppsub3_torp2;
			radar = aa.instance.ppsub3_extr1;
			radarJamming = aa.instance.ppsub3_extr2; 
			break;
		case 4:
			torpedo1 = aa.instance.ppsub4_torp1;
			torpedo2 = aa.instance.ppsub4_torp2;
			radar = aa.instance.ppsub4_extr1;
			radarJamming = aa.instance.ppsub4_extr2; 
			break;
        case 5:
            torpedo1 = aa.instance.ppsub5_torp1;
            torpedo2 = aa.instance.ppsub5_torp2;
            radar = aa.instance.ppsub5_extr1;
            radarJamming = aa.instance.ppsub5_extr2;
            break;
        case 6:
            torpedo1 = aa.instance.ppsub6_torp1;
            torpedo2 = aa.instance.ppsub6_torp2;
            radar = aa.instance.ppsub6_extr1;
            radarJamming = aa.instance.ppsub6_extr2;
            break;
		}
		
		showHudTorpedos();
	}
	
	/// <summary>
	/// Reverse of getSavedSubInfo: stores gold and the current counts into the slots chosen by
	/// ppcurrentSub, then persists them with savePlayerPrefs.
	/// </summary>
	public void setSavedSubInfo()
	{
		aa.instance.ppgold = gold;
		switch (aa.instance.ppcurrentSub)
		{
		case 1:
			aa.instance.ppsub1_torp1 = torpedo1;
            print("xxx playermanager set aa.instance.torpedo1=" + torpedo1);
			aa.instance.ppsub1_torp2 = torpedo2;
			aa.instance.ppsub1_extr1 = radar;
			aa.instance.ppsub1_extr2 = radarJamming; 
			
			break;			
		case 2:
			aa.instance.ppsub2_torp1 = torpedo1;
			aa.instance.ppsub2_torp2 = torpedo2;
			aa.instance.ppsub2_extr1 = radar;
			aa.instance.ppsub2_extr2 = radarJamming; 
			break;
			
		case 3:
			aa.instance.ppsub3_torp1 = torpedo1;
			aa.instance.ppsub3_torp2 = torpedo2;
			aa.instance.ppsub3_extr1 = radar;
			aa.instance.ppsub3_extr2 = radarJamming; 
			break;
		
		case 4:
			aa.instance.ppsub4_torp1 = torpedo1;
			aa.instance.ppsub4_torp2 = torpedo2;
			aa.instance.ppsub4_extr1 = radar;
			aa.instance.ppsub4_extr2 = radarJamming; 
			break;
        case 5:
            aa.instance.ppsub5_torp1 = torpedo1;
            aa.instance.ppsub5_torp2 = torpedo2;
            aa.instance.ppsub5_extr1 = radar;
            aa.instance.ppsub5_extr2 = radarJamming;
            break;
        case 6:
            aa.instance.ppsub6_torp1 = torpedo1;
            aa.instance.ppsub6_torp2 = torpedo2;
            aa.instance.ppsub6_extr1 = radar;
            aa.instance.ppsub6_extr2 = radarJamming;
            break;
		}
		aa.instance.savePlayerPrefs();
	}
	
	/// <summary>
	/// Shows one of three icons: cruiser or destroyer for those ship types, and the sub icon for
	/// anything else, such as a killer's nickname, with "Sunk by " plus that text.
	/// </summary>
	public void showKilledBy()
	{
		hudKilledByCruiser.active = false;
		hudKilledByAntiSub.active = false;
		hudKilledBySub.active = false;
		
		hudKilledByName.gameObject.active = true;
		
		hudKilledByName.text = "Sunk by an enemy vessel";
		if ( killedby == "shipCruiser")
		{
			hudKilledByCruiser.active = true;
			hudKilledByName.text = "Sunk by a Cruiser";
			
		}
		else if ( killedby == "shipDestroyer")
		{
			hudKilledByAntiSub.active = true;
			hudKilledByName.text = "Sunk by a Destroyer";
			
		}
		else
		{
			hudKilledBySub.active = true;
			hudKilledByName.text = "Sunk by "+killedby;
			
		}
	}
	
	public void getPlayerFromID(int pid)
	{
		if (pid != 0)
		{
			PhotonPlayer p = null;
			p = PhotonPlayer.Find(pid);
			if ( p != null)
			{
			}
		}
			
	}
	
	/// <summary>
	/// Blanks every name and sub slot, then writes the n-th entry of PhotonNetwork.playerList into
	/// the n-th child of each container. Example: 3 players and 8 slots fill slots 1 to 3 and leave
	/// 4 to 8 blank; players beyond the child count are not shown. The local player uses local
	/// values rather than properties.
	/// </summary>
	public void showHudPlayers()
	{
		foreach (Transform child in hudtextPlayerNames.transform)
		{
			child.GetComponent<TextMesh>().text = string.Empty;
		}
		
		foreach (Transform child in hudtextPlayerSubs.transform)
		{
			child.GetComponent<TextMesh>().text = string.Empty;
		}
		
		int count = 0;
		
		foreach (PhotonPlayer p in PhotonNetwork.playerList)
		{
			count++;
			
			int childIndex = 0;
			
			
			childIndex = 0;
			foreach (Transform child in hudtextPlayerNames.transform)
			{
				childIndex++;
				if ( childIndex == count)
				{
					if (p.isLocal)
					{
						child.GetComponent<TextMesh>().text = aa.instance.ppplayerName;
					}
					else
					{
						child.GetComponent<TextMesh>().text = (string)p.customProperties["nickname"];
					}
					
					break;
				}

			}
			
			childIndex = 0;
			foreach (Transform child in hudtextPlayerSubs.transform)
			{
				childIndex++;
				if ( childIndex == count)
				{
					string subno = string.Empty;
					
					if (p.isLocal)
					{
						subno = getModelName(aa.instance.ppcurrentSub);
						
					}
					else
					{
						subno = getModelName(p.customProperties["model"] is int model ? model : 0);	// none until the player publishes it
					}
					
					child.GetComponent<TextMesh>().text = subno;
						
					break;
			
				}
					
			}
			
		}
		
	}
	
	/// <summary>
	/// Maps model numbers 1 to 6 to display names; any other number gives an empty string.
	/// </summary>
	public string getModelName(int modelnum)
	{
		
		string subno = string.Empty;
		
		switch ( modelnum)
		{
		
		case 1:
			subno = "Shang";
			break;
		case 2:
			subno = "Astute";
			break;
		case 3:
			subno = "U212";
			break;
		case 4:
			subno = "Typhoon";
			break;
        case 5:
            subno = "SeaWolf";
            break;
        case 6:
            subno = "Borei";
            break;
		}
		return subno;
	}
	
	
	
	
}
