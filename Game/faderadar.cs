/*
 * Fades a renderer out over 3 s with a ping sound when a collider named "radarCenter" enters, and
 * back in over 2 s when it leaves; nothing happens while isActive is false.
 */
using UnityEngine;

public class faderadar : MonoBehaviour {
	
	public bool isActive = false;
	
	Color matColor;
	
	// Use this for initialization
	void Start () {
		matColor = GetComponent<Renderer>().material.color;
		matColor.a = 1.0f;
		GetComponent<Renderer>().material.color = matColor;
	}
	
	void OnTriggerEnter(Collider coll){
		if(isActive && coll.gameObject.name=="radarCenter"){
			
			SoundManager.instance.playSound("ping", Vector3.zero, Random.Range(.7f, 1.0f), 1f, false, null);
			// Any running tween is cancelled first so that the new alpha tween does not fight it.
			if(LeanTween.isTweening(gameObject)){
				LeanTween.cancel(gameObject);
			}
			
			LeanTween.alpha(gameObject, 0f, 3f);
		}
	}
	
	void OnTriggerExit(Collider coll){
		if(isActive && coll.gameObject.name=="radarCenter"){
			if(LeanTween.isTweening(gameObject)){
				LeanTween.cancel(gameObject);
			}
			
			LeanTween.alpha(gameObject,1f, 2f);
		}
	}
	
	void OnTriggerStay(Collider coll){
		if(isActive && coll.gameObject.name=="radarCenter"){

			// While the overlap lasts and no tween is running, alpha is forced to 0 using the
			// colour cached in Start.
			if(!LeanTween.isTweening(gameObject)){
				matColor.a = 0.0f;
				GetComponent<Renderer>().material.color = matColor;
			}
		
		}
	}

}
