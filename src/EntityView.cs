/*
 * Drives the on-screen presentation of one battle entity as a small state machine. The public Play
 * methods record what the simulation decided and switch state, and Update advances a timer each
 * frame so OnUpdateState can move between states. Skill use is staged: actions are grouped into
 * layers, and each layer is started (projectiles for ranged skills) and then reported to target
 * views at times read from the state's attack times. Reporting calls the target's
 * PlayEntityAttacked or PlayEntityHelped, so views drive each other's hit, help and pre-death
 * reactions. Subclasses hook in through the virtual On methods and GetStateAnimationInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using TurnBattleSimulation;

public class EntityView : MonoBehaviour
{
    /// <summary>
    /// Used both as the wait OnHelped sets before IsAnimationComplete can be true, and as extra
    /// time after the skill animation length before a skill ends.
    /// </summary>
    private const float POST_SKILL_USAGE_DELAY = 0.2f; // Seconds delayed it should take effect
    
    [HideInInspector]
    public GameObject model;

    private Entity entity;

    protected EntitySkill usingSkill;
    protected SkillData usingSkillData;
    protected EntityView[] usingSkillTargets;
    protected Vector3 usingSkillTargetsAveragePosition;
    protected float usingSkillTargetsAverageRadius;
    protected Vector3 usingSkillTargetsForward;
    /// <summary>
    /// Actions of the current skill split into layers: layer n holds the actions whose target
    /// already appeared in layer n - 1, so repeated hits on one target are delivered in successive
    /// steps.
    /// </summary>
    protected List<List<EntityAction>> usingSkillActions = new List<List<EntityAction>>();
    /// <summary>
    /// Index of the last layer started and of the last layer reported; both are set to -1 on
    /// entering UsingSkill, and reporting always trails starting.
    /// </summary>
    protected int usingSkillStartedAttackNumber;
    protected int usingSkillTargetReportedAttackNumber;
    /// <summary>
    /// Kill actions queued by PlayEntityKilled and reported on the first Dying update.
    /// </summary>
    protected List<EntityAction> entityKilledActions = new List<EntityAction>();
    protected bool usingSkillCritical;
    private float targetScaleFromScale;
    private float targetScale;

    /// <summary>
    /// Seconds since the current state was entered; OnEnterState sets it back to 0.
    /// </summary>
    protected float stateTime;
    /// <summary>
    /// Countdown set by OnHelped; Update lowers it to 0, and IsAnimationComplete stays false until
    /// it gets there.
    /// </summary>
    protected float waitingAnimationTime;
    protected EntityViewState state;
    protected EntityViewStateAnimationInfo stateAnimationInfo;
    protected AvatarViewInfo info;
    protected Transform transformToFollow;

    public Entity Entity { get { return entity; } }
    public AvatarViewInfo Info { get { return info; } }
    public EntityViewState State { get { return state; } }
    public Transform TransformToFollow { get { return transformToFollow; } }
    /// <summary>
    /// Idle, Dead and PreDying count as at rest, but a view still counting down
    /// waitingAnimationTime is not complete.
    /// </summary>
    public virtual bool IsAnimationComplete { get { return (state == EntityViewState.Idle || state == EntityViewState.Dead || 
        state == EntityViewState.PreDying) && waitingAnimationTime <= 0; } }
    
    protected virtual Transform GetTransformToFollow()
    {
        return null;
    }

	/// <summary>
	/// Looks up the Model child and AvatarViewInfo, and uses this object's own transform when the
	/// subclass gives no transform to follow; hip effects are reparented keeping their world
	/// position.
	/// </summary>
	public virtual void Awake()
    {
        var modelObj = transform.Find("Model");
        if (!modelObj)
            Debug.LogError("Missing 'Model' child", this);
        else
            model = modelObj.gameObject;

        info = GetComponent<AvatarViewInfo>();
        if (!info)
            Debug.LogError("Missing AvatarViewInfo component", this);

        transformToFollow = GetTransformToFollow();
        if (!transformToFollow)
            transformToFollow = transform;

        if (info.hipEffects)
            info.hipEffects.SetParent(transformToFollow, true);
    }

    /// <summary>
    /// Init must run before the view is used, since GetDefaultScale and the team checks read
    /// entity.
    /// </summary>
    public void Init(Entity entity)
    {
        this.entity = entity;
        OnInit();
        SwitchToState(EntityViewState.Idle);
    }

    protected virtual EntityViewStateAnimationInfo GetStateAnimationInfo()
    {
        return new EntityViewStateAnimationInfo();
    }

    protected virtual void OnInit()
    {
    }

    public void PlayEntitySpawned()
    {
        SwitchToState(EntityViewState.Spawning);
    }

    public void PlayEntityKilled(List<EntityAction> actions)
    {
        entityKilledActions.Clear();
        entityKilledActions.AddRange(actions);
        SwitchToState(EntityViewState.Dying);
    }

    public void PlayEntityRevived()
    {
        SwitchToState(EntityViewState.Reviving);
    }

    /// <summary>
    /// A Boss returns info.bossScale, a MiniBoss info.miniBossScale, PvpDefenses 2 and any other
    /// type 1. Spawning applies this scale uniformly, and PlaySkillUsed multiplies target radii by
    /// it.
    /// </summary>
    public float GetDefaultScale()
    {
        if (entity.Type == EntityType.Boss)
            return info.bossScale;
        else if (entity.Type == EntityType.MiniBoss)
            return info.miniBossScale;
        else if (entity.Type == EntityType.PvpDefenses)
            return 2.0f;
        else 
            return 1f;
    }

    /// <summary>
    /// Passive skills play nothing. Otherwise the skill's SkillData is found, actions are layered,
    /// the targets' average position, average scaled radius and the direction toward them are
    /// stored, and the view enters UsingSkill.
    /// </summary>
    public void PlaySkillUsed(EntitySkill skill, EntityView[] targets, List<EntityAction> actions) {
       
        if (skill.IsPassive)
            return;

        var avatarData = MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(entity.AvatarId);
        this.usingSkill = skill;
        this.usingSkillData = new SkillData();

        bool foundSkillData = false;
        if (info != null && info.skillsData != null)
        {

            for (int i=0; i < info.skillsData.Length; i++)
            {
                // Accepts the entry's skillId as the whole id, followed by "-" and the caster's
                // faction, or as base avatar id + "-skill-" + skillId + "-" + faction; a base id
                // ending in "-tut" is also tried with those 4 characters removed. The first
                // matching entry wins.
                if( info.skillsData[i].skillId == skill.Id
                    || info.skillsData[i].skillId + "-" + skill.Entity.Faction == skill.Id
                    || avatarData.BaseAvatarId + "-skill-" + info.skillsData[i].skillId + "-" + skill.Entity.Faction == skill.Id
                    || (avatarData.BaseAvatarId.EndsWith("-tut") && avatarData.BaseAvatarId.Substring(0, avatarData.BaseAvatarId.Length - 4) + "-skill-" + info.skillsData[i].skillId + "-" + skill.Entity.Faction == skill.Id))
                {
                    this.usingSkillData = info.skillsData[i];
                    foundSkillData = true;
                    break;
                }
                
            }
        }

        // Without a match the skill plays as ranged with a 0.5 second shot, so the staged
        // projectile path still runs.
        if (!foundSkillData)
        {
            Debug.LogWarning("Missing skill data for skill " + skill.Id + ", assuming ranged skill", this);
            this.usingSkillData.type = SkillData.SkillDataType.Ranged;
            this.usingSkillData.projectile.shotDuration = 0.5f;
        }

        this.usingSkillTargets = targets;
        usingSkillCritical = false;
        usingSkillActions.Clear();
        for (var i = 0; i < actions.Count; i++)
        {
            var action = actions[i];
            var target = action.Target;
            if ((action.Flags & EntityActionFlags.Critical) != EntityActionFlags.None)
                usingSkillCritical = true;

            // Takes the last layer holding an action on the same target. Example: actions on A, B,
            // A, A give layer 0 = [A, B], layer 1 = [A], layer 2 = [A].
            int parentActionListIndex = -1;
            for (var j = 0; j < this.usingSkillActions.Count; j++)
            {
                // we found the action at index j. The action to be put here should be at index j + 1
                if (this.usingSkillActions[j].Find(x => x.Target == target) != null)
                    parentActionListIndex = j;
            }

            if (parentActionListIndex == -1)
            {
                // put this action in the first layer
                if (this.usingSkillActions.Count == 0)
                    this.usingSkillActions.Add(new List<EntityAction>());
                this.usingSkillActions[0].Add(action);
            }
            else
            {
                // if the layed above doesn't exist, then create it
                if (parentActionListIndex + 1 == this.usingSkillActions.Count)
                    this.usingSkillActions.Add(new List<EntityAction>());
                this.usingSkillActions[parentActionListIndex + 1].Add(action);
            }
        }

        usingSkillTargetsAveragePosition = Vector3.zero;
        usingSkillTargetsAverageRadius = 0;
        // Each radius is characterRadius times that target's default scale, then averaged: 0.5 at
        // scale 1 and 0.5 at scale 2 give (0.5 + 1.0) / 2 = 0.75. With no targets the position
        // stays Vector3.zero.
        if (usingSkillTargets.Length > 0)
        {
            for (var i = 0; i < usingSkillTargets.Length; i++)
            {
                usingSkillTargetsAveragePosition += usingSkillTargets[i].transform.position;
                usingSkillTargetsAverageRadius += usingSkillTargets[i].info.characterRadius * usingSkillTargets[i].GetDefaultScale();
            }

            usingSkillTargetsAveragePosition /= usingSkillTargets.Length;
            usingSkillTargetsAverageRadius /= usingSkillTargets.Length;
        }

        // Unit vector from this view toward the targets' average position.
        usingSkillTargetsForward = (usingSkillTargetsAveragePosition - transform.position).normalized;

        SwitchToState(EntityViewState.UsingSkill);
    }

    /// <summary>
    /// Each action is swapped for its TargetReaction, when it has one, before refreshing the battle
    /// screen. The view only reacts while Idle, and an effect with no caster or a caster on this
    /// entity's team counts as help.
    /// </summary>
    public virtual void PlayEffectApplied(EntityEffect effect, List<EntityAction> actions, bool effectExpired)
    {
        var targetReactions = new List<EntityAction>(actions);
        for (var i = 0; i < targetReactions.Count; i++)
        {
            if (targetReactions[i].TargetReaction != null)
                targetReactions[i] = targetReactions[i].TargetReaction;
        }
        BattleScreen.RefreshEntityActions(this, targetReactions, effect);

        if(effectExpired == true)
            BattleScreen.RemoveEntityEffect(this, effect);
        
        if(actions.Count > 0 && state == EntityViewState.Idle)
        {
            if(effect.Caster == null || effect.Caster.Team == entity.Team)
                OnHelped(actions);
            else
                OnHit(actions);
        }
        
    }

    /// <summary>
    /// A health delta that leaves the value at or below 0 sends the view to PreDying once and skips
    /// the hit reaction; OriginalValue 30 with Amount -30 gives 0, so it dies. Otherwise OnHit
    /// plays only from Idle, so a view busy with a skill shows no hit.
    /// </summary>
    protected virtual void PlayEntityAttacked(EntityView attacker, List<EntityAction> actions)
    {
        BattleScreen.RefreshEntityActions(this, actions);

        // If health reduced to zero, will die!
        foreach (var action in actions)
        {
            foreach (var delta in action.Deltas)
            {
                if (delta.Attribute.id == "health" && delta.OriginalValue + delta.Amount <= 0)
                {
                    if (state != EntityViewState.PreDying && state != EntityViewState.Dying && state != EntityViewState.Dead)
                        SwitchToState(EntityViewState.PreDying);
                    return;
                }
            }
        }

        // If not dying, get hit!
        if (state == EntityViewState.Idle)
            OnHit(actions);
    }

    protected virtual void OnHit(List<EntityAction> actions)
    {
    }

    protected virtual void PlayEntityHelped(EntityView helper, List<EntityAction> actions)
    {
        BattleScreen.RefreshEntityActions(this, actions);

        OnHelped(actions);
    }

    /// <summary>
    /// Each call adds another GameObjectShaker component to this object.
    /// </summary>
    protected virtual void OnHelped(List<EntityAction> actions)
    {
        // Waits a little bit before letting the attacker go
        waitingAnimationTime = POST_SKILL_USAGE_DELAY;

        var shaker = gameObject.AddComponent<GameObjectShaker>();
        shaker.Shake(0.1f, 0.15f);
    }

    /// <summary>
    /// The animation info is fetched after the state is set, so GetStateAnimationInfo overrides can
    /// choose by the new state; OnEnterState then runs and resets stateTime last.
    /// </summary>
    protected void SwitchToState(EntityViewState state)
    {
        this.state = state;
        stateAnimationInfo = GetStateAnimationInfo();
        OnEnterState(state);
    }

    protected virtual void OnEnterState(EntityViewState state)
    {
        switch (state)
        {
            case EntityViewState.Idle:
                break;
            case EntityViewState.Spawning:
                transform.localScale = Vector3.one * GetDefaultScale();
                break;
            case EntityViewState.PreDying:
                break;
            case EntityViewState.Dying:
                break;
            case EntityViewState.Dead:
                break;
            case EntityViewState.Reviving:
                break;
            case EntityViewState.UsingSkill:
                // Reset Skill controls
                usingSkillStartedAttackNumber = -1;
                usingSkillTargetReportedAttackNumber = -1;
                BattleScreen.OnCurrentEntityStartedUsingSkill();
                break;
        }

        stateTime = 0;
    }

    /// <summary>
    /// Counts down the help wait, clamping at 0, then advances stateTime before state handling, so
    /// thresholds compare against time that includes this frame.
    /// </summary>
    public void Update()
    {
        if (waitingAnimationTime > 0)
        {
            waitingAnimationTime -= Time.deltaTime;
            if (waitingAnimationTime < 0)
                waitingAnimationTime = 0;
        }
        
        stateTime += Time.deltaTime;
        OnUpdateState(state);
        OnUpdate();
    }

    protected virtual void OnUpdate()
    {
    }

    protected virtual void OnUpdateState(EntityViewState state)
    {
        switch (state)
        {
            case EntityViewState.Idle:
                break;
            case EntityViewState.Spawning:
                // Spawning lasts one update: the scale was set on entry, and the next frame
                // returns to Idle.
                SwitchToState(EntityViewState.Idle);
                break;
            case EntityViewState.Dying:
                // Kill actions are reported once, on the first Dying update; Dead follows after
                // 0.7 seconds.
                if (this.entityKilledActions.Count > 0)
                {
                    for (var i = 0; i < entityKilledActions.Count; i++)
                        ReportActionToTarget(entityKilledActions[i]);

                    this.entityKilledActions.Clear();
                }

                if (stateTime >= 0.7f)
                    SwitchToState(EntityViewState.Dead);
                break;
            case EntityViewState.Reviving:
                if (stateTime >= 0.7f)
                    SwitchToState(EntityViewState.Idle);
                break;
            case EntityViewState.UsingSkill:

                // A ranged layer starts after attackTimes[started + 1], reusing the last attack
                // time once the index passes the array's end. Example: attackTimes {0.3, 0.6} with
                // three layers start them past 0.3, 0.6 and 0.6 seconds, the last on the following
                // frame.
                if (HasNotStartedSkill())
                {
                    // At middle of attack animation...
                    if (this.usingSkillData.type == SkillData.SkillDataType.Ranged)
                    {
                        float animationTime;
                        if (usingSkillStartedAttackNumber + 1 < stateAnimationInfo.attackTimes.Length)
                            animationTime = stateAnimationInfo.attackTimes[usingSkillStartedAttackNumber + 1];
                        else // no attack time defined for this skill
                            animationTime = stateAnimationInfo.attackTimes[stateAnimationInfo.attackTimes.Length - 1];

                        if (stateTime > animationTime || GameSettings.Instance.skipAnimations == true)
                        {
                            usingSkillStartedAttackNumber++;

                            // Instantiate projectiles!
                            if (!GameSettings.Instance.skipAnimations)
                            {
                                for (int i = 0; i < usingSkillTargets.Length; i++)
                                {
                                    // One projectile per target per layer; a missing projectile
                                    // prefab is replaced by a small black unlit sphere that is
                                    // destroyed on hit.
                                    ProjectileViewInfo projectileInfo = null;

                                    if (this.usingSkillData.projectile.info)
                                        projectileInfo = Instantiate(this.usingSkillData.projectile.info);

                                    if (!projectileInfo)
                                    {
                                        Debug.LogWarning("Missing projectile for skill " + this.usingSkill.Id + ", creating default projectile", this);
                                        var obj = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                                        obj.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Color");
                                        obj.GetComponent<Renderer>().material.color = Color.black;
                                        obj.transform.localScale = Vector3.one * 0.15f;
                                        projectileInfo = obj.gameObject.AddComponent<ProjectileViewInfo>();
                                        projectileInfo.destroyOnHit = true;
                                    }

                                    if (projectileInfo)
                                    {
                                        projectileInfo.RefreshRenderers();

                                        var projectile = ProjectileViewInfo.BuildProjectileView(projectileInfo);
                                        projectile.Initialize(projectileInfo, this.usingSkillData);

                                        // Flight time is at least 0.1 seconds.
                                        float shotDuration = Mathf.Max(usingSkillData.projectile.shotDuration, 0.1f);
                                        projectile.Shoot(this.usingSkillData, this, usingSkillTargets[i], shotDuration);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Melee skills mark every layer as started at once, so only the report
                        // timing below spaces the layers out.
                        usingSkillStartedAttackNumber = usingSkillActions.Count;
                    }
                }

                // A layer is reported at attackTimes[reported + 1], plus shotDuration for ranged
                // skills so damage lands when the projectile arrives. For melee the counter also
                // runs one past the last layer, which ReportSkillUsageToTarget ignores.
                if (HasNotReportedSkillUsage())
                {
                    float animationTime;
                    if (usingSkillTargetReportedAttackNumber + 1 < stateAnimationInfo.attackTimes.Length)
                        animationTime = stateAnimationInfo.attackTimes[usingSkillTargetReportedAttackNumber + 1];
                    else // no attack time defined for this skill
                        animationTime = stateAnimationInfo.attackTimes[stateAnimationInfo.attackTimes.Length - 1];

                    // If projectile, will wait for it to reach target
                    if (this.usingSkillData.type == SkillData.SkillDataType.Ranged)
                    {
                        if (stateTime > animationTime + usingSkillData.projectile.shotDuration || GameSettings.Instance.skipAnimations == true)
                        {
                            ReportSkillUsageToTarget();
                        }
                    }
                    else
                    {
                        if (stateTime > animationTime || GameSettings.Instance.skipAnimations == true)
                        {
                            ReportSkillUsageToTarget();
                        }
                    }
                    
                }

                // Once the animation length plus POST_SKILL_USAGE_DELAY has passed, or at once
                // when skipping animations, any layers left are started and reported, each loop
                // capped at 99 passes, before returning to Idle.
                if (stateTime > this.stateAnimationInfo.length + POST_SKILL_USAGE_DELAY || GameSettings.Instance.skipAnimations == true)
                {
                    // Just a safety - they should be separated at this point
                    int count = 99;
                    while (HasNotStartedSkill() && count-- > 0)
                        usingSkillStartedAttackNumber++;

                    count = 99;
                    while (HasNotReportedSkillUsage() && count-- > 0)
                        ReportSkillUsageToTarget();

                    SwitchToState(EntityViewState.Idle);
                }

                break;
        }
    }

    /// <summary>
    /// True while some layer above usingSkillStartedAttackNumber has not been started.
    /// </summary>
    bool HasNotStartedSkill()
    {
        return (this.usingSkillStartedAttackNumber + 1) < this.usingSkillActions.Count;
    }

    bool HasNotReportedSkillUsage()
    {
        return this.usingSkillTargetReportedAttackNumber < this.usingSkillStartedAttackNumber;
    }

    /// <summary>
    /// Advances the reported counter and delivers that layer's actions; an index past the last
    /// layer only advances the counter.
    /// </summary>
    private void ReportSkillUsageToTarget()
    {
        usingSkillTargetReportedAttackNumber++;
        if (usingSkillTargetReportedAttackNumber < usingSkillActions.Count)
        {
            var actions = usingSkillActions[usingSkillTargetReportedAttackNumber];
            for (var i = 0; i < actions.Count; i++)
            {
                ReportActionToTarget(actions[i]);
            }
        }
    }

    /// <summary>
    /// Actions whose target has no view are dropped. The TargetReaction, when present, replaces the
    /// action, and its target's team compared with this entity's team picks attack or help.
    /// </summary>
    protected void ReportActionToTarget(EntityAction action)
    {
        var targetView = MonoBehaviorSingleton<SimulationView>.Instance.GetEntityView(action.Target);
        if (targetView)
        {
            if (action.TargetReaction != null)
                action = action.TargetReaction;

            var actions = new List<EntityAction>();
            actions.Add(action);
            if (action.Target.Team != this.Entity.Team)
            {
                targetView.PlayEntityAttacked(this, actions);
                OnTargetAttackedHit(targetView, usingSkill);
            }
            else
            {
                targetView.PlayEntityHelped(this, actions);
                OnTargetHelpedHit(targetView, usingSkill);
            }
        }
    }

    /// <summary>
    /// Melee hits with a hit effect prefab place an effect at the target's transform, raised by one
    /// unit.
    /// </summary>
    protected virtual void OnTargetAttackedHit(EntityView target, EntitySkill skill)
    {
        // if melee, spawn hit effect
        if (usingSkillData.type == SkillData.SkillDataType.Melee && usingSkillData.hitEffectPrefab)
        {
            var effect = MonoBehaviorSingleton<EffectsFactory>.Instance.GetEffect(usingSkillData.hitEffectPrefab);
            TransformUtils.Copy(target.transform, effect.transform);
            effect.transform.position += Vector3.up * 1;
        }
    }

    protected virtual void OnTargetHelpedHit(EntityView target, EntitySkill skill)
    {
    }

    public virtual void PreLoadAssets()
    {
    }
}
