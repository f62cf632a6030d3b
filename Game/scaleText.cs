/*
 * Holds a 640 by 320 reference size and has no behaviour.
 */
using UnityEngine;

public class scaleText : MonoBehaviour {

	private float origW = 640.0f;
	private float origH = 320.0f;
}
