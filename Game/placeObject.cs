/*
 * About one frame in twenty, moves to RandomCircle's point for the ring's centre and half its
 * width.
 */
using UnityEngine;

public class placeObject : MonoBehaviour {
	
	public Transform ring ;
						
	void Start () 
	{
	}
	
	void Update () 
	{
		if(Random.Range(1,1000)>(950))
			transform.position = Utilities.instance.RandomCircle(ring.position,(ring.localScale.x/2));
	}
}
