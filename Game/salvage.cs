/*
 * Holds the loot of one salvageable object and hands it to the player one slot at a time through
 * the HUD. The loot is either rolled at Start for static objects such as wrecks and crates, or set
 * from outside through setSalvage. Each salvageStuff call starts or resumes a timer in Update.
 * When that timer fires, salvageItems reveals the next non-empty slot in a fixed order: torpedo1,
 * torpedo2, extra1 to extra4, gold, then "complete". A booby-trapped gold crate explodes partway
 * through instead.
 */
using UnityEngine;

public class salvage : MonoBehaviour {

	public bool isStatic = false;
	public string shipType;

	// static salvage
	bool boobyTrap = false;
	bool blowingup = false;
	/// <summary>
	/// The slot count at which a trapped crate explodes. It is only compared while boobyTrap is
	/// true.
	/// </summary>
	int boobyNumber = 3;
	int torpedo1 = 0;
	int torpedo2 = 0;
	int extra1 = 0;
	int extra2 = 0;
	int extra3 = 0;
	int extra4 = 0;
	int gold = 0;
	
	public bool salvagable = false;
	bool salvaging = false;
	public float salvageTime = 2;
	/// <summary>
	/// The Time.time at which the next slot is revealed.
	/// </summary>
	float salvageTimeCount;
	float salvageTimeStart = 4f;
	int salvageCount = 0;
	/// <summary>
	/// While this is true, the next salvageStuff call adds the longer salvageTimeStart delay before
	/// the first reveal.
	/// </summary>
	bool firsttime = true;
			
	void Start() {
		
		if(isStatic) {
			setRandomSalvage();
			salvagable = true;
			// Random.Range with ints excludes its upper bound, so 0..99 > 70 gives a 29% chance of
			// a trap. A trapped crate's gold is wiped, and boobyNumber becomes 2 to 6.
			if(shipType == "goldcrate") {
				if(Random.Range(0,100) > 70) {
					boobyTrap = true;
					gold = 0;
					boobyNumber = Random.Range(2,7);
				}
			}
		}		
	}
	
	public void resetSalvage() {
	
		salvagable = false;
		salvaging = false;
		torpedo1 = 0;
		torpedo2 = 0;
		extra1 = 0;
		extra2 = 0;
		extra3 = 0;
		extra4 = 0;
		gold = 0;
		firsttime = true;
		salvageCount = 0;
	}

	
	/// <summary>
	/// Sets the first four slots directly, then rolls extra3, extra4 and gold. The gold rolls run
	/// in sequence, so a later success overwrites an earlier one: 29% chance of 1000-4000, 9% of
	/// 10000, then 3% of 50000.
	/// </summary>
	public void setSalvage(int t1, int t2, int e1, int e2) {
		
		salvagable = true;
		torpedo1 = t1;
		torpedo2 = t2;
		extra1 = e1;
		extra2 = e2;
		
		if(Random.Range(0,100) > 50) {
			extra3 = Random.Range(1,10) * 100;
		}
		if(Random.Range(0,100) > 50) {
			extra4 = Random.Range(10,100);
		}
		if(Random.Range(0,100) > 70) {
				gold = Random.Range(1,5) * 1000;
			
		}
		if(Random.Range(0,100) > 90) {
				gold = 10000;
			
		}
		if(Random.Range(0,100) > 96) {
				gold = 50000;
			
		}
		
		// This timer is overwritten by salvageStuff on its first call, which applies the 4 second
		// start delay.
		salvageTimeCount = Time.time + salvageTime;	
	}
	
	void Update() {
		if(!salvagable) {
			return;
		}
		
		// Fires once per salvageTime seconds while salvaging stays true.
		if(salvaging) {
			if(Time.time > salvageTimeCount) {
				salvageTimeCount = Time.time + salvageTime;
				salvageItems();
			}
		}
	}
	
	/// <summary>
	/// Called from outside to begin or continue salvaging. A reveal that shows an item sets
	/// salvaging to false, so this must be called again to get the next slot.
	/// </summary>
	public void salvageStuff() {
		if(!salvagable) {
			return;
		}
		
		if(firsttime) {
			PlayerManager.instance.clearHudSalvage();
			salvageTimeCount = Time.time + salvageTimeStart;
			firsttime = false;
		}
		
		PlayerManager.instance.showHudSalvaging();
		salvaging = true;
	}
	
	/// <summary>
	/// salvageCount stops at 7, so once every slot has been handled, each later tick shows
	/// "complete" again.
	/// </summary>
	void salvageItems() {
		
		switch(salvageCount) {
		case 0:
			showSalvage("torpedo1",torpedo1);
			break;
		case 1: 
			showSalvage("torpedo2",torpedo2);
			break;
		case 2:
			showSalvage("extra1",extra1);
			break;
		case 3:	
			showSalvage("extra2",extra2);
			break;
		case 4:
			showSalvage("extra3",extra3);
			break;
		case 5:
			showSalvage("extra4",extra4);
			break;
		case 6:
			showSalvage("gold",gold);
			break;
		case 7:
			showSalvage("complete",0);
			break;
		}
		if(salvageCount != 7) {
			salvageCount++;
		}
		
		// The check runs after the increment. With boobyNumber 3, the crate explodes right after
		// case 2 (extra1) is handled.
		if(boobyTrap && (salvageCount == boobyNumber)) {
			blowUp();
		}
	}
	
