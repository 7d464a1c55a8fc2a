/*
 * Caches shader property IDs and Shader references in one singleton so that other code can set
 * material values without string lookups or repeated Shader.Find calls. Initialize fills all of
 * these, and Update relies on that because it pushes the _Bounded_Time global using the cached ID.
 * Update advances four time channels at different speeds every frame and wraps them so shaders get
 * small, precise values. The class also maps faction names to awaken edge colours from an
 * inspector array. For asset bundle builds, it re-resolves a renderer's material shaders by name.
 */
using UnityEngine;

//阵营颜色？ 
[System.Serializable]
public class AwakenEdgeColor
{
	/// <summary>
	/// Compared with == in GetAwakenEdgeColorForFaction, so the match is exact and case-sensitive.
	/// </summary>
	public string faction;
	//阵营颜色 
    public Color color;
}

public class MaterialConstants : MonoBehaviorSingleton<MaterialConstants>
{
	public Texture ShinyTexture;
	public Texture AwakenDetailTexture;
	public AwakenEdgeColor[] edges;
	/// <summary>
	/// These are property IDs from Shader.PropertyToID, set in Initialize. They are not serialized,
	/// so they are 0 until Initialize has run.
	/// </summary>
	[System.NonSerialized] [HideInInspector] public int INTENSITY;
	[System.NonSerialized] [HideInInspector] public int THRESHOLD;
	[System.NonSerialized] public int DIRECTION;
	[System.NonSerialized] [HideInInspector] public int SATURATION;
	[System.NonSerialized] [HideInInspector] public int ALPHA;
	[System.NonSerialized] [HideInInspector] public int DISPLACEMENT_AXIS;
	[System.NonSerialized] [HideInInspector] public int PASSTHROUGH_COLOR;
	[System.NonSerialized] [HideInInspector] public int TINT_COLOR;
	[System.NonSerialized] [HideInInspector] public int SKIN_COLOR;
	[System.NonSerialized] [HideInInspector] public int ADDITIVE_COLOR;
	[System.NonSerialized] [HideInInspector] public int COLOR;
	[System.NonSerialized] [HideInInspector] public int MORPH;
	[System.NonSerialized] [HideInInspector] public int INCANDESCENT_COLOR;
	[System.NonSerialized] [HideInInspector] public int FACTION_COLOR;
	[System.NonSerialized] [HideInInspector] public int SPHERE_MAP;
	[System.NonSerialized] [HideInInspector] public int DETAIL_TEX;
	[System.NonSerialized] [HideInInspector] public int SHINY_TEX;
	[System.NonSerialized] [HideInInspector] public Shader HeroGrayShader;
	[System.NonSerialized] [HideInInspector] public Shader HeroShader;
	[System.NonSerialized] [HideInInspector] public Shader HeroShaderAwaken;
	[System.NonSerialized] [HideInInspector] public Shader HeroJellyShader;
	[System.NonSerialized] [HideInInspector] public Shader HeroDummyShader;
	[System.NonSerialized] [HideInInspector] public Shader HeroShinyShader;
	[System.NonSerialized] [HideInInspector] public Shader HeroShinyShaderAwaken;
	[System.NonSerialized] [HideInInspector] private int BOUNDED_TIME;
    /// <summary>
    /// 饱和度阈值
    /// </summary>
    [System.NonSerialized] [HideInInspector] public int SATURATION_THRESHOLD;
	/// <summary>
	/// Channels x, y, z and w advance at 1/20, 1, 2 and 3 times unscaled time. Each one wraps
	/// independently.
	/// </summary>
	private Vector4 boundedTime = new Vector4();
	private float unboundedTime = 60 * 60 * 1000;
	public static float UI_TRANSITION_THRESHOLD_MIN = -1f;

