/*
 * Keeps a rigidbody afloat: every physics step, each listed point lower than floatHeight above
 * waterLevel pushes up at its own position, so uneven lift also tilts the body.
 */
using System;
using UnityEngine;

[Serializable]
public class floater_multipoint : MonoBehaviour
{
	public float waterLevel;

	public float floatHeight;

	public float bounceDamp;

	public Transform[] bPoints;

	public floater_multipoint()
	{
		this.floatHeight = 1f;
		this.bounceDamp = 0.05f;
	}

	public virtual void Start()
	{
		if (this.bPoints[0] == null)
		{
			this.bPoints[0] = base.transform;
		}
	}

	public virtual void FixedUpdate()
	{
		int length = this.bPoints.Length;
		for (int i = 0; i < length; i++)
		{
			Transform point = this.bPoints[i];
			// Each point gets a depth-based share of lift; for example, a point 0.5 below
			// waterLevel, with floatHeight 1 and four points, gives (1 + 0.5) / 4 = 0.375.
			float buoyancy = (1f - (point.transform.position.y - this.waterLevel) / this.floatHeight) / this.bPoints.Length;
			if (buoyancy > 0f)
			{
				Vector3 force = -Physics.gravity * (buoyancy - base.GetComponent<Rigidbody>().velocity.y * (this.bounceDamp / this.bPoints.Length * Time.deltaTime));
				base.GetComponent<Rigidbody>().AddForceAtPosition(force, point.transform.position);
			}
		}
	}

	public virtual void Main()
	{
	}
}
