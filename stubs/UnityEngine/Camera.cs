// Part of the Unity engine stand-in: Camera (projection as Unity does it with the camera's transform; Render only counts).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_aspect = -1f;
		public float fieldOfView = 60f, nearClipPlane = 0.3f, orthographicSize = 5f;
		public bool orthographic;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		/// <summary>Host side: how many times Render() was called.</summary>
		public int renderCount;

		/// <summary>The first enabled camera tagged "MainCamera", else null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public float pixelWidth { get { return (targetTexture != null ? targetTexture.width : Screen.width) * rect.width; } }
		public float pixelHeight { get { return (targetTexture != null ? targetTexture.height : Screen.height) * rect.height; } }
		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, pixelWidth, pixelHeight);
			}
		}
		public float aspect { get { return m_aspect > 0f ? m_aspect : pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } set { m_aspect = value; } }
		public void Render() { renderCount++; if (targetTexture != null) targetTexture.Create(); }

		// Half extents of the view at distance 1 (perspective) or in world units (orthographic).
		Vector2 HalfView()
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		/// <summary>x and y from 0 to 1 across the view (bottom left is 0,0), z the distance along the camera's forward.</summary>
		public Vector3 WorldToViewportPoint(Vector3 _position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (_position - transform.position);
			Vector2 half = HalfView();
			float w = orthographic ? 1f : p.z;
			return new Vector3((p.x / (half.x * w) + 1f) * 0.5f, (p.y / (half.y * w) + 1f) * 0.5f, p.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 _position)
		{
			Vector2 half = HalfView();
			float w = orthographic ? 1f : _position.z;
			var p = new Vector3((_position.x * 2f - 1f) * half.x * w, (_position.y * 2f - 1f) * half.y * w, _position.z);
			return transform.position + transform.rotation * p;
		}
		public Vector3 ScreenToViewportPoint(Vector3 _position)
		{
			Rect r = pixelRect;
			return new Vector3((_position.x - r.x) / r.width, (_position.y - r.y) / r.height, _position.z);
		}
		public Ray ViewportPointToRay(Vector3 _position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(_position.x, _position.y, nearClipPlane));
			return new Ray(near, orthographic ? transform.forward : near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 _position) { return ViewportPointToRay(ScreenToViewportPoint(_position)); }
	}
}