	public void Update ()
	{
		// Unscaled delta keeps the animation running while Time.timeScale is 0. Mathf.Repeat keeps
		// each channel in [0, 600): for example, y at 599.9 plus a 0.2 s frame gives 600.1, which
		// wraps to 0.1.
		const float BOUNDARY = 600f;
		boundedTime.x += Time.unscaledDeltaTime / 20f;
		boundedTime.y += Time.unscaledDeltaTime;
		boundedTime.z += Time.unscaledDeltaTime * 2f;
		boundedTime.w += Time.unscaledDeltaTime * 3f;

		boundedTime.x = Mathf.Repeat (boundedTime.x, BOUNDARY);
		boundedTime.y = Mathf.Repeat (boundedTime.y, BOUNDARY);
		boundedTime.z = Mathf.Repeat (boundedTime.z, BOUNDARY);
		boundedTime.w = Mathf.Repeat (boundedTime.w, BOUNDARY);

		unboundedTime += Time.unscaledDeltaTime;

		// This is a global vector, so every shader that reads _Bounded_Time sees the same clock.
		Shader.SetGlobalVector (BOUNDED_TIME, boundedTime);
	}

	protected override void Initialize ()
	{
		COLOR = Shader.PropertyToID ("_Color");
		ALPHA = Shader.PropertyToID ("_Alpha");
		TINT_COLOR = Shader.PropertyToID ("_TintColor");
		SKIN_COLOR = Shader.PropertyToID ("_SkinColor");
		ADDITIVE_COLOR = Shader.PropertyToID ("_AdditiveColor");
		PASSTHROUGH_COLOR = Shader.PropertyToID ("_PassthroughColor");
		DISPLACEMENT_AXIS = Shader.PropertyToID ("_DisplacementAxis");
		INTENSITY = Shader.PropertyToID ("_Intensity");
		THRESHOLD = Shader.PropertyToID ("_Threshold");
		DIRECTION = Shader.PropertyToID ("_Direction");
		SATURATION = Shader.PropertyToID ("_Saturation");
		INCANDESCENT_COLOR = Shader.PropertyToID ("_IncandescentColor");
		FACTION_COLOR = Shader.PropertyToID ("_FactionColor");
		MORPH = Shader.PropertyToID ("_Morph");
		SPHERE_MAP = Shader.PropertyToID ("_SphereMap");
		SHINY_TEX = Shader.PropertyToID ("_ShinyTex");
		DETAIL_TEX = Shader.PropertyToID ("_DetailTex");
		SATURATION_THRESHOLD = Shader.PropertyToID ("_SaturationThreshold");
		BOUNDED_TIME = Shader.PropertyToID ("_Bounded_Time");

		// Each Shader.Find returns null if that shader is not included in the build, so these
		// fields may be null.
		HeroGrayShader = Shader.Find ("Unlit/Texture");
		HeroShader = Shader.Find ("Plunderous/Character");
		HeroShaderAwaken = Shader.Find ("Plunderous/CharacterAwaken");
		HeroJellyShader = Shader.Find ("Plunderous/CharacterJelly");
		HeroShinyShader = Shader.Find ("Plunderous/CharacterShiny");
		HeroShinyShaderAwaken = Shader.Find ("Plunderous/CharacterShinyAwaken");
		HeroDummyShader = Shader.Find ("Plunderous/CharacterDummy");
	}

	public Color GetAwakenEdgeColorForFaction (string faction)
	{
		// Linear scan in array order, so with duplicate faction entries the first one wins. The
		// edges array must be assigned or Length throws.
		for (int i = 0; i < edges.Length; i++)
		{
			if (edges[i].faction == faction)
			{
				return edges[i].color;
			}
		}

        //如果没有默认黑色
		return Color.black;
	}

	public void RefreshRendererMaterial (Renderer r)
	{
		// asset bundle manager does not automatically refresh shaders
        //编辑器模式下是否使用ab资源
		if (Application.isEditor && !MonoBehaviorSingleton<AssetBundlesManager>.Instance.useAssetBundlesInEditor)
		{
			return;
		}

		// These are shared materials, so changing a shader here affects every renderer using the
		// same material.
		Material[] mats = r.sharedMaterials;
		if (mats != null)
		{
			for (var i = 0; i < mats.Length; i++)
			{
				if (mats[i] != null && mats[i].shader != null)
				{
					string shaderName = mats[i].shader.name;
                    //重新查找shader
					Shader newShader = Shader.Find (shaderName);
					if (newShader != null)
					{
						mats[i].shader = newShader;
					}
				}
			}
		}
	}
}
