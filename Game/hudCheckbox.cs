/*
 * Shows one of two images according to isChecked. The first click call, made from Start, only
 * applies the inspector value, and every later click flips it. setChecked sets the state directly:
 * 1 checks the box, and any other value unchecks it.
 */
using UnityEngine;

public class hudCheckbox : MonoBehaviour {
	
	public GameObject checkedImage;
	public GameObject unCheckedImage;
	public bool isChecked = false;
	
	private bool firstTime = true;
	
	void Start () {
		
		click();  //firstTime stops double poung
	}
	
	public void click(){
		if(!firstTime){
			isChecked = !isChecked;
		}else{
			firstTime = false;
		}
		
		if(isChecked){
			checkedImage.active = true;
			unCheckedImage.active = false;	
		}else{
			checkedImage.active = false;
			unCheckedImage.active = true;
		}
	}
	
	public void setChecked(int checkit){
		if(checkit == 1){
			checkedImage.active = true;
			unCheckedImage.active = false;	
			isChecked = true;
		}else{
			checkedImage.active = false;
			unCheckedImage.active = true;
			isChecked = false;
		}
	}
}
