/*
 * Gives a sunk sub a ten-slot salvage string of digits, where "0" marks an empty slot.
 * getSalvageItemAt hands out and clears one slot per call, and once all slots are empty it refills
 * them on a timer a limited, random number of times.
 */
using UnityEngine;

public class deadSubScript : MonoBehaviour {
	
	public bool salvageable = false;
	public float salvageTimer = 0.0f;
	
	string salvageItems = "0123456789"; //0=no salvage - sync with manager
	private float salvageTimerCount = 0.0f;
	private int salvageTimes = 0; //number of times resalvagable
	private int salvageTimesMax = 0;
	private bool noSalvage = false;
	private bool firstSalvage = true;
	private Transform tr;
	
	private ExplosionManager explosionManager;
	
	public string state = "start";
	
	void Start () {
		tr = transform;
		
		explosionManager = FindObjectOfType<ExplosionManager>();
		
		salvageTimerCount = Time.time + salvageTimer;
		// Ranges from 0 to 4, where 0 means no salvage at all. A maximum of N allows N-1 refills,
		// since salvageTimes is raised before the test.
		salvageTimesMax = Random.Range(0,5);
		
		if(salvageTimesMax == 0){
			noSalvage = true;				
		}else{
			salvageItems = "0123456789"; //0=no salvage - sync with manager		
		}
	}
	
	void OnCollisionEnter(Collision c){
	}
	
	void OnTriggerEnter(Collider c ){
	}

	public string getSalvageItemAt(int salvageSlot){

		if(noSalvage){
			print("no salvage...");
			return "0";
		}
		
		if(salvageItems == "0000000000"){
			// The refill wait restarts from the moment the string is first found empty.
			if(firstSalvage){
				firstSalvage = false;
				salvageTimerCount = Time.time + salvageTimer; //start timers
			}
			resetSalvageItems(); 
			return "0";
		}else{
			string res = salvageItems.Substring(salvageSlot, 1);		
			print("salvitem="+res);	
			
			// Rebuilds the string with this slot zeroed, so salvageSlot must be 0 to 9. For
			// example, slot 3 keeps characters 0 to 2, adds "0", then keeps the 6 characters after
			// it.
			salvageItems = salvageItems.Substring(0,salvageSlot) + "0" + salvageItems.Substring(salvageSlot+1,9-salvageSlot);
			print("salvitems is now:" + salvageItems);
			
			return res;
		}	
	}
	
	void resetSalvageItems(){

		if(Time.time > salvageTimerCount){
			salvageTimes++;
			if(salvageTimes < salvageTimesMax){
				salvageTimerCount = Time.time + salvageTimer; 
				setSalvageItems(90f);
			}
		}

	}
	
	/// <summary>
	/// Each slot gets a digit from 1 to 9 with chance-in-100 odds, and "0" otherwise; at 90, about
	/// nine slots in ten are filled.
	/// </summary>
	void setSalvageItems(float chance){ //chance=0-100
		string l_items = string.Empty;
		for(int i=0; i<10; i++){ //10 salvage items
			if(Random.Range(0,100) < chance){
				l_items += Random.Range(1,10).ToString();
			}else{
				l_items += "0";
			}
		}
		print("new salvage=" + l_items);
		salvageItems = l_items;
	}
}
