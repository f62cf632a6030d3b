/*
 * Maps the mesh's UVs into one tile of a grid texture atlas at start.
 */
using UnityEngine;

public class MeshUV_CS : MonoBehaviour 
{
	public float xOffset;
	public float yOffset;
	public int atlasXCol;
	public int atlasYRow;
	
	public int numxCols =8;
	public int numyRows=8;
	
	// Use this for initialization
	void  Start ()
	{
		float xCol = 1.0f/numxCols;
		float yRow = 1.0f/numyRows;
		
		xOffset = xCol*(atlasXCol-1);
		// Columns count from the left and rows from the top, both from 1: on an 8x8 grid, column
		// 3, row 2 gives offsets 0.25 and 0.75.
		yOffset = yRow * (numyRows - atlasYRow);

		MeshFilter mf = gameObject.GetComponent<MeshFilter>();
		
		
		
		Vector2[] theUVs = mf.mesh.uv;
        
		for(int i=0;i<theUVs.Length;i++)
		{
			theUVs[i] = new Vector2( theUVs[i].x/numxCols + xOffset , theUVs[i].y/numyRows + yOffset);
			mf.mesh.uv = theUVs;
		}
	}
	
}
