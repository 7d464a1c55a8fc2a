/*
 * Sets up a battle map. It finds the slot transforms where entity views are placed, and makes
 * per-map copies of chosen shared materials so their colors can be faded without changing the
 * assets. Simulation callbacks drive placement: each phase transition records how many player and
 * enemy entities take part, and each added entity is parented to a free slot in the group whose
 * size matches that count. OnUpdate fades the copied materials toward colors set by SmoothColorsTo
 * or ResetColorsToDefault, and shows or hides the slot containers as the battle camera requires.
 * In the editor, gizmos mark the slots, colored by group size.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using TurnBattleSimulation;

public class WorldMap : SimulationSafeView
{
    public Color ambientLight = Color.white;

    public Color backgroundColor = Color.black;

    public Material skybox;

    public MapCameraInfo mapCameraInfo;

    public Transform playerSlotsContainer;
    public Transform enemySlotsContainer;

    public Transform enemyPvpDefenseSlot;

    /// <summary>
    /// Indexed [group][slot]: each child of a container is a group, and each of its children is a
    /// slot. Groups differ in how many entities they seat.
    /// </summary>
    private Transform[][] playerSlots;
    private Transform[][] enemySlots;

    public Transform[] scriptPositions;

    /// <summary>
    /// Counts from the last phase that had entities of that team; they choose which slot group
    /// GetEntitySlots returns.
    /// </summary>
    private int playerEntitiesCount = 0;
    private int enemyEntitiesCount = 0;

    public GameObject mapRenderersRoot;
    public Material[] mapRenderersMaterialsToDarken;

    /// <summary>
    /// Material copies to recolor, in first-seen order. Their indexes line up with the three color
    /// arrays below.
    /// </summary>
    private List<Material> mapRenderersMaterials = new List<Material>();
    /// <summary>
    /// Maps each shared asset material to its single copy, so renderers that share a material also
    /// share the copy.
    /// </summary>
    private Dictionary<Material, Material> sharedMaterialsInstances = new Dictionary<Material, Material>();

    private bool smoothingColors = false;
    private float smoothColorsTime;
    private float smoothColorsDuration;
    private Color[] defaultMapRendererColors;
    private Color[] smoothColorsSource;
    private Color[] smoothColorsTarget;

    public void Awake()
    {
        this.InitSlots();

        // Create instances of materials to darken
        if (mapRenderersRoot)
        {
            // A null list is replaced so that Array.IndexOf below can run; with an empty list, no
            // material is copied.
            if (mapRenderersMaterialsToDarken == null)
            {
                mapRenderersMaterialsToDarken = new Material[0];
            }

            // Passing true includes renderers on inactive objects.
            MeshRenderer[] mapRenderers = mapRenderersRoot.GetComponentsInChildren<MeshRenderer>(true);
            for (int i = 0; i < mapRenderers.Length; i++)
            {
                // sharedMaterials returns an array, so edits to it only take effect when it is
                // assigned back below.
                Material[] mapRendererMaterials = mapRenderers[i].sharedMaterials;
                bool isDirty = false;
                for (int j = 0; j < mapRendererMaterials.Length; j++)
                {
                    if (!mapRendererMaterials[j])
                    {
                        continue;
                    }

                    if (Array.IndexOf(mapRenderersMaterialsToDarken, mapRendererMaterials[j]) >= 0)
                    {
                        // Each listed material is copied once. For example, two renderers using
                        // the same listed material both get one copy, which is added to
                        // mapRenderersMaterials once.
                        if (!sharedMaterialsInstances.ContainsKey(mapRendererMaterials[j]))
                        {
                            sharedMaterialsInstances.Add(mapRendererMaterials[j], new Material(mapRendererMaterials[j]));
                            mapRenderersMaterials.Add(sharedMaterialsInstances[mapRendererMaterials[j]]);
                        }

                        mapRendererMaterials[j] = sharedMaterialsInstances[mapRendererMaterials[j]];
                        isDirty = true;
                    }
                }

                // Renderers with no listed materials are left untouched.
                if (isDirty)
                {
                    mapRenderers[i].sharedMaterials = mapRendererMaterials;
                }
            }
        }

        // The arrays are sized once here. The colors captured now are the defaults that
        // ResetColorsToDefault restores.
        defaultMapRendererColors = new Color[mapRenderersMaterials.Count];
        smoothColorsTarget = new Color[mapRenderersMaterials.Count];
        smoothColorsSource = new Color[mapRenderersMaterials.Count];
        for (int i = 0; i < mapRenderersMaterials.Count; i++)
        {
            defaultMapRendererColors[i] = mapRenderersMaterials[i].color;
        }

        // Refresh materials of child "received damage flash" renderers
        Renderer[] renderers = this.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            MonoBehaviorSingleton<MaterialConstants>.Instance.RefreshRendererMaterial(renderers[i]);
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Free instances
        foreach (var materialInstance in sharedMaterialsInstances.Values)
        {
            if (materialInstance)
            {
                Destroy(materialInstance);
            }
        }
        sharedMaterialsInstances.Clear();
    }

    /// <summary>
    /// Fades every copied material from its current color to one color over smoothTime seconds.
    /// Calling it during a fade restarts from wherever the colors are.
    /// </summary>
    public void SmoothColorsTo(Color targetColor, float smoothTime)
    {
        smoothingColors = true;
        smoothColorsDuration = smoothTime;
        smoothColorsTime = 0;

        for (int i = 0; i < smoothColorsTarget.Length; i++)
        {
            smoothColorsTarget[i] = targetColor;
        }

        for (int i = 0; i < mapRenderersMaterials.Count; i++)
        {
            smoothColorsSource[i] = mapRenderersMaterials[i].color;
        }
    }

    /// <summary>
    /// With smooth, fades back to the colors captured at Awake, like SmoothColorsTo. Otherwise it
    /// stops any fade and snaps the colors back at once.
    /// </summary>
    public void ResetColorsToDefault(bool smooth = false, float smoothTime = 0.5f)
    {
        if (smooth)
        {
            smoothingColors = true;
            smoothColorsDuration = smoothTime;
            smoothColorsTime = 0;

            for (int i = 0; i < smoothColorsTarget.Length; i++)
            {
                smoothColorsTarget[i] = defaultMapRendererColors[i];
            }

            for (int i = 0; i < mapRenderersMaterials.Count; i++)
            {
                smoothColorsSource[i] = mapRenderersMaterials[i].color;
            }
        }
        else
        {
            smoothingColors = false;

            for (int i = 0; i < mapRenderersMaterials.Count; i++)
            {
                mapRenderersMaterials[i].color = defaultMapRendererColors[i];
            }
        }
    }

    protected override void OnUpdate()
    {
        if (smoothingColors)
        {
            smoothColorsTime += Time.deltaTime;
            // With a duration of 0.5, a fade 0.3 s in gives t = 0.6. On the last frame t passes 1,
            // and Color.Lerp clamps it to the target.
            float t = smoothColorsTime / smoothColorsDuration;
            for (int i = 0; i < mapRenderersMaterials.Count; i++)
            {
                mapRenderersMaterials[i].color = Color.Lerp(smoothColorsSource[i], smoothColorsTarget[i], t);
            }

            // Checked after the colors are applied, so the frame that passes the duration still
            // writes the target colors before the fade ends.
            if (smoothColorsTime > smoothColorsDuration)
            {
                smoothingColors = false;
            }
        }

        if (MonoBehaviorSingleton<BattleCamera>.IsAvailable())
        {
            // The slot containers hold the entity views, so toggling them shows or hides every
            // placed character at once.
            bool shouldHideCharacters = !MonoBehaviorSingleton<BattleCamera>.Instance.ShouldShowInGameCharacters;
            if (playerSlotsContainer)
            {
                playerSlotsContainer.gameObject.SetActive(!shouldHideCharacters);
            }
            if (enemySlotsContainer)
            {
                enemySlotsContainer.gameObject.SetActive(!shouldHideCharacters);
            }
        }
    }

    private void InitSlots()
    {
        // Done only in play mode, because OnDrawGizmos also calls InitSlots in the editor and must
        // not activate objects.
        if (enemyPvpDefenseSlot && Application.isPlaying)
        {
            enemyPvpDefenseSlot.gameObject.SetActive(true);
        }

        if (playerSlotsContainer)
        {
            playerSlots = InitSlots(playerSlotsContainer);
        }
        else
        {
            // An empty array lets GetEntitySlots and OnDrawGizmos loop without a container.
            playerSlots = new Transform[0][];
        }

        if (enemySlotsContainer)
        {
            enemySlots = InitSlots(enemySlotsContainer);
        }
        else
        {
            enemySlots = new Transform[0][];
        }
    }

    private Transform[][] InitSlots(Transform slotsContainer)
    {
        Transform[][] result = new Transform[slotsContainer.childCount][];
        for (int index = 0; index < slotsContainer.childCount; index++)
        {
            Transform slotsGroup = slotsContainer.GetChild(index);
            if (Application.isPlaying)
            {
                slotsGroup.gameObject.SetActive(true);
            }

            result[index] = new Transform[slotsGroup.childCount];
            for (int subIndex = 0; subIndex < slotsGroup.childCount; subIndex++)
            {
                result[index][subIndex] = slotsGroup.GetChild(subIndex);
                if (Application.isPlaying)
                {
                    result[index][subIndex].gameObject.SetActive(true);
                }
            }
        }

        return result;
    }

    protected override void OnPhaseTransitionStarted(SimulationPhaseConfiguration phase, int turn)
    {
        // PvpDefenses entities are left out because they take enemyPvpDefenseSlot instead.
        int newPlayerEntitiesCount = phase.entities.FindAll((x) => { return x.team == EntityTeam.Player && x.type != EntityType.PvpDefenses; }).Count;
        int newEnemyEntitiesCount = phase.entities.FindAll((x) => { return x.team == EntityTeam.Enemy && x.type != EntityType.PvpDefenses; }).Count;

        // A phase with no entities of a team keeps that team's previous count. For example, a
        // phase listing 3 players and no enemies updates only the player count.
        if (newPlayerEntitiesCount != 0)
        {
            playerEntitiesCount = newPlayerEntitiesCount;
        }

        if (newEnemyEntitiesCount != 0)
        {
            enemyEntitiesCount = newEnemyEntitiesCount;
        }
    }

    /// <summary>
    /// Returns the first group whose slot count equals the team's entity count. For 3 players with
    /// groups of 1, 3 and 5 slots, the 3-slot group is used. If no group matches, it logs an error
    /// and returns null.
    /// </summary>
    private Transform[] GetEntitySlots(EntityTeam team)
    {
        Transform[][] slots = team == EntityTeam.Player ? playerSlots : enemySlots;
        int count = team == EntityTeam.Player ? playerEntitiesCount : enemyEntitiesCount;
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].Length == count)
                return slots[i];
        }

        Debug.LogError("No entities slots found for " + count + " entities for team " + team);
        return null;
    }

    protected override void OnEntityAdded(EntityView entityView, int turn)
    {
        TurnBattleSimulation.Entity entity = entityView.Entity;
        Transform slot = null;
        if (entity.Type == EntityType.PvpDefenses)
        {
            if (enemyPvpDefenseSlot)
            {
                slot = enemyPvpDefenseSlot;
            }
            else
            {
                Debug.LogError("No enemy pvp defense slot found");
            }
        }
        else
        {
            Transform[] slots = GetEntitySlots(entity.Team);
            if (slots != null)
            {
                for (int i = 0; i < slots.Length; i++)
                {
                    // A slot is free when it has no children. Placed views become children below,
                    // so each slot holds one entity.
                    if (slots[i].childCount == 0)
                    {
                        slot = slots[i];
                        break;
                    }
                }
            }
        }

        if (slot != null)
        {
            // Parenting without keeping the world pose, then resetting position, rotation and
            // scale, makes the view sit exactly on the slot and face its direction.
            entityView.transform.SetParent(slot, false);
            entityView.transform.localPosition = Vector3.zero;
            entityView.transform.localRotation = Quaternion.identity;
            entityView.transform.localScale = Vector3.one;
        }
    }

    public void OnDrawGizmos()
    {
        // Outside play mode, the slots are rebuilt on every draw so that hierarchy edits show at
        // once.
        if (playerSlots == null || enemySlots == null || !Application.isPlaying)
        {
            InitSlots();
        }

        // Indexed by group size: 0 or 1 slots draw red, 2 green, 3 blue, 4 white, and 5 or more
        // yellow.
        Color[] colors = new Color[]
        {
            Color.red, Color.red, Color.green, Color.blue, Color.white, Color.yellow
        };
        for (int i = 0; i < playerSlots.Length; i++)
        {
            Gizmos.color = (playerSlots[i].Length < colors.Length) ? colors[playerSlots[i].Length] : colors.Last();
            for (int j = 0; j < playerSlots[i].Length; j++)
            {
                if (playerSlots[i][j] && playerSlots[i][j].gameObject.activeInHierarchy)
                {
                    Gizmos.DrawWireSphere(playerSlots[i][j].position, 0.5f);
                    // The short line shows which way the slot faces.
                    Gizmos.DrawLine(playerSlots[i][j].position, playerSlots[i][j].position + (playerSlots[i][j].forward * 0.5f));
                }
            }
        }

        for (int i = 0; i < enemySlots.Length; i++)
        {
            Gizmos.color = (enemySlots[i].Length < colors.Length) ? colors[enemySlots[i].Length] : colors.Last();
            for (int j = 0; j < enemySlots[i].Length; j++)
            {
                if (enemySlots[i][j] && enemySlots[i][j].gameObject.activeInHierarchy)
                {
                    Gizmos.DrawWireSphere(enemySlots[i][j].position, 0.5f);
                    Gizmos.DrawLine(enemySlots[i][j].position, enemySlots[i][j].position + (enemySlots[i][j].forward * 0.5f));
                }
            }
        }

        if (enemyPvpDefenseSlot)
        {
            Gizmos.color = Color.magenta;
            if (enemyPvpDefenseSlot.gameObject.activeInHierarchy)
            {
                Gizmos.DrawWireSphere(enemyPvpDefenseSlot.position, 0.5f);
                Gizmos.DrawLine(enemyPvpDefenseSlot.position, enemyPvpDefenseSlot.position + (enemyPvpDefenseSlot.forward * 0.5f));
            }
        }
    }
}
