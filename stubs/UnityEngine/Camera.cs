// Stand-in for Unity's Camera (UnityEngine): projection maths between the screen and the world; nothing is drawn
using System.Linq;

namespace UnityEngine
{
	// Looks along its transform's forward (+z); screen pixels start at the bottom-left and span Screen.width x Screen.height.
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main { get { return Engine.Active<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }

		public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		// Half extents of the view at distance z in front of the camera.
		Vector2 HalfExtent(float z)
		{
			float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		// Screen point (pixels, z = distance along forward) to camera space.
		Vector3 ScreenToLocal(Vector3 p)
		{
			Vector2 e = HalfExtent(p.z);
			float nx = Screen.width > 0 ? p.x / Screen.width * 2f - 1f : 0f;
			float ny = Screen.height > 0 ? p.y / Screen.height * 2f - 1f : 0f;
			return new Vector3(nx * e.x, ny * e.y, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			return t.position + t.rotation * ScreenToLocal(position);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 c = Quaternion.Inverse(t.rotation) * (position - t.position);
			Vector2 e = HalfExtent(c.z);
			return new Vector3((c.x / e.x + 1f) * 0.5f * Screen.width, (c.y / e.y + 1f) * 0.5f * Screen.height, c.z);
		}

		// Starts on the near plane: from the eye through the pixel (perspective) or straight ahead (orthographic).
		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? t.forward : (origin - t.position).normalized;
			return new Ray(origin, dir);
		}
	}
}
