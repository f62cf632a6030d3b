// Stand-in for Unity's rendering (UnityEngine): keeps state only, nothing is drawn
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material source)
		{
			name = source.name; color = source.color; mainTexture = source.mainTexture;
		}
	}

	public class Renderer : Behaviour
	{
		public Material sharedMaterial;
		bool ownMaterial;

		// Like Unity, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!ownMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}

		protected internal override void OnClone() { ownMaterial = false; }
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		List<int[]> subs = new List<int[]> { new int[0] };

		// The arrays come and go as copies, as in Unity.
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public int[] triangles
		{
			get { return subs.SelectMany(s => s).ToArray(); }
			set { subs = new List<int[]> { (int[])value.Clone() }; }
		}
		public int subMeshCount
		{
			get { return subs.Count; }
		}
		public int[] GetTriangles(int submesh) { return (int[])subs[submesh].Clone(); }
		public void SetTriangles(int[] triangles, int submesh) { subs[submesh] = (int[])triangles.Clone(); }

		internal Mesh Copy()
		{
			return new Mesh { name = name, verts = verts, norms = norms, uvs = uvs, subs = subs.ToList() };
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		bool ownMesh;

		// Like Unity, the first read gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (!ownMesh && sharedMesh != null) { sharedMesh = sharedMesh.Copy(); ownMesh = true; }
				return sharedMesh;
			}
		}

		protected internal override void OnClone() { ownMesh = false; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode;
		public static Color fogColor;
		public static float fogDensity, fogStartDistance, fogEndDistance;
		public static Color ambientLight;

		static RenderSettings() { Defaults(); Engine.Resetting += Defaults; }

		static void Defaults()
		{
			fog = false; fogMode = FogMode.ExponentialSquared; fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogDensity = 0.01f; fogStartDistance = 0f; fogEndDistance = 300f; ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		}
	}

	public class Terrain : Behaviour
	{
		public float detailObjectDensity = 1f;

		// The first enabled terrain on an active scene object.
		public static Terrain activeTerrain { get { return Engine.Active<Terrain>().FirstOrDefault(); } }
	}

	// Editor drawing aids: nothing to draw here.
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
