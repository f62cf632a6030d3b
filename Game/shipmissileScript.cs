/*
 * Declares a MonoBehaviour named shipmissileScript that adds no fields or behaviour.
 */
using UnityEngine;

public class shipmissileScript : MonoBehaviour {
	
}
