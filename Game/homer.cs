/*
 * Moves the object each frame around a circle centred on the world x–y origin, keeping its z,
 * while the circle's radius shrinks over time.
 */
using System;
using UnityEngine;

[Serializable]
public class homer : MonoBehaviour
{
	public Transform target;

	public float speed;

	public float autoDestroyAfter;

	public GameObject explosion;

	public float homingSensitivity = 0.1f;

	public int y;

	public int x;

	public int z = 1;

	public float unit = 10f;

	public float freq = 2f;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		float newX = this.unit * Mathf.Cos(Time.time * this.freq);
		Vector3 position = base.transform.position;
		position.x = newX;
		base.transform.position = position;
		float newY = this.unit * Mathf.Sin(Time.time * this.freq);
		Vector3 position2 = base.transform.position;
		position2.y = newY;
		base.transform.position = position2;
		// Shrinks the radius by one unit per second, so the default of 10 reaches zero after about
		// ten seconds and stays there.
		this.unit = Mathf.Max(0f, this.unit - Time.deltaTime);
	}

	public virtual void Main()
	{
	}
}
