/*
 * Turns a mesh inside out at start by negating every normal and reversing each triangle's winding,
 * so its inner faces render and are lit.
 */
using UnityEngine;
 
[RequireComponent (typeof (MeshFilter))]
public class ReverseNormals : MonoBehaviour 
{
	void  Start ()
	{
		MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		if (filter != null) 
		{
			Mesh mesh = filter.mesh;
			// Normals
			Vector3[] normals = mesh.normals;
			
        		    for (int i=0;i<normals.Length;i++)
				normals[i] = -normals[i];
		   
			
			mesh.normals = normals;
			// Triangles
			for (int m=0;m<mesh.subMeshCount;m++)
			{
           			int[] triangles = mesh.GetTriangles(m);
            			for (int i=0;i<triangles.Length;i+=3) 
				{
                			// Swapping the first two indices of each triangle flips its winding,
                			// which decides which side is the front face for culling.
                			int temp = triangles[i + 0];
               				 triangles[i + 0] = triangles[i + 1];
                			triangles[i + 1] = temp;
            			}
            			mesh.SetTriangles(triangles, m);
        		}
		}
	}
}
