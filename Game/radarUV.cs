/*
 * Places a mesh's UVs onto one cell of a square texture atlas that has numRowsCols cells per side.
 * Awake applies the inspector's cell choice before the first frame, and setUV can be called later
 * to change it.
 */
using UnityEngine;

public class radarUV : MonoBehaviour {
	
	
	public float  xOffset = 0;
	public float yOffset = 0;
	
	public int numRowsCols = 2;
	public int atlasXCol = 1;
	public int atlasYRow = 2;
	
	private Vector2[] meshUV;	// the mesh's own UVs, read at the first setUV
	
	void Awake() {
		setUV(atlasXCol, atlasYRow);
	}
	
	/// <summary>
	/// Columns count from the left and rows from the top, both starting at 1. With numRowsCols 2,
	/// column 1 and row 2 give offsets 0 and 0, the bottom-left cell. A zero argument keeps that
	/// axis's current offset. Each of the mesh's own UVs is shrunk by numRowsCols and then shifted by
	/// the offsets.
	/// </summary>
	public void setUV(int XCol , int YRow) {
		
		if(XCol != 0) {
			xOffset = ((1f/numRowsCols) * (XCol - 1) * 1);
		}	
		if(YRow != 0) {
			// The row is flipped because UV v grows upward. With 2 cells per side, row 1 gives
			// (2-1)/2 = 0.5, the top half.
			yOffset = ((1f/numRowsCols) * (numRowsCols - YRow) * 1);
		}
		
		Vector2[] atlasCordinates = new Vector2[GetComponent<MeshFilter>().mesh.vertices.Length];
		if(meshUV == null) meshUV = GetComponent<MeshFilter>().mesh.uv;
		atlasCordinates = (Vector2[])meshUV.Clone();
		for(int i =0; i < atlasCordinates.Length; i++) {
			atlasCordinates[i] = new Vector2(
				atlasCordinates[i].x / numRowsCols + xOffset,
				atlasCordinates[i].y / numRowsCols + yOffset);
		}
		GetComponent<MeshFilter>().mesh.uv = atlasCordinates;
		
	}
}
