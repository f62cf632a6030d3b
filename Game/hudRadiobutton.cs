/*
 * Treats each direct child as a button and shows the renderer on its first child only for the
 * selected one; selectedButton is that child's position in order.
 */
using UnityEngine;

public class hudRadiobutton : MonoBehaviour {

	public int selectedButton = 0;
	
	void Start () {
		int i =0;
		foreach(Transform child in transform){
			if(i == selectedButton){
				child.GetChild(0).GetComponent<Renderer>().enabled = true;
			}else{
				child.GetChild(0).GetComponent<Renderer>().enabled = false;
			}
			i++;
		}
	}
		
	/// <summary>
	/// btn must be a direct child; otherwise every marker is hidden and selectedButton keeps its
	/// old value.
	/// </summary>
	public void click(GameObject btn){
		int i = 0;
		foreach(Transform child in transform){
			if(btn.transform == child){
				child.GetChild(0).GetComponent<Renderer>().enabled = true;
				selectedButton = i;
			}else{
				child.GetChild(0).GetComponent<Renderer>().enabled = false;
			}
			i++;
		}
	}
}
