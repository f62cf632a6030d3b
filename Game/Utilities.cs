/*
 * Supplies circle geometry helpers through a lazily found or created singleton;
 * ShipMan.setRandomPos uses RandomCircle to pick a point on the rim of a ship's patrol area.
 */
using UnityEngine;

public class Utilities : MonoBehaviour {
	static Utilities s_Instance = null;
	public static Utilities instance{
		get{
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(Utilities)) as Utilities;
				
			}
			if (s_Instance == null){
				GameObject obj = new GameObject("AManager");
				s_Instance = obj.AddComponent(typeof(Utilities)) as Utilities;
				Debug.Log ("Could not locate an AManager object.  AManager was Generated Automaticly.");
			}
			return s_Instance;
		}
		
	}
	
	public void Awake() {
		
	}
	
	public void Start() {
	}
	
	public void DoSomeThing() {
		Debug.Log ("Doing something now",this);
	}
	
	/// <summary>
	/// Measures the angle from +x toward +y around the origin: 90° with radius 2 gives about (0,
	/// 2).
	/// </summary>
	public Vector2 GetUnitOncircle(float angleDegrees, float radius) {
		float x = 0;
		float y = 0;
		float angleRadians = 0;
		
		angleRadians = angleDegrees * Mathf.PI /180.0f;
		x = radius * Mathf.Cos(angleRadians);
		y = radius * Mathf.Sin (angleRadians);
		
		Vector2 pos = new Vector2 (x, y);
		return pos;
		
	}
	
	/// <summary>
	/// Works in the XZ plane, measuring from +z toward +x because sine feeds x and cosine feeds z;
	/// y copies the center. An angle of 90 with radius 10 gives (center.x + 10, center.y,
	/// center.z).
	/// </summary>
	public Vector3 RandomCircle(Vector3 center, float radius)
	{
		float ang = Random.value * 360;
		Vector3 pos;
		pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
		pos.z = center.z + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
		
		pos.y = center.y;
		return pos;
	}
	
	public static Vector2 RandomOnUnitCircle (float radius)
	{
		// Normalising a random point inside the unit circle yields a random direction; a draw too
		// close to zero normalises to (0, 0), so the result is then the origin.
		Vector2 v = Random.insideUnitCircle;
		v.Normalize();
		v *= radius;
		return v;
	}
}
