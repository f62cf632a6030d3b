/*
 * Keeps salvage for a pooled pickup as a 10-character string of digits, where each character is
 * the count for one slot. activate rolls a fresh string and starts a self-destruct timer. When the
 * timer expires, Update returns the object to the pool.
 */
using UnityEngine;

public class salvageScript : MonoBehaviour {

    public float selfDestructTime = 25.0f;
    public string sname = string.Empty;
    public string salvage = string.Empty;
	private float selfDestructTimeCount;
	private bool isActive = false;
	public int viewID;
	
	void Start () {
	}
	
	public void activate() {
		salvage = getRandomSalvage();
		selfDestructTimeCount = Time.time + selfDestructTime;
		isActive = true;
	}
	
	void Update () {
		if(isActive) {
			if(Time.time > selfDestructTimeCount) {
				print ("destroyed sAlvage item self destruct...");
				destroyMe();
			}
		}
	}
	
	void destroyMe() {
		isActive = false;    
        ObjectPoolManager.DestroyPooled(gameObject);
    }
	
	/// <summary>
	/// Returns the digit at theSlot and writes "0" in its place. The length 9-theSlot assumes a
	/// 10-character string, so theSlot must be 0 to 9. Taking slot 3 of "5210100000" returns "0",
	/// and the string stays "5210100000".
	/// </summary>
	public string getSalvageItem(int theSlot) {
		string s = salvage.Substring(theSlot,1);
		string salvageNew = salvage.Substring(0,theSlot) + "0" + salvage.Substring((theSlot+1),9-theSlot);
		salvage = salvageNew;
		print ("salvage now=" + salvage);
		return s;
	}

	
	/// <summary>
	/// Slot 0 is always a digit from 0 to 9. Slot 1 has a 49% chance of 0 to 3. Slots 2 and 3 have
	/// a 29% chance of 0 to 2. Slots 4 to 9 have a 4% chance of 0 or 1. Otherwise a slot is "0".
	/// </summary>
	string getRandomSalvage() {
		      
       string salvageRet = string.Empty;
		string salvageItems = "0123456789";
		
		for(int i = 0; i < 10; i++) {
			
			if(i==0) { salvageRet += salvageItems.Substring(Random.Range(0,10),1); }
			
			if(i == 1) {
				// 50% chance of an item - or 0
				if(Random.Range(0,100)>50) {
					salvageRet += salvageItems.Substring(Random.Range(0,4),1);
				}
				else {
					salvageRet += "0";
				}
			}
			if(i > 1 && i < 4) {
				// 30% chance of an item - or 0
				if(Random.Range(0,100)>70) {
					salvageRet += salvageItems.Substring(Random.Range(0,3),1);
				}
				else {
					salvageRet += "0";
				}
			}
			if(i >= 4) {
				// 05% chance of an item - or 0
				if(Random.Range(0,100)>95) {
					salvageRet += salvageItems.Substring(Random.Range(0,2),1);
				}
				else {
					salvageRet += "0";
				}
			}
		}
		print ("get rand salvage =" + salvageRet);
		return salvageRet;
	}
	
}
