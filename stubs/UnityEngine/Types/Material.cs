// Stand-in for the Unity engine: Shader and Material (a material holds the property values set on it).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		public static int PropertyToID(string name)
		{
			int id;
			if (!ids.TryGetValue(name, out id))
				ids[name] = id = ids.Count + 1;
			return id;
		}

		/// <summary>The player's shaders are built in, so every name finds one.</summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!shaders.TryGetValue(name, out shader))
				shaders[name] = shader = new Shader { name = name };
			return shader;
		}

		/// <summary>
		/// The value is dropped here; Unity keeps it as a global shader property for materials to
		/// read.
		/// </summary>
		public static void SetGlobalVector(int nameID, Vector4 value) { }
		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		Dictionary<int, object> m_Properties = new Dictionary<int, object>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			shaderKeywords = (string[])source.shaderKeywords.Clone();
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public string[] shaderKeywords { get; set; } = new string[0];

		public Color color { get { return GetColor(Shader.PropertyToID("_Color")); } set { SetColor(Shader.PropertyToID("_Color"), value); } }
		public Texture mainTexture { get { return GetTexture(Shader.PropertyToID("_MainTex")); } set { SetTexture(Shader.PropertyToID("_MainTex"), value); } }

		public void CopyPropertiesFromMaterial(Material mat) { m_Properties = new Dictionary<int, object>(mat.m_Properties); }

		/// <summary>Whether a value is held for the property (headless, there is no shader to ask).</summary>
		public bool HasProperty(int nameID) { return m_Properties.ContainsKey(nameID); }
		public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }

		public void SetColor(int nameID, Color value) { m_Properties[nameID] = value; }
		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
		public Color GetColor(int nameID) { return Get<Color>(nameID); }
		public void SetFloat(int nameID, float value) { m_Properties[nameID] = value; }
		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public void SetTexture(int nameID, Texture value) { m_Properties[nameID] = value; }
		public Texture GetTexture(int nameID) { return Get<Texture>(nameID); }
		public void SetMatrix(string name, Matrix4x4 value) { m_Properties[Shader.PropertyToID(name)] = value; }
		public void SetTextureOffset(string name, Vector2 value) { m_Properties[Shader.PropertyToID(name + "_Offset")] = value; }
		public void SetTextureScale(string name, Vector2 value) { m_Properties[Shader.PropertyToID(name + "_Scale")] = value; }

		T Get<T>(int nameID)
		{
			object value;
			return m_Properties.TryGetValue(nameID, out value) && value is T ? (T)value : default(T);
		}
	}
}
