/*
 * Keeps a rigidbody afloat by pushing up at each listed point that lies below a water height,
 * which a downward ray cast from above each point supplies every physics step.
 */
using System;
using UnityEngine;

[Serializable]
public class floater_raycast : MonoBehaviour
{
	public float waterLevel;

	public float floatHeight;

	public float bounceDamp;

	public float raycastHeightOffset;

	public Transform[] bPoints;

	public floater_raycast()
	{
		this.floatHeight = 1f;
		this.bounceDamp = 0.05f;
		this.raycastHeightOffset = 10f;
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
			// Starting the ray raycastHeightOffset above the point lets it find a surface the
			// point has already sunk below.
			Vector3 origin = point.transform.position + new Vector3(0f, this.raycastHeightOffset, 0f);
			RaycastHit raycastHit = new RaycastHit();
			int layerMask = 16;
			if (Physics.Raycast(origin, -Vector3.up, out raycastHit, float.PositiveInfinity, layerMask))
			{
				// waterLevel changes only on a hit, so a miss reuses the height found for an
				// earlier point or step.
				this.waterLevel = raycastHit.point.y;
			}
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
