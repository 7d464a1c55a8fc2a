// Stand-in for the Unity engine: renderers, meshes, particles, rigidbody and camera; nothing is drawn, values are held.
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];
		[System.NonSerialized] bool m_Instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { SetFirst(value, false); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; }
		}

		/// <summary>This renderer's own material: the shared one is copied on first use, as in Unity.</summary>
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					Material shared = sharedMaterial;
					SetFirst(shared != null ? new Material(shared) : new Material(Shader.Find("Standard")), true);
				}
				return m_Materials[0];
			}
			set { SetFirst(value, true); }
		}

		void SetFirst(Material value, bool instanced)
		{
			if (m_Materials.Length == 0)
				m_Materials = new Material[1];
			m_Materials[0] = value;
			m_Instanced = instanced;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}

	public class ParticleSystem : Component
	{
		float m_Duration = 5f;

		public float duration { get { return m_Duration; } }
		public void Play() { }
		public void Play(bool withChildren) { }
		public void Stop() { }
		public void Clear() { }
	}

	public class Rigidbody : Component
	{
		bool m_IsKinematic;
		bool m_DetectCollisions = true;

		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool detectCollisions { get { return m_DetectCollisions; } set { m_DetectCollisions = value; } }
		public Vector3 angularVelocity { get; set; }
		/// <summary>
		/// The force is dropped here; Unity adds it to the body's motion at the next physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { }
	}

	/// <summary>A camera renders nothing headless; screen and world space are taken as one (pixels = units).</summary>
	public class Camera : Behaviour
	{
		float m_FieldOfView = 60f;
		int m_CullingMask = -1;
		CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		Color m_BackgroundColor;
		RenderTexture m_TargetTexture;

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
		public int pixelWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
		public int pixelHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 WorldToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }
		/// <summary>
		/// Draws nothing here, so a targetTexture keeps its old contents; Unity renders the
		/// camera's view into it.
		/// </summary>
		public void Render() { }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static Material skybox { get; set; }
	}

	/// <summary>Gizmos are drawn only in the editor; here they keep their settings and draw nothing.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public class CanvasGroup : Behaviour
	{
		float m_Alpha = 1f;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
	}
}
