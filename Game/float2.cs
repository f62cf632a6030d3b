/*
 * An empty component with no behaviour in Start or Update.
 */
using UnityEngine;

public class float2 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
