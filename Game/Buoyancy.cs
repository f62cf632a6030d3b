/*
 * Makes a rigidbody float on a flat water plane at y = 0 by sampling the object as a set of
 * local-space points and pushing each submerged point up and against its motion. Start briefly
 * zeroes the transform so the collider bounds line up with local axes. It then slices those bounds
 * into a grid of points and merges them down to voxelsLimit. FixedUpdate then applies a share of
 * the buoyant force plus damping at every point below the surface. The public adjusters clamp
 * water density, object density and damping, and FixedUpdate picks up their new values on the next
 * step.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;
using System.Linq;

public class Buoyancy : MonoBehaviour {

	public bool isConcave = false;      // If set, the object will be floated in the hollow form
	public float density = 500;         // Average density of object in kg/m^3
	public int slicesPerAxis = 2;       // Slices in each axis
	public int voxelsLimit = 16;         // Optimization: Up to how many voxels can be used to simulate buoyance


	// defaults for crates
	private float DAMPFER = 0.6f; //this is some sort of foce countering the buoyancy forces. 1 is very high
	private float WATER_DENSITY = 800f;//this is water density. ranges from 500 to 1000 - 1000 means a high resistance to sink


	//------------------------



	private float voxelHalfHeight;
	/// <summary>
	/// Upward buoyant force for one sample point; the total is split evenly over the voxels.
	/// </summary>
	private Vector3 localArchimedesForce;



	/// <summary>
	/// Sample points in local space, filled in Start and read every physics step.
	/// </summary>
	private List<Vector3> voxels;
	private bool isMeshCollider;
	/// <summary>
	/// Pairs of world position and force drawn by OnDrawGizmos.
	/// </summary>
	private List<Vector3[]> forces;

	private float volume;


	void Start() {
		forces = new List<Vector3[]>();
		
		Quaternion initialRotation = transform.rotation;
		Vector3 initialPosition = transform.position;

		// Bounds are world-aligned, so the object is reset to identity rotation at the origin
		// while slicing; this makes world bounds equal local bounds.
		transform.rotation = Quaternion.identity;
		transform.position = Vector3.zero;


		if(GetComponent<Collider>() == null) {
			gameObject.AddComponent<MeshCollider>(); // A collider is required for calculation of bounds
			Debug.LogWarning(string.Format("[Buoyancy.cs] Object \"{0}\" had no collider. MeshCollider has been added.", name));
		}



		isMeshCollider = GetComponent<MeshCollider>() != null;


		Bounds bounds = GetComponent<Collider>().bounds;

		// calculation of voxelHalfHeight based on smallest dimention of objects
		if(bounds.size.x < bounds.size.y) {
			// Takes the smallest of the three bound sizes, then divides by 2 * slicesPerAxis. For
			// example, bounds of 4 x 2 x 6 with 2 slices give 2 / 4 = 0.5.
			voxelHalfHeight = bounds.size.x;
		} else {
			voxelHalfHeight = bounds.size.y;
		}
		if(bounds.size.z < voxelHalfHeight) {
			voxelHalfHeight = bounds.size.z;
		}			
		voxelHalfHeight /= 2 * slicesPerAxis;





		// Using the default center of mass would be not so good for this script
		if(GetComponent<Rigidbody>() == null) {
			gameObject.AddComponent<Rigidbody>();
			Debug.LogWarning(string.Format("[Buoyancy.cs] Object \"{0}\" had no Rigidbody. Rigidbody has been added.", name));
		}
		// The y offset is multiplied by zero, so the centre of mass ends up at the bounds centre
		// in local space.
		GetComponent<Rigidbody>().centerOfMass = new Vector3(0, -bounds.extents.y*0.0f, 0) + transform.InverseTransformPoint(bounds.center);


		voxels = SliceIntoVoxels(isMeshCollider && isConcave);







		// The transform is restored only after slicing, because the voxels are already stored in
		// local space.
		transform.rotation = initialRotation;
		transform.position = initialPosition;

		// The volume comes from mass and density. For example, a mass of 100 at density 500 gives
		// 0.2 m^3.
		volume = GetComponent<Rigidbody>().mass / density;
		// Fewer points means fewer AddForceAtPosition calls per step. A grid of 3 slices per axis
		// has 27 points; with a limit of 16, eleven merges happen.
		WeldPoints(voxels, voxelsLimit);

		float archimedesForceMagnitude = WATER_DENSITY*Mathf.Abs(Physics.gravity.y)*volume;

		localArchimedesForce = getArchForce();

		Debug.Log(string.Format("[Buoyancy.cs] Name=\"{0}\" volume={1:0.0}, mass={2:0.0}, density={3:0.0}", name, volume, GetComponent<Rigidbody>().mass, density));
	}





	/// <summary>
	/// Returns WATER_DENSITY * |g| * volume spread over the voxels. For example, 800 * 9.81 * 0.2 =
	/// 1569.6 N, which over 16 points is about 98 N each, pointing up.
	/// </summary>
	Vector3 getArchForce(){

		float archimedesForceMagnitude = WATER_DENSITY*Mathf.Abs(Physics.gravity.y)*volume;
		
		Vector3 localArchimedesForce = new Vector3(0,archimedesForceMagnitude,0)/voxels.Count;
		return localArchimedesForce;
		
	}

	
	//--------------------BUOYANCY OPTIONS-------------//



	public void waterDensityMinus(float Amt){
		// Water density is held within 500..1000.
		WATER_DENSITY-=Amt;
		if(WATER_DENSITY<500) WATER_DENSITY =500;
	}


	public void waterDensityPlus(float Amt){
		WATER_DENSITY+=Amt;
		if(WATER_DENSITY>1000) WATER_DENSITY =1000;
	}

	
	
	public void subDensityMinus(float Amt){
		density-=Amt;
		// Object density is held within 520..1000, and the volume is recomputed so the next
		// buoyant force reflects the change.
		if(density<520) density=520;
		volume = GetComponent<Rigidbody>().mass / density;
	}

	public void subDensityPlus(float Amt){
		density+=Amt;
		if(density>1000) density=1000;
		volume = GetComponent<Rigidbody>().mass / density;
		
	}


	public void dampMinus(float Amt){
		DAMPFER-=Amt;
		// Damping is held within 0.1..0.9.
		if(DAMPFER<0.1f) DAMPFER=0.1f;
	}
	
	
	public void dampPlus(float Amt){
		DAMPFER+=Amt;
		if(DAMPFER>0.9f) DAMPFER=0.9f;
	}


	//-------------------------------------------




	List<Vector3> SliceIntoVoxels(bool concave) {
		// Each point is a cell centre. With 2 slices over bounds from x = 0 with size 4, the x
		// values are 4/2 * 0.5 = 1 and 4/2 * 1.5 = 3.
		List<Vector3> list = new List<Vector3>(slicesPerAxis * slicesPerAxis * slicesPerAxis);

		if(concave) {
			MeshCollider thisMeshCollider = GetComponent<MeshCollider>();

			bool convex = thisMeshCollider.convex;
			// The collider is made non-convex so its raycasts follow the real mesh surface; the
			// original flag is put back afterwards.
			thisMeshCollider.convex = false;
			Bounds bounds = GetComponent<Collider>().bounds; // Bounds have to be recalculated after convexity change

			for(int x = 0; x < slicesPerAxis; x++) {
				for(int y = 0; y < slicesPerAxis; y++) {
					for(int z = 0; z < slicesPerAxis; z++) {
						float vx = bounds.min.x + bounds.size.x / slicesPerAxis * (0.5f + x);
						float vy = bounds.min.y + bounds.size.y / slicesPerAxis * (0.5f + y);
						float vz = bounds.min.z + bounds.size.z / slicesPerAxis * (0.5f + z);

						Vector3 point = transform.InverseTransformPoint(new Vector3(vx, vy, vz));
						if(PointIsInsideMeshCollider(thisMeshCollider, new Vector3(vx, vy, vz))) {
							list.Add(point);
						}
					}
				}
			}

			// If no grid point lies inside the mesh, the bounds centre, in local space, becomes the
			// only sample.
			if(list.Count == 0) { // Ensure there will be at least one point
				list.Add(transform.InverseTransformPoint(bounds.center));
			}


			

			thisMeshCollider.convex = convex;

		} else {
			Bounds bounds = GetComponent<Collider>().bounds;

			for(int x = 0; x < slicesPerAxis; x++) {
				for(int y = 0; y < slicesPerAxis; y++) {
					for(int z = 0; z < slicesPerAxis; z++) {
						float vx = bounds.min.x + bounds.size.x / slicesPerAxis * (0.5f + x);
						float vy = bounds.min.y + bounds.size.y / slicesPerAxis * (0.5f + y);
						float vz = bounds.min.z + bounds.size.z / slicesPerAxis * (0.5f + z);
								
						Vector3 point = transform.InverseTransformPoint(new Vector3(vx, vy, vz));
						list.Add(point);
					}
				}
			}
		}

		return list;
	}

	
	/// <summary>
	/// For each of six axis directions, casts a ray that starts 1000 units behind the point and
	/// travels 1000 units toward it. The point counts as inside only if every ray hits the
	/// collider, so any miss returns false at once.
	/// </summary>
	static bool PointIsInsideMeshCollider(Collider c, Vector3 p) {
		// Cast 6 rays to infinity in different directions from point and see wether all booleans are true or not

		Vector3[] directions = new Vector3[]{ 
			Vector3.up,
			Vector3.down,
			Vector3.left,
			Vector3.right,
			Vector3.forward,
			Vector3.back
		};
		int tt=0;
		foreach(Vector3 direction in directions) {
			tt++;
			RaycastHit hit;
			if(!c.Raycast(new Ray(p - direction * 1000.0f, direction), out hit, 1000.0f)) {
				Debug.Log("tt="+tt);
				return false;
			}
		}
		Debug.Log("tt="+tt);
		return true;
	}

	/// <summary>
	/// Checks every pair in O(n^2) time and returns the indices of the closest pair with i &lt; j.
	/// If the list has fewer than two points, the result stays at 0 and 1.
	/// </summary>
	static void FindClosestPoints(IList<Vector3> list, out int firstIndex, out int secondIndex) {
		float minDistance = float.MaxValue;
		float maxDistance = float.MinValue;
		firstIndex = 0;
		secondIndex = 1;

		for(int i = 0; i < list.Count - 1; i++) {
			for(int j = i+1; j < list.Count; j++) {
				float distance = Vector3.Distance(list[i], list[j]);
				if(distance < minDistance) {
					minDistance = distance;
					firstIndex = i;
					secondIndex = j;
				}

				if(distance > maxDistance) {
					maxDistance = distance;
				}
			}
		}
	}


	/// <summary>
	/// Repeatedly replaces the closest pair with their midpoint until no more than targetCount
	/// points remain. b is removed before a because b &gt; a, so a's index is still valid after the
	/// first removal. Nothing happens for lists of two or fewer points or targets below 2.
	/// </summary>
	static void WeldPoints(IList<Vector3> list, int targetCount) {
		if(list.Count<=2 || (targetCount) < 2) {
			return;
		}

		while(list.Count > targetCount) {
			int a, b;
			FindClosestPoints(list, out a, out b);

			Vector3 newPoint = (list[a] + list[b]) * 0.5f;
			list.RemoveAt(b);
			list.RemoveAt(a);
			list.Add(newPoint);
		}
	}



	/// <summary>
	/// The water surface is a flat plane at height 0 everywhere.
	/// </summary>
	float GetWaterLevel(float x, float z) {
		return 0;
	}







	void FixedUpdate()
	{
		forces.Clear();


		foreach(Vector3 point in voxels)
		{
			Vector3 pointInWorldSpace = transform.TransformPoint(point);
			float waterLevel = GetWaterLevel(pointInWorldSpace.x, pointInWorldSpace.z);

			// A point counts as touching water once the bottom of its cell, y - voxelHalfHeight,
			// goes below the surface.
			if(pointInWorldSpace.y - voxelHalfHeight < waterLevel)
			{
				// k is the submerged fraction of the cell, clamped to 0..1. With a half height of
				// 0.25, a point at y = 0 gives 0.5 and a point at y = -0.25 gives 1.
				float k = (waterLevel - pointInWorldSpace.y) / (voxelHalfHeight * 2) + 0.5f;
				
				if(k > 1) {
					k = 1.0f;
				} else if(k < 0) {
					k = 0.0f;
				}
				// Damping uses the velocity at this point times the full mass, and is applied once
				// for every submerged point, so more submerged points damp harder.
				Vector3 localDampingForce = -GetComponent<Rigidbody>().GetPointVelocity(pointInWorldSpace) * DAMPFER * GetComponent<Rigidbody>().mass;
				
				localArchimedesForce = getArchForce(); //need to update this because water density is possible to change
				
				// Buoyancy scales with sqrt(k), so a half-submerged cell gets about 71% of its
				// full share.
				Vector3 resultant = localDampingForce + Mathf.Sqrt(k) * localArchimedesForce;
				
				GetComponent<Rigidbody>().AddForceAtPosition(resultant, pointInWorldSpace);
				forces.Add(new[] { pointInWorldSpace, resultant }); // for the gizmos
				

			}
		}
	}


	
	void OnDrawGizmos() {
		// Nothing is drawn until Start has filled the lists.
		if(voxels==null || forces==null) {
			return;
		}

		Gizmos.color = Color.yellow;
		foreach(Vector3 point in voxels) {
			Gizmos.DrawCube(transform.TransformPoint(point), new Vector3(0.05f, 0.05f, 0.05f));
		}

		Gizmos.color = Color.cyan;
		foreach(Vector3[] force in forces) {
			Gizmos.DrawCube(force[0], new Vector3(0.05f, 0.05f, 0.05f));
			Gizmos.DrawLine(force[0], force[0] + force[1] / GetComponent<Rigidbody>().mass);
		}
	}
}
