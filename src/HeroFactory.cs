/*
 * Builds hero views from prefabs: GetHeroPrefab resolves a model id through Resources, then an
 * asset bundle, then the generic hero prefab, and GetHero instantiates the result and adds a
 * HeroView with the shared animator and default animation data. One dummy model id is drawn at
 * initialization and redrawn on request.
 */
using UnityEngine;

public class HeroFactory : MonoBehaviorSingleton<HeroFactory>
{
    public RuntimeAnimatorController baseAnimatorController;
    public AvatarAnimationData defaultAnimationData;
    public GameObject genericHeroPrefab;


    private string dummyModelId;
    /// <summary>
    /// The avatar id "dummy-blue" is shown with one of these, picked at random.
    /// </summary>
    private string[] DUMMY_HERO_MODEL_IDS = new string[] { "Dummy/Dummy_Blue", "Dummy/Dummy_Frank", "Dummy/Dummy_Violet" };

    protected override void Initialize()
    {
        this.dummyModelId = GetRandomDummyModelID();
    }


    public void RandomizeDummyId()
    {
        this.dummyModelId = GetRandomDummyModelID();
    }


    private string GetRandomDummyModelID()
    {
        return DUMMY_HERO_MODEL_IDS[Random.Range(0, DUMMY_HERO_MODEL_IDS.Length)];
    }

    public HeroView GetHero(string modelId, string avatarId)
    {
        var prefab = GetHeroPrefab(modelId, avatarId, true);
        if (prefab)
        {
            var obj = GameObject.Instantiate(prefab);
            obj.name = prefab.name;

            var heroView = obj.AddComponent<HeroView>();
            heroView.InitAnimations(baseAnimatorController, defaultAnimationData);
            // Marks views built from the generic fallback prefab.
            heroView.SetIsGenericView(prefab == genericHeroPrefab);

            return heroView;
        }
        else
        {
            Debug.LogWarning("Hero not found: " + modelId);
            return null;
        }
    }

    public HeroView GetHeroPreview(HeroData heroData)
    {
        var view = GetHero(heroData.Parameters.Model, heroData.AvatarId);
        if (view)
            view.InitPreview(heroData);
        return view;
    }

    public GameObject GetHeroPrefab(string modelId, string avatarId, bool returnGenericIfNotFound)
    {
        if (avatarId == "dummy-blue")
            modelId = dummyModelId;
        
        GameObject prefab = Resources.Load<GameObject>("Characters/" + modelId);
        if (prefab)
            return prefab;
        
        // Asset bundles are tried only for ids with exactly one '/', passing the two parts to
        // AssetBundlesManager.GetPrefab.
        string[] split = modelId.Split('/');
        if (split.Length == 2)
            prefab = MonoBehaviorSingleton<AssetBundlesManager>.Instance.GetPrefab(split[0], split[1]);
        
        if (!prefab)
            prefab = genericHeroPrefab;
        
        return prefab;
    }
}
