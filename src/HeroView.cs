/*
 * Drives the on-screen side of one hero in a turn-based battle. It builds a per-hero animator
 * override controller and reads each state's timing (attack, move and return times) from animation
 * events. It gives the model's renderers hero-specific material instances and responds to
 * EntityView state hooks with animator triggers, camera moves, colour dimming, effects and sounds.
 * Awake must run before InitAnimations, because that method needs the cached animator.
 * InitAnimations must run before GetStateAnimationInfo, which reads the timing data it builds.
 * Battle views are set up through OnInit, while UI previews use InitPreview, which also turns on
 * the random idle-attitude loop in OnUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroView : EntityView
{
    /// <summary>
    /// Volumes passed to SoundProp. Which one a sound gets depends on the entity's team, as chosen
    /// in PlayDeathSound, PlaySkillSound and OnTargetAttackedHit.
    /// </summary>
    private const int PLAYER_SOUNDS_VOLUME = 65;
    private const int ENEMY_SOUNDS_VOLUME = 45;

    /// <summary>
    /// Game speed set while a special skill camera is active. OnUpdateState puts it back to 1 when
    /// the skill animation ends.
    /// </summary>
    private const float SPECIAL_SKILL_SPEED_MULTIPLIER = 0.5f;

    /// <summary>
    /// Name looked up under the model by GetTransformToFollow. Cast effects and the mini-boss
    /// effect are bound to the transform it finds.
    /// </summary>
    public const string HIPS_BONE_NAME = "Character1_Hips";
    /// <summary>
    /// Child of the model used as the camera source for special skills. If it is absent,
    /// UseSpecialSkillCamera changes nothing.
    /// </summary>
    public const string SKILL_CAMERA_NAME = "SkillCamera";

    /// <summary>
    /// Values matched against AnimationEvent.stringParameter in
    /// BuildStateAnimationInfoFromAnimation. The two sound names are accepted but produce no
    /// timing, and any other value logs an error.
    /// </summary>
    public const string ANIMATION_EVENT_ATTACK_NAME = "attack";
    public const string ANIMATION_EVENT_MOVE_START_NAME = "moveStart";
    public const string ANIMATION_EVENT_MOVE_END_NAME = "moveEnd";
    public const string ANIMATION_EVENT_RETURN_START_NAME = "returnStart";
    public const string ANIMATION_EVENT_RETURN_END_NAME = "returnEnd";
    public const string ANIMATION_EVENT_DEATH_SOUND = "deathSound";
    public const string ANIMATION_EVENT_SKILL_SOUND = "skillSound";

    /// <summary>
    /// Target radius the reference melee distance assumes. The targets' real average radius minus
    /// this value shortens or lengthens the measured distance.
    /// </summary>
    public const float TARGET_DEFAULT_RADIUS = 0.5f;
    /// <summary>
    /// Distance, at scale 1, that a melee skill animation is taken to cover. It is the reference
    /// for useSkillMovePositionCorrection.
    /// </summary>
    public const float DEFAULT_USE_SKILL_ANIMATION_DISTANCE = 10f;

    /// <summary>
    /// Set only by InitPreview, so it stays null for views set up through OnInit.
    /// </summary>
    private HeroData hero;
    public HeroData Hero { get { return hero; } }

    private AvatarEntry avatarEntry;
    private bool isShiny;

    private Animator animator;
    public Animator Animator { get { return animator; } }
    private AnimatorOverrideController overrideController;

    /// <summary>
    /// Null until InitAnimations runs, so GetStateAnimationInfo depends on InitAnimations having
    /// been called.
    /// </summary>
    private HeroAnimationsInfo heroAnimationsInfo;
    /// <summary>
    /// Forward offset of the model, in the attack direction, reached at the end of a melee skill's
    /// move phase. OnEnterState computes it and OnUpdateState applies it each frame.
    /// </summary>
    private float useSkillMovePositionCorrection;

    /// <summary>
    /// True while this view owns the camera and has dimmed the other heroes. OnUpdateState uses it
    /// to undo all of that exactly once.
    /// </summary>
    private bool useSkillSpecialCamera;

    /// <summary>
    /// Model renderers with particle renderers removed. Their material instances receive the
    /// "_ColorT" value written by the colour tween.
    /// </summary>
    private Renderer[] renderers;

    /// <summary>
    /// Colour tween state: smoothColorT moves from smoothColorsFrom to smoothColorsTo over
    /// smoothColorsDuration seconds. OnUpdate advances it using smoothColorsTime.
    /// </summary>
    private bool smoothingColors;
    private float smoothColorsFrom;
    private float smoothColorsTo;
    private float smoothColorsTime;
    private float smoothColorsDuration;
    private float smoothColorT;

    /// <summary>
    /// Set by InitPreview. It enables the timed idle-attitude animations in OnUpdate.
    /// </summary>
    private bool preview;
    private CounterTimer attitudeTimer;

    /// <summary>
    /// Cast effect that OnUpdateState turns toward the targets during a melee skill. It is left
    /// null for projectile-bound effects so they are never rotated.
    /// </summary>
    private Transform castEffectTransform;

    private BlobShadow shadow;
    private HitFX hitFX;

    /// <summary>
    /// Makes GoDeath and the camera shake fire once, whether death starts in PreDying or Dying.
    /// Entering Reviving clears it.
    /// </summary>
    private bool goDeathPlayed;

    private int heroFrameCounter;

    private bool isGenericView;

    public bool IsGenericView { get { return isGenericView; } }

    /// <summary>
    /// Searches for HIPS_BONE_NAME under the model's transform and returns null when nothing
    /// matches.
    /// </summary>
    protected override Transform GetTransformToFollow()
    {
        return model.transform.FindChild(HIPS_BONE_NAME);
    }

    public void SetIsGenericView(bool isGeneric)
    {
        isGenericView = isGeneric;
    }

    /// <summary>
    /// Caches the model's Animator and attaches the animation-event receiver. Then it creates a
    /// blob shadow that tracks transformToFollow as base.Awake leaves it.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        if (model)
        {
            animator = model.GetComponent<Animator>();
            if (!animator) { Debug.LogError("Missing 'Animator'", model); }

            // Unity delivers animation events to components on the Animator's GameObject, which is
            // why the receiver goes on the model and not on this object.
            HeroViewAnimationEventsReceiver eventsReceiver = model.AddComponent<HeroViewAnimationEventsReceiver>();
            eventsReceiver.Initialize(this);
        }

        shadow = MonoBehaviorSingleton<EffectsFactory>.Instance.GetBlobShadow();
        shadow.Initialize(transformToFollow, transform, gameObject.layer);
    }

    /// <summary>
    /// Replaces the base controller's ten clips with the hero's own clips from info.animationData
    /// where they exist. It then records the timing of whichever clip will actually play. The
    /// animator must already be cached by Awake.
    /// </summary>
    public void InitAnimations(RuntimeAnimatorController baseAnimatorController, AvatarAnimationData defaultAnimationData)
    {
        // One pair per slot. Each maps the default clip to the hero clip, or to itself when the
        // hero has none, so every slot always resolves to some clip.
        AnimationClipPair[] clipsPairs = new AnimationClipPair[10];

        int counter = 0;
        clipsPairs[counter++] = BuildAnimationClipPair(defaultAnimationData.idle, info.animationData.idle);
        clipsPairs[counter++] = BuildAnimationClipPair(defaultAnimationData.idleAttitude, info.animationData.idleAttitude);
        clipsPairs[counter++] = BuildAnimationClipPair(defaultAnimationData.idleBattle, info.animationData.idleBattle);
        clipsPairs[counter++] = BuildAnimationClipPair(defaultAnimationData.death, info.animationData.death);
        clipsPairs[counter++] = BuildAnimationClipPair(defaultAnimationData.victory, info.animationData.victory);
        clipsPairs[counter++] = BuildAnimationClipPair(defaultAnimationData.hit, info.animationData.hit);
        clipsPairs[counter++] = BuildAnimationClipPair(defaultAnimationData.skillBasic, info.animationData.skillBasic);
        clipsPairs[counter++] = BuildAnimationClipPair(defaultAnimationData.skill1, info.animationData.skill1);
        clipsPairs[counter++] = BuildAnimationClipPair(defaultAnimationData.skill2, info.animationData.skill2);
        clipsPairs[counter++] = BuildAnimationClipPair(defaultAnimationData.skill3, info.animationData.skill3);

        // Wrapping baseAnimatorController keeps the shared state machine and trigger names while
        // the clips vary per hero.
        overrideController = new AnimatorOverrideController();
        overrideController.runtimeAnimatorController = baseAnimatorController;
        overrideController.clips = clipsPairs;

        animator.runtimeAnimatorController = overrideController;

        // the order is important for animation layers!

        // build animation info objects
        heroAnimationsInfo = new HeroAnimationsInfo();

        // IDLE
        heroAnimationsInfo.idle = BuildStateAnimationInfoFromAnimation(GetValidAnimationClip(defaultAnimationData.idle, info.animationData.idle));
        heroAnimationsInfo.idleAttitude = BuildStateAnimationInfoFromAnimation(GetValidAnimationClip(defaultAnimationData.idleAttitude, info.animationData.idleAttitude));
        heroAnimationsInfo.idleBattle = BuildStateAnimationInfoFromAnimation(GetValidAnimationClip(defaultAnimationData.idleBattle, info.animationData.idleBattle));
        // SPECIAL
        heroAnimationsInfo.death = BuildStateAnimationInfoFromAnimation(GetValidAnimationClip(defaultAnimationData.death, info.animationData.death));
        heroAnimationsInfo.victory = BuildStateAnimationInfoFromAnimation(GetValidAnimationClip(defaultAnimationData.victory, info.animationData.victory));
        heroAnimationsInfo.hit = BuildStateAnimationInfoFromAnimation(GetValidAnimationClip(defaultAnimationData.hit, info.animationData.hit));
        // SKILLS
        heroAnimationsInfo.skillBasic = BuildStateAnimationInfoFromAnimation(GetValidAnimationClip(defaultAnimationData.skillBasic, info.animationData.skillBasic));
        heroAnimationsInfo.skill1 = BuildStateAnimationInfoFromAnimation(GetValidAnimationClip(defaultAnimationData.skill1, info.animationData.skill1));
        heroAnimationsInfo.skill2 = BuildStateAnimationInfoFromAnimation(GetValidAnimationClip(defaultAnimationData.skill2, info.animationData.skill2));
        heroAnimationsInfo.skill3= BuildStateAnimationInfoFromAnimation(GetValidAnimationClip(defaultAnimationData.skill3, info.animationData.skill3));
    }

    /// <summary>
    /// Prefers the hero clip and otherwise uses the default. This matches BuildAnimationClipPair,
    /// so the timings read here come from the clip that actually plays.
    /// </summary>
    private static AnimationClip GetValidAnimationClip(AnimationClip originalClip, AnimationClip overrideClip)
    {
        if (overrideClip) { return overrideClip; }
        return originalClip;
    }

    /// <summary>
    /// An unset override maps the default clip onto itself, leaving that slot on its default
    /// animation.
    /// </summary>
    private static AnimationClipPair BuildAnimationClipPair(AnimationClip originalClip, AnimationClip overrideClip)
    {
        AnimationClipPair pair = new AnimationClipPair();
        pair.originalClip = originalClip;
        if (overrideClip)
        {
            pair.overrideClip = overrideClip;
        }
        else
        {
            pair.overrideClip = originalClip;
        }

        return pair;
    }

    /// <summary>
    /// Scratch list shared by all calls. It is cleared at the start of each call and copied out
    /// with ToArray, so no result keeps a reference to it.
    /// </summary>
    static List<float> tmpAttackTimes = new List<float>();
    /// <summary>
    /// Starts from defaults: move runs from 0 to the clip length, and return start and end both sit
    /// at the length, meaning no return phase. Matching events then overwrite these values.
    /// Example: a 2 s clip with no events gives moveStart 0, moveEnd 2, returnStart and returnEnd
    /// 2, and attackTimes [1].
    /// </summary>
    private static EntityViewStateAnimationInfo BuildStateAnimationInfoFromAnimation(AnimationClip animationClip)
    {
        EntityViewStateAnimationInfo info = new EntityViewStateAnimationInfo();
        info.length = animationClip.length;

        tmpAttackTimes.Clear();
        info.moveStartTime = 0;
        info.moveEndTime = info.length;
        info.returnStartTime = info.length;
        info.returnEndTime = info.length;
        
        AnimationEvent[] events = animationClip.events;
        for (int i = 0; i < events.Length; i++)
        {
            // Events are told apart by their string parameter, not by their function name. A later
            // event with the same name overwrites an earlier one, except attack events, which
            // accumulate.
            switch (events[i].stringParameter)
            {
                case ANIMATION_EVENT_ATTACK_NAME:
                    tmpAttackTimes.Add(events[i].time);
                    break;
                case ANIMATION_EVENT_MOVE_START_NAME:
                    info.moveStartTime = events[i].time;
                    break;
                case ANIMATION_EVENT_MOVE_END_NAME:
                    info.moveEndTime = events[i].time;
                    break;
                case ANIMATION_EVENT_RETURN_START_NAME:
                    info.returnStartTime = events[i].time;
                    break;
                case ANIMATION_EVENT_RETURN_END_NAME:
                    info.returnEndTime = events[i].time;
                    break;
                case ANIMATION_EVENT_DEATH_SOUND:
                case ANIMATION_EVENT_SKILL_SOUND:
                    break;
                default:
                    Debug.LogError("Unknown string parameter " + events[i].stringParameter + " in animation " + animationClip.name, animationClip);
                    break;
            }
        }

        // A clip with no attack events still gets one attack time, at its midpoint. For example, a
        // 1.6 s clip hits at 0.8 s.
        if (tmpAttackTimes.Count == 0)
        {
            tmpAttackTimes.Add(info.length / 2f);
        }

        info.attackTimes = tmpAttackTimes.ToArray();

        return info;
    }

    public void ShowIdleAttitude()
    {
        SetAnimatorTrigger("GoIdleAttitude");
    }

    private void SetAnimatorTrigger(string name)
    {
        animator.SetTrigger(name);
    }

    /// <summary>
    /// Picks the timing info for the current state. Idle uses idleBattle, Spawning and Reviving use
    /// idle, and any state or skill type without a case also falls back to idle.
    /// </summary>
    protected override EntityViewStateAnimationInfo GetStateAnimationInfo()
    {
        EntityViewStateAnimationInfo info = null;

        switch (state)
        {
            case EntityViewState.Idle:
                info = heroAnimationsInfo.idleBattle;
                break;
            case EntityViewState.UsingSkill:
                // Only the four listed animation types set info. Any other type leaves it null and
                // ends up on idle.
                switch (usingSkillData.animationType)
                {
                    case SkillAnimationType.Basic:
                        info = heroAnimationsInfo.skillBasic;
                        break;
                    case SkillAnimationType.Skill1:
                        info = heroAnimationsInfo.skill1;
                        break;
                    case SkillAnimationType.Skill2:
                        info = heroAnimationsInfo.skill2;
                        break;
                    case SkillAnimationType.Skill3:
                        info = heroAnimationsInfo.skill3;
                        break;
                }
                break;
            case EntityViewState.Dying:
                info = heroAnimationsInfo.death;
                break;
            case EntityViewState.Spawning:
                info = heroAnimationsInfo.idle;
                break;
            case EntityViewState.Reviving:
                info = heroAnimationsInfo.idle;
                break;
        }

        if (info == null)
        {
            info = heroAnimationsInfo.idle;
        }

        return info;
    }

    /// <summary>
    /// Battle setup. The avatar entry comes from the master list by Entity.AvatarId. Gradients and
    /// renderers are set up before the animator's culling mode is changed.
    /// </summary>
    protected override void OnInit()
    {
        avatarEntry = MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(Entity.AvatarId);
        isShiny = Entity.IsShiny;

        InitializeGradients();
        InitializeRenderers();

        if (animator)
        {
            // AlwaysAnimate keeps the animator updating while off screen, so its animation keeps
            // advancing in battle even when the camera looks away.
            animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        }

        // Mini-bosses get a faction-specific effect attached to the hips.
        if (Entity.Type == TurnBattleSimulation.EntityType.MiniBoss)
        {
            PoolableParticles miniBossEffect = MonoBehaviorSingleton<EffectsFactory>.Instance.GetMiniBossEffect(Entity.FactionEntry);
            if (miniBossEffect)
            {
                // Parenting without keeping world position, then zeroing the local position,
                // places the effect exactly on the bone so it moves with it.
                miniBossEffect.transform.SetParent(GetTransformToFollow(), false);
                miniBossEffect.transform.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Preview setup. It reads avatar data and the shiny flag from the given HeroData and passes
    /// the preview flag so UI-disabled parts are hidden. CullCompletely lets the animator stop
    /// entirely when off screen.
    /// </summary>
    public void InitPreview(HeroData hero)
    {
        avatarEntry = hero.Parameters;
        isShiny = hero.Shiny;

        this.hero = hero;

        preview = true;

        InitializeGradients();
        InitializeRenderers(true);

        if (animator)
        {
            animator.cullingMode = AnimatorCullingMode.CullCompletely;
        }
    }

    /// <summary>
    /// Gathers the model's renderers and drops the particle renderers, so only meshes get hero
    /// materials and colour tweening. It then resets "_ColorT" to 0 on each one.
    /// </summary>
    void InitializeRenderers(bool preview = false)
    {
        List<Renderer> someRenderers = new List<Renderer>();

        if (model)
        {
            model.GetComponentsInChildren<Renderer>(someRenderers);
        }

        ParticleSystemRenderer[] particlesTmp = model.GetComponentsInChildren<ParticleSystemRenderer>();
        for (int i = 0; i < particlesTmp.Length; i++)
        {
            someRenderers.Remove(particlesTmp[i]);
        }

        // remove renderers that don't need to be shown on the hero preview
        if (preview)
        {
            // Parts marked disableOnUI are deactivated, but their renderers were already collected
            // above, so they still get hero materials.
            HeroMeshRendererInfo[] renderersInfoArray = model.GetComponentsInChildren<HeroMeshRendererInfo>();
            for (int i = 0; i < renderersInfoArray.Length; i++)
            {
                if (renderersInfoArray[i].disableOnUI) { renderersInfoArray[i].gameObject.SetActive(false); }
            }
        }

        renderers = someRenderers.ToArray();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.SetFloat("_ColorT", 0);
        }
        smoothColorT = 0;

        // Must come after renderers is assigned, because InitializeMaterials walks that array.
        InitializeMaterials();
    }

    /// <summary>
    /// Renderers not marked ignore get a new hero material and join the list handed to HitFX.
    /// Ignored ones only have their material refreshed by MaterialConstants. HitFX is created only
    /// on the first call, so later calls do not change its material list.
    /// </summary>
    void InitializeMaterials()
    {
        List<Material> materials = new List<Material>();
        for (int i = 0; i < renderers.Length; i++)
        {
            HeroMeshRendererInfo heroRendererInfo = renderers[i].GetComponent<HeroMeshRendererInfo>();
            if (!heroRendererInfo || !heroRendererInfo.ignore)
            {
                renderers[i].material = GetMaterialForHero(renderers[i]);
                materials.Add(renderers[i].material);
            }
            else
            {
                MonoBehaviorSingleton<MaterialConstants>.Instance.RefreshRendererMaterial(renderers[i]);
            }
        }

        if (hitFX == null)
        {
            hitFX = gameObject.AddComponent<HitFX>();
            hitFX.Initialize(materials.ToArray());
        }

        // Particle materials are refreshed separately because the particle renderers were excluded
        // from renderers.
        RefreshParticleShaders();
    }

    /// <summary>
    /// Maps the character's shader type to a hero shader. Unmatched types fall back to the standard
    /// hero shader.
    /// </summary>
    Shader GetShaderForCharacter()
    {
        switch (info.shaderType)
        {
            case CharacterShaderType.Standard:
                return MonoBehaviorSingleton<MaterialConstants>.Instance.HeroShader;
            case CharacterShaderType.Jelly:
                return MonoBehaviorSingleton<MaterialConstants>.Instance.HeroJellyShader;
            case CharacterShaderType.Dummy:
                return MonoBehaviorSingleton<MaterialConstants>.Instance.HeroDummyShader;
        }
        return MonoBehaviorSingleton<MaterialConstants>.Instance.HeroShader;
    }

    /// <summary>
    /// Only Standard has a distinct awakened shader. Jelly and Dummy return the same shaders as in
    /// GetShaderForCharacter.
    /// </summary>
    Shader GetShaderForAwakenedCharacter()
    {
        switch (info.shaderType)
        {
            case CharacterShaderType.Standard:
                return MonoBehaviorSingleton<MaterialConstants>.Instance.HeroShaderAwaken;
            case CharacterShaderType.Jelly:
                return MonoBehaviorSingleton<MaterialConstants>.Instance.HeroJellyShader;
            case CharacterShaderType.Dummy:
                return MonoBehaviorSingleton<MaterialConstants>.Instance.HeroDummyShader;
        }
        return MonoBehaviorSingleton<MaterialConstants>.Instance.HeroShader;
    }

    /// <summary>
    /// Searches from this view's root rather than from the model, so particle renderers anywhere
    /// under the view are refreshed.
    /// </summary>
    private void RefreshParticleShaders()
    {
        ParticleSystemRenderer[] particles = GetComponentsInChildren<ParticleSystemRenderer>();
        for (int i = 0; i < particles.Length; i++)
        {
            MonoBehaviorSingleton<MaterialConstants>.Instance.RefreshRendererMaterial(particles[i]);
        }
    }

    /// <summary>
    /// Shader choice works like this: awakened and shiny uses the shiny awakened shader; awakened
    /// alone uses the awakened shader for the type; shiny alone uses the shiny shader; anything
    /// else, including a missing avatarEntry, uses the type's standard shader. A fresh material is
    /// created for each renderer, so renderers never share tweened values.
    /// </summary>
    Material GetMaterialForHero(Renderer r)
    {
        Material material = null;
        if (avatarEntry != null)
        {
            if (avatarEntry.IsAwaken)
            {
                if (isShiny)
                {
                    material = new Material(MonoBehaviorSingleton<MaterialConstants>.Instance.HeroShinyShaderAwaken);
                }
                else
                {
                    material = new Material(GetShaderForAwakenedCharacter());
                }
            }
            else if (isShiny)
            {
                material = new Material(MonoBehaviorSingleton<MaterialConstants>.Instance.HeroShinyShader);
            }
            else
            {
                material = new Material(GetShaderForCharacter());
            }
        }
        else
        {
            material = new Material(GetShaderForCharacter());
        }

        // Copying from the renderer's shared material carries its textures and colours over to the
        // new shader. Keywords are assigned separately so the same shader variants stay enabled.
        material.CopyPropertiesFromMaterial(r.sharedMaterial);
        material.shaderKeywords = r.sharedMaterial.shaderKeywords;

        // Awakened heroes also get the awaken detail texture and an edge colour chosen by their
        // faction.
        if (avatarEntry != null && avatarEntry.IsAwaken)
        {
            material.SetTexture(MonoBehaviorSingleton<MaterialConstants>.Instance.DETAIL_TEX, MonoBehaviorSingleton<MaterialConstants>.Instance.AwakenDetailTexture);
            material.SetColor(MonoBehaviorSingleton<MaterialConstants>.Instance.FACTION_COLOR, MonoBehaviorSingleton<MaterialConstants>.Instance.GetAwakenEdgeColorForFaction(avatarEntry.FactionType));
        }

        return material;
    }

    /// <summary>
    /// Moves the camera to the SKILL_CAMERA_NAME child with the given field of view and halves game
    /// speed. It also fades the world map and every non-target hero other than this one toward
    /// black over 0.1 s. When the child is missing nothing changes and the flag stays false.
    /// </summary>
    void UseSpecialSkillCamera(float fov)
    {
        Transform skillCamera = model.transform.FindChild(SKILL_CAMERA_NAME);
        if (skillCamera)
        {
            MonoBehaviorSingleton<BattleCamera>.Instance.UseTransformAsSource(skillCamera, fov, 0.01f);

            MonoBehaviorSingleton<GameLogic>.Instance.SetSpeedMultiplier(SPECIAL_SKILL_SPEED_MULTIPLIER);

            Color targetColor = new Color(0.0f, 0.0f, 0.0f);
            float time = 0.1f;
            MonoBehaviorSingleton<SimulationView>.Instance.WorldMap.SmoothColorsTo(targetColor, time);
            for (int i = 0; i < MonoBehaviorSingleton<SimulationView>.Instance.EntityViews.Count; i++)
            {
                EntityView entityView = MonoBehaviorSingleton<SimulationView>.Instance.EntityViews[i];
                if (entityView && entityView is HeroView)
                {
                    // The caster and its targets are skipped so they stay at full colour.
                    if (entityView != this && System.Array.IndexOf(usingSkillTargets, entityView) < 0)
                    {
                        ((HeroView)entityView).SmoothColorsTo(targetColor, time);
                    }
                }
            }

            useSkillSpecialCamera = true;
        }
    }

    /// <summary>
    /// Makes the camera follow the caster and targets, passing the camera's current distance to
    /// their average position. Example: caster at (0,0,0) and one target at (2,0,0) average to
    /// (1,0,0); with the camera at (1,0,-10) the distance passed is 10. It then dims the other
    /// heroes to dark grey over 0.25 s.
    /// </summary>
    void ZoomCameraToCharacter()
    {
        List<Transform> charactersTransforms = new List<Transform>();
        charactersTransforms.Add(TransformToFollow);
        foreach (EntityView target in usingSkillTargets)
        {
            charactersTransforms.Add(target.TransformToFollow);
        }

        // The caster is added unconditionally, so the count is at least 1 and the division below
        // never divides by zero.
        if (charactersTransforms.Count > 0)
        {
            Vector3 averagePosition = Vector3.zero;
            for (int i = 0; i < charactersTransforms.Count; i++)
            {
                averagePosition += charactersTransforms[i].position;
            }
            averagePosition /= charactersTransforms.Count;

            MonoBehaviorSingleton<BattleCamera>.Instance.SmoothFollow(charactersTransforms.ToArray(),
                (averagePosition - MonoBehaviorSingleton<BattleCamera>.Instance.transform.position).magnitude * 5f / 5f, 0.1f);

            Color targetColor = new Color(0.1f, 0.1f, 0.1f);
            float time = 0.25f;
            MonoBehaviorSingleton<SimulationView>.Instance.WorldMap.SmoothColorsTo(targetColor, time);
            for (int i = 0; i < MonoBehaviorSingleton<SimulationView>.Instance.EntityViews.Count; i++)
            {
                EntityView entityView = MonoBehaviorSingleton<SimulationView>.Instance.EntityViews[i];
                if (entityView && entityView is HeroView)
                {
                    if (entityView != this && System.Array.IndexOf(usingSkillTargets, entityView) < 0)
                    {
                        ((HeroView)entityView).SmoothColorsTo(targetColor, time);
                    }
                }
            }

            // Setting the same flag as the special camera sends both cases through the single
            // restore path in OnUpdateState.
            useSkillSpecialCamera = true;
        }
    }

    /// <summary>
    /// Runs the base handling first, then does nothing more without an animator. Idle restores the
    /// model's local pose, undoing the melee offset and the facing toward targets applied during a
    /// skill.
    /// </summary>
    protected override void OnEnterState(EntityViewState state)
    {
        base.OnEnterState(state);

        if (!animator) { return; }

        switch (state)
        {
            case EntityViewState.Idle:
                {
                    SetAnimatorTrigger("GoIdleBattle");
                    if (model)
                    {
                        model.transform.localPosition = Vector3.zero;
                        model.transform.localRotation = Quaternion.identity;
                    }
                }
                break;
            // Either PreDying or Dying can start the death animation. goDeathPlayed keeps the
            // trigger and shake from running twice.
            case EntityViewState.PreDying:
                {
                    SetAnimatorTrigger("GoDeath");

                    MonoBehaviorSingleton<BattleCamera>.Instance.Shake(1f);

                    goDeathPlayed = true;
                }
                break;
            case EntityViewState.Dying:
                {
                    if (!goDeathPlayed)
                    {
                        SetAnimatorTrigger("GoDeath");

                        MonoBehaviorSingleton<BattleCamera>.Instance.Shake(1f);

                        goDeathPlayed = true;
                    }
                }
                break;
            case EntityViewState.Reviving:
                {
                    goDeathPlayed = false;
                }
                break;
            case EntityViewState.UsingSkill:
                {
                    // When animations are skipped, no trigger, facing, cast effect, camera change
                    // or movement correction happens for the skill.
                    if (!GameSettings.Instance.skipAnimations)
                    {
                        switch (usingSkillData.animationType)
                        {
                            case SkillAnimationType.Basic:
                                SetAnimatorTrigger("GoSkillBasic");
                                break;
                            case SkillAnimationType.Skill1:
                                SetAnimatorTrigger("GoSkill1");
                                break;
                            case SkillAnimationType.Skill2:
                                SetAnimatorTrigger("GoSkill2");
                                break;
                            case SkillAnimationType.Skill3:
                                SetAnimatorTrigger("GoSkill3");
                                break;
                        }

                        // Turns toward the targets only when at least one target is not this view,
                        // so a pure self-cast keeps its facing.
                        if (usingSkillTargets.Length > 1 || (usingSkillTargets.Length == 1 && usingSkillTargets[0] != this))
                        {
                            model.transform.rotation = Quaternion.LookRotation(usingSkillTargetsForward, Vector3.up);
                        }

                        if (usingSkillData.castEffectPrefab)
                        {
                            PoolableParticles skillCastEffect = MonoBehaviorSingleton<EffectsFactory>.Instance.GetEffect(usingSkillData.castEffectPrefab);
                            castEffectTransform = skillCastEffect.transform;
                            switch (usingSkillData.castEffectBindBone)
                            {
                                case BindBone.Root:
                                    TransformUtils.Bind(castEffectTransform, transform);
                                    break;
                                case BindBone.Hips:
                                    if (TransformToFollow)
                                    {
                                        TransformUtils.Bind(castEffectTransform, TransformToFollow);
                                    }
                                    else
                                    {
                                        TransformUtils.Bind(castEffectTransform, transform);
                                    }
                                    break;
                                case BindBone.Projectile:
                                    {
                                        // Path is relative to this view's root, unlike the hips
                                        // lookup, which is made from the model.
                                        Transform projectileTransformBone = transform.FindChild("Model/BP_Projectile");
                                        if (projectileTransformBone)
                                        {
                                            TransformUtils.Bind(castEffectTransform, projectileTransformBone);
                                        }
                                        else
                                        {
                                            TransformUtils.Bind(castEffectTransform, transform);
                                        }

                                        // Clearing the field keeps OnUpdateState from turning
                                        // projectile-bound effects toward the targets.
                                        castEffectTransform = null;
                                        break;
                                    }
                            }
                        }

                        // Criticals and special skills use the special camera when the skill asks
                        // for it and cinematics are not skipped. Otherwise they zoom, unless
                        // criticals are skipped. A skill that wants the special camera while
                        // cinematics are skipped therefore gets the zoom.
                        if (usingSkillCritical || usingSkillData.special)
                        {
                            if (usingSkillData.useSpecialCamera && !GameSettings.Instance.skipCinematic)
                            {
                                UseSpecialSkillCamera(usingSkillData.specialCameraFOV);
                            }
                            else if (!GameSettings.Instance.skipCritical)
                            {
                                ZoomCameraToCharacter();
                            }
                        }

                        if (usingSkillData.type == SkillData.SkillDataType.Melee && !usingSkillData.dontInterpolateMovement)
                        {
                            float defaultScale = GetDefaultScale();

                            // reference distance is DEFAULT_USE_SKILL_ANIMATION_DISTANCE * scale - 0.5 (that is the default target radius)
                            // we will use that with an offset for the target radius for current enemies
                            float currentDistance = (transform.position - usingSkillTargetsAveragePosition).magnitude - (usingSkillTargetsAverageRadius - TARGET_DEFAULT_RADIUS);
                            // The value is negative when the targets are closer than the animation
                            // travels, pulling the model back. Example: scale 1, targets 6 away
                            // with average radius 0.5: currentDistance = 6, and the correction is
                            // -(10 - 6 + 0) = -4. At scale 2, distance 12, radius 1 and
                            // meleeAttackDistance 1: currentDistance = 11.5, and the correction is
                            // -(20 - 11.5 + 1) = -9.5.
                            useSkillMovePositionCorrection = -(DEFAULT_USE_SKILL_ANIMATION_DISTANCE * defaultScale - currentDistance + usingSkillData.meleeAttackDistance * (defaultScale - 1));
                        }
                    }
                }
                break;
        }
    }

    protected override void PlayEntityAttacked(EntityView attacker, List<TurnBattleSimulation.EntityAction> actions)
    {
        base.PlayEntityAttacked(attacker, actions);

        // Red impact flash when attacked. PlayEntityHelped uses blue instead.
        if (hitFX)
        {
            hitFX.StartImpact(1f, Color.red, false, -1);
		}
	}

    /// <summary>
    /// Sets waitingAnimationTime to 0.2, plays GoHit, then chooses a camera shake. Criticals shake
    /// at 1. Damage above a tenth of max health shakes at a level interpolated from 0.25 toward 1
    /// by damage over half max health. Example: MaxHealth 1000 and damage 300 give t = 0.6 and a
    /// shake of 0.7. Damage of exactly 100 gives no shake.
    /// </summary>
    protected override void OnHit(List<TurnBattleSimulation.EntityAction> actions)
    {
        waitingAnimationTime = 0.2f;
        SetAnimatorTrigger("GoHit");

        int damage = TurnBattleSimulation.EntityAction.GetDeltaSum(actions, "health");
        bool critical = TurnBattleSimulation.EntityAction.GetIsFlagSet(actions, TurnBattleSimulation.EntityActionFlags.Critical);

        // Only the size of the summed health delta matters, whatever its sign.
        damage = Mathf.Abs(damage);
        float shakeMagnitude = 0f;

        if (critical)
        {
            shakeMagnitude = 1f;
        }
        else if (damage > Entity.MaxHealth / 10)
        {
            // Mathf.Lerp clamps t, so damage of half max health or more shakes at exactly 1.
            shakeMagnitude = Mathf.Lerp(0.25f, 1f, (float)damage / (Entity.MaxHealth / 2));
        }

        if (shakeMagnitude > 0)
        {
            MonoBehaviorSingleton<BattleCamera>.Instance.Shake(shakeMagnitude);
        }
    }

    protected override void PlayEntityHelped(EntityView helper, List<TurnBattleSimulation.EntityAction> actions)
    {
        base.PlayEntityHelped(helper, actions);

        if (hitFX)
        {
            hitFX.StartImpact(1f, Color.blue, false, -1);
		}
    }

    /// <summary>
    /// For melee skills, moves the model along the attack direction. It eases from 0 to the
    /// correction between moveStart and moveEnd, then back to 0 between returnStart and returnEnd.
    /// Lerp clamps t, so the offset holds at 0 before moveStart and at the correction after
    /// moveEnd. Example: moveStart 0.2, moveEnd 0.6, correction -4 and stateTime 0.4 give t = 0.5
    /// and an offset of -2.
    /// </summary>
    protected override void OnUpdateState(EntityViewState state)
    {
        switch (state)
        {
            case EntityViewState.UsingSkill:
                {
                    if (usingSkillData.type == SkillData.SkillDataType.Melee && model && !usingSkillData.dontInterpolateMovement)
                    {
                        Vector3 movePosition = Vector3.zero;
                        // When returnStart equals returnEnd, which is the default with no return
                        // events, this branch keeps running and the model stays at the correction
                        // until the state ends.
                        if (stateTime < stateAnimationInfo.returnStartTime || stateAnimationInfo.returnStartTime == stateAnimationInfo.returnEndTime)
                        {
                            // A move phase of zero or negative length is skipped, leaving the
                            // offset at 0 and avoiding a division by zero.
                            if (stateAnimationInfo.moveStartTime < stateAnimationInfo.moveEndTime)
                            {
                                movePosition = Vector3.forward *
                                   Mathf.Lerp(0, useSkillMovePositionCorrection, (stateTime - stateAnimationInfo.moveStartTime) / (stateAnimationInfo.moveEndTime - stateAnimationInfo.moveStartTime));
                            }
                        }
                        else if (stateAnimationInfo.returnStartTime < stateAnimationInfo.returnEndTime)
                        {
                            movePosition = Vector3.forward *
                                Mathf.Lerp(useSkillMovePositionCorrection, 0, (stateTime - stateAnimationInfo.returnStartTime) / (stateAnimationInfo.returnEndTime - stateAnimationInfo.returnStartTime));
                        }

                        // The offset is rotated by the targets' direction and added to the root
                        // position, so it always runs along the attack line whatever the model's
                        // own rotation.
                        model.transform.position = transform.position + Quaternion.LookRotation(usingSkillTargetsForward, Vector3.up) * movePosition;

                        if (castEffectTransform)
                        {
                            castEffectTransform.LookAt(usingSkillTargetsAveragePosition);
                        }
                    }

                    // Restores everything once the skill animation has run its full length, or
                    // immediately when animations are skipped. It restores the same set of heroes
                    // that were dimmed, skipping the caster and its targets.
                    if (useSkillSpecialCamera && (stateTime >= stateAnimationInfo.length || GameSettings.Instance.skipAnimations))
                    {
                        useSkillSpecialCamera = false;
                        MonoBehaviorSingleton<BattleCamera>.Instance.ResetToDefault(true, 0.1f);

                        MonoBehaviorSingleton<GameLogic>.Instance.SetSpeedMultiplier(1f);

                        float smoothTime = 0.25f;
                        MonoBehaviorSingleton<SimulationView>.Instance.WorldMap.ResetColorsToDefault(true, smoothTime);
                        for (int i = 0; i < MonoBehaviorSingleton<SimulationView>.Instance.EntityViews.Count; i++)
                        {
                            EntityView entityView = MonoBehaviorSingleton<SimulationView>.Instance.EntityViews[i];
                            if (entityView && entityView is HeroView)
                            {
                                if (entityView != this && System.Array.IndexOf(usingSkillTargets, entityView) < 0)
                                {
                                    ((HeroView)entityView).ResetColorsToDefault(true, smoothTime);
                                }
                            }
                        }
                    }
                }
                break;
        }

        base.OnUpdateState(state);
    }

    /// <summary>
    /// When generation is enabled, replaces the character renderer's main texture with a
    /// gradient-map texture built for this avatar and this GameObject's name. If no texture comes
    /// back, the existing one is kept.
    /// </summary>
    private void InitializeGradients()
    {
        if (info && info.characterRenderer && info.generateTexture)
        {
            Texture2D texture = info.characterRenderer ? GradientMapTextureGenerator.GetTextureForAvatar(info, name) : null;
            if (texture)
            {
                info.characterRenderer.material.mainTexture = texture;
            }
        }
    }

    public override void PreLoadAssets()
    {
        base.PreLoadAssets();
    }

    /// <summary>
    /// Sets the target colour on every material at once, then tweens "_ColorT" up to 1 in OnUpdate.
    /// Starting from the current smoothColorT lets a tween that interrupts another continue without
    /// a jump.
    /// </summary>
    public void SmoothColorsTo(Color targetColor, float smoothTime)
    {
        smoothingColors = true;
        smoothColorsFrom = smoothColorT;
        smoothColorsTo = 1;
        smoothColorsDuration = smoothTime;
        smoothColorsTime = 0;

        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.color = targetColor;
        }
    }

    /// <summary>
    /// The smooth option tweens "_ColorT" back to 0. Otherwise it writes 0 immediately and cancels
    /// any running tween. Material colours are left as they are in both cases.
    /// </summary>
    public void ResetColorsToDefault(bool smooth = false, float smoothTime = 0.5f)
    {
        if (smooth)
        {
            smoothingColors = true;
            smoothColorsFrom = smoothColorT;
            smoothColorsTo = 0;
            smoothColorsDuration = smoothTime;
            smoothColorsTime = 0;
        }
        else
        {
            smoothingColors = false;
            smoothColorT = 0;

            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material.SetFloat("_ColorT", 0);
            }
        }
    }

    /// <summary>
    /// Lerp clamps t, so the frame that passes the duration writes the end value exactly before the
    /// tween stops. A zero duration reaches the end value on its first frame.
    /// </summary>
    protected override void OnUpdate()
    {
        heroFrameCounter++;

        if (smoothingColors)
        {
            smoothColorsTime += Time.deltaTime;
            smoothColorT = Mathf.Lerp(smoothColorsFrom, smoothColorsTo, smoothColorsTime / smoothColorsDuration);
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material.SetFloat("_ColorT", smoothColorT);
            }

            if (smoothColorsTime > smoothColorsDuration)
            {
                smoothingColors = false;
            }
        }

        if (preview)
        {
            // The first pass only creates a timer. Each later expiry plays GoIdleAttitude and
            // starts a new random delay between attitudeMinTime and attitudeMaxTime. For example,
            // min 3, max 7 and a random value of 0.5 give 5 s.
            if (!attitudeTimer || attitudeTimer.Finished)
            {
                if (attitudeTimer) { ShowIdleAttitude(); }
                attitudeTimer = new CounterTimer(UnityEngine.Random.value * (info.attitudeMaxTime - info.attitudeMinTime) + info.attitudeMinTime);
            }
            if (attitudeTimer)
            {
                attitudeTimer.Update(Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// The shadow is set separately from this view's hierarchy so both end up on the same layer.
    /// Unlike SetVisible, this does not check whether the shadow exists.
    /// </summary>
    public void SetLayer(LayerEnum layer)
    {
        LayerUtils.SetLayerRecursive(gameObject, layer);
        LayerUtils.SetLayerRecursive(shadow.gameObject, layer);
    }

    /// <summary>
    /// Shows or hides the view together with its shadow. The shadow is null-checked here.
    /// </summary>
    public void SetVisible(bool visible = true)
    {
        gameObject.SetActive(visible);
        if (shadow)
        {
            shadow.gameObject.SetActive(visible);
        }
    }

    /// <summary>
    /// Wraps a clip in an FX SoundProp at the given volume. The prop is named after the clip, or
    /// given an empty name when the clip is null.
    /// </summary>
    private SoundProp GetSoundPropForClip(AudioClip clip, int volume)
    {
        SoundProp prop = new SoundProp(-1, clip != null ? clip.name : string.Empty, 1, false, SndType.SND_FX, volume, 0f, 5f, 100f, false, AudioRolloffMode.Logarithmic);
        prop.SetAudioClip(clip);
        return prop;
    }

    public void PlayDeathSound() {
        // Player-team heroes use 65 and every other team uses 45. Nothing plays if the hero has no
        // death sound.
        var volume = Entity.Team == TurnBattleSimulation.EntityTeam.Player ? PLAYER_SOUNDS_VOLUME : ENEMY_SOUNDS_VOLUME;
        if (info.deathSound)
        {
            MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(GetSoundPropForClip(info.deathSound, volume));
        }
    }

    public void PlaySkillSound()
    {
        var volume = Entity.Team == TurnBattleSimulation.EntityTeam.Player ? PLAYER_SOUNDS_VOLUME : ENEMY_SOUNDS_VOLUME;
        // Requires both a current skill and a sound on its data, so it is silent outside a skill.
        if (usingSkill != null && usingSkillData.sound)
        {
            MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(GetSoundPropForClip(usingSkillData.sound, volume));
        }
    }

    protected override void OnTargetAttackedHit(EntityView target, TurnBattleSimulation.EntitySkill skill)
    {
        base.OnTargetAttackedHit(target, skill);

        // Unlike the other sounds, this checks for the Enemy team. An enemy attacker's hit sound
        // plays at 65 and any other team's at 45.
        var volume = Entity.Team == TurnBattleSimulation.EntityTeam.Enemy ? PLAYER_SOUNDS_VOLUME : ENEMY_SOUNDS_VOLUME;
        if (usingSkill != null && usingSkillData.hitSound)
        {
            MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(GetSoundPropForClip(usingSkillData.hitSound, volume));
        }
    }
}