	/// <summary>
	/// Clears the torpedo and extra counts, then rolls them by shipType. An unknown type leaves
	/// them at zero. As in setSalvage, later gold rolls overwrite earlier ones.
	/// </summary>
	public void setRandomSalvage() {
		torpedo1 = 0;
		torpedo2 = 0;
		extra1 = 0;
		extra2 = 0;
		extra3 = 0;
		extra4 = 0;
	
		switch(shipType)
		{
			case("cruiser"):
				torpedo1 = Random.Range(5,20);	
				torpedo2 = Random.Range(5,10);
				if(Random.Range(0,100) > 85) {
					extra1 = 1;
				}
				if(Random.Range(0,100) > 85) {
					extra2 = 1;
					
				}
				if(Random.Range(0,100) > 50) {
					extra3 = Random.Range(1,4) * 100;
				}
				if(Random.Range(0,100) > 50) {
					extra4 = Random.Range(200,400);
				}
				if(Random.Range(0,100) > 70) {
					gold = Random.Range(5,11) * 1000;
					
				}
				if(Random.Range(0,100) > 90) {
					gold = 25000;
					
				}
				break;
			case("antisub"):
				torpedo1 = Random.Range(3,15);	
				torpedo2 = Random.Range(2,5);
				if(Random.Range(0,100) > 96) {
					extra1 = 1;
				}
				if(Random.Range(0,100) > 96) {
					extra2 = 1;
					
				}
				if(Random.Range(0,100) > 50) {
					extra3 = Random.Range(1,4) * 100;
				}
				if(Random.Range(0,100) > 60) {
					extra4 = Random.Range(200,400);
				}
				if(Random.Range(0,100) > 70) {
					gold = Random.Range(2,5) * 1000;
					
				}
			
				break;
			case("wreck"):
				torpedo1 = Random.Range(0,15);	
				torpedo2 = Random.Range(0,5);
				if(Random.Range(0,100) > 96) {
					extra1 = 1;
				}
				if(Random.Range(0,100) > 96) {
					extra2 = 1;
					
				}
				if(Random.Range(0,100) > 60) {
					extra3 = Random.Range(1,3) * 100;
				}
				if(Random.Range(0,100) > 60) {
					extra4 = Random.Range(200,300);
				}
				if(Random.Range(0,100) > 60) {
					gold = Random.Range(3,5) * 1000;
					
				}
				if(Random.Range(0,100) > 98) {
					gold = 50000;
					
				}
				break;
			case("cargo"):
				if(Random.Range(0,100) > 95) {
					extra1 = 1;
				}
				if(Random.Range(0,100) > 90) {
					extra2 = 1;
					
				}
				if(Random.Range(0,100) > 30) {
					extra3 = Random.Range(4,8) * 100;
				}
				if(Random.Range(0,100) > 30) {
					extra4 = Random.Range(200,300);
				}
				if(Random.Range(0,100) > 70) {
					gold = Random.Range(5,11) * 1000;
					
				}
				if(Random.Range(0,100) > 90) {
					gold = 25000;
					
				}
				if(Random.Range(0,100) > 95) {
					gold = 50000;
					
				}
			
				break;
			case("fishboat"):
				if(Random.Range(0,100) > 90) {
					extra1 = 1;
				}
				if(Random.Range(0,100) > 90) {
					extra2 = 1;
					
				}
				if(Random.Range(0,100) > 30) {
					extra3 = Random.Range(2,5) * 100;
				}
				
				if(Random.Range(0,100) > 70) {
					// Random.Range(1,2) can only return 1, so this always gives 1000.
					gold = Random.Range(1,2) * 1000;
					
				}
				if(Random.Range(0,100) > 95) {
					gold = 25000;
					
				}
				
				break;
			case("crate"):
				// r is 1 to 9: 6-9 (4 in 9) gives torpedo1, 4-5 (2 in 9) gives torpedo2, and 1-3
				// (3 in 9) gives extra3.
				int r = Random.Range(1,10);
				if(r > 5) {
					torpedo1 = Random.Range(20,40);
				}
				else if(r > 3) {
					torpedo2 = Random.Range(10,20);
				}
				else {
					extra3 = Random.Range(4,8) * 100;
				}
				
				break;
			case("goldcrate"):
				// Gives 50000 to 99000 in steps of 1000.
				gold = Random.Range(50,100) * 1000;
				break;
		}
	
	}
	
	void showSalvage(string item, int num) {
		// Empty slots return early and leave salvaging true, so Update moves straight on to the
		// next slot at its next tick without waiting for the player.
		if(num <= 0 && item != "complete") {
			return;
		}
		if(item != "complete") {
			SoundManager.instance.playSound("gotSalvageItem",transform.position,Random.Range(0.8f,1.1f),1f,false,null);
		}
		print("salvage.showSalvage=" + item + " x " + num);
		PlayerManager.instance.showHudSalvageItem(item,num);
		salvaging = false;
	}
	
	void blowUp() {
		// The blowingup flag lets the damage, HUD and sound calls run only once before the object
		// is destroyed.
		if(!blowingup) {
			blowingup = true;
			salvagable = false;
			print ("MMMMMMM booby blowup");
			PlayerManager.instance.hideHudSalvaging();
			SoundManager.instance.stopSoundEffects("salvaging");
			DamageMan.instance.boobyTrapHit(transform.position);
			Destroy(gameObject);
		}
	}
	
}
