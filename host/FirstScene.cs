// The first scene of the game, as Unity's scene file held it: the managers with their inspector settings, the
// GUI prefabs and pools, the per-screen transitions and the map scenes by id; GameLogic comes last.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
	/// <summary>
	/// Builds the game's first scene: it registers a builder for each map scene id, then fills the
	/// scene in two UnityPlayer.Build passes with standalone prefab builds between them. The first
	/// pass adds a BlackLordInfo holding the account server URL, and GameServer. Then the pooled
	/// item prefabs, the GUI prefabs and three battle prefabs are built outside the scene. The
	/// second pass adds the managers and gives the PoolManager one Pool per pooled prefab. It also
	/// wires transitions and GUI prefabs into GUI3DManager, hands the prefabs to the factories that
	/// hold them, and adds GameLogic last with the same id list.
	/// </summary>
	public static class FirstScene
	{
		// The map scenes the battles load (SinglePlayerEntry and dungeon MapIds, the PvP arena, the dummy battle).
		public static readonly string[] MapSceneIds = { "Map1", "Arena", "ParkingLot" };

		// Builds the scene in the engine; accountServerUrl is the account server's login URL (…/account),
		// assetBundlesUrl the root the asset bundle manifest is read from.
		public static void Build(string accountServerUrl, string assetBundlesUrl)
		{
			foreach (string id in MapSceneIds)
			{
				string mapId = id;
				// Each id gets its own builder, which UnityPlayer can run later to build that map
				// scene.
				UnityPlayer.RegisterScene(mapId, () => MapScene.Build(mapId));
			}

			// The game server first: the screens' SessionVariable fields ask it for the session cookie when they are
			// made, prefab copies included.
			UnityPlayer.Build(() =>
			{
				Add<BlackLordInfo>().accountServerProd = accountServerUrl;
				Add<GameServer>();
			});

			// Prefab assets next: each is built on its own, outside the scene.
			Dictionary<string, GameObject> pooled = GuiPrefabs.BuildPooled();
			// BuildPooled must come first: Add fills any field named after a pooled prefab from
			// the dictionary that BuildPooled fills, so GUIs built earlier would keep those fields
			// empty.
			List<GameObject> guiPrefabs = GuiPrefabs.Build();
			// The hero prefab keeps its Animator on a child named "Model", not on the root that
			// holds AvatarViewInfo.
			GameObject genericHero = UnityPlayer.BuildPrefab("GenericHero", null, root =>
			{
				root.AddComponent<AvatarViewInfo>();
				GameObject model = new GameObject("Model");
				model.transform.SetParent(root.transform, false);
				model.AddComponent<Animator>();
			});
			GameObject blobShadow = UnityPlayer.BuildPrefab("BlobShadow", null, root => root.AddComponent<BlobShadow>());
			GameObject characterSelection = UnityPlayer.BuildPrefab("CharacterSelection", null, root =>
			{
				root.AddComponent<MeshRenderer>();
				root.AddComponent<CharacterSelectionEffect>();
			});

			UnityPlayer.Build(() =>
			{
				Add<AccountServer>();
				Add<ChatClient>();
				Add<SocialChecker>().useSocial = true;
				AssetBundlesManager bundles = Add<AssetBundlesManager>();
				bundles.androidUrlRoot = assetBundlesUrl;
				Add<CronManager>();
				Add<VersionManager>();
				Add<UserIdleDetector>();

				GameObject sound = new GameObject("SoundManager");
				sound.AddComponent<SoundListGame>();
				sound.AddComponent<SoundManager>();
				new GameObject("MusicManagerGame").AddComponent<MusicManagerGame>();

				// One child per pooled prefab, named "Pool " plus its key (for example "Pool
				// HeroGUI"), with that prefab set on its Pool component.
				PoolManager poolManager = Add<PoolManager>();
				foreach (KeyValuePair<string, GameObject> prefab in pooled)
				{
					GameObject poolObject = new GameObject("Pool " + prefab.Key);
					poolObject.AddComponent<RectTransform>();
					poolObject.transform.SetParent(poolManager.transform, false);
					poolObject.AddComponent<Pool>().prefab = prefab.Value;
				}

				GUI3DManager guiManager = Add<GUI3DManager>();
				GUI3DTransitionManager transitions = guiManager.gameObject.AddComponent<GUI3DTransitionManager>();
				// The tuples list (from, name, to), but AddTransition takes (from, to, name):
				// ("Team", "GoMissions", "Missions") becomes AddTransition("Team", "Missions",
				// "GoMissions", ...).
				foreach ((string from, string name, string to) t in GuiPrefabs.Transitions)
					transitions.AddTransition(t.from, t.to, t.name, true, true, true, false, true);
				foreach ((string state, string gui) kept in GuiPrefabs.ActiveGUIsOnState)
					transitions.AddActiveGUIOnState(kept.state, kept.gui);
				// One prefab per GuiPrefabs.Guis entry, in that list's order.
				guiManager.gui3DPrefabs.AddRange(guiPrefabs);
				Add<GUI3DPopupManager>();
				new GameObject("InGameTransitions").AddComponent<InGameTransitions>();
				Add<TutorialManager>();

				GameObject simulation = new GameObject("SimulationView");
				// The EntityFactory sits on the same object as the SimulationView that holds it.
				simulation.AddComponent<SimulationView>().entityFactory = simulation.AddComponent<EntityFactory>();
				GameObject battleCamera = new GameObject("BattleCamera");
				battleCamera.AddComponent<Camera>();
				battleCamera.AddComponent<BattleCamera>();
				HeroFactory heroFactory = Add<HeroFactory>();
				heroFactory.genericHeroPrefab = genericHero;
				// Fallback clips for heroes, each with a fixed length in seconds, for example idle
				// 2 and hit 0.5.
				heroFactory.defaultAnimationData = new AvatarAnimationData
				{
					idle = Clip("idle", 2f),
					idleAttitude = Clip("idleAttitude", 3f),
					idleBattle = Clip("idleBattle", 2f),
					hit = Clip("hit", 0.5f),
					death = Clip("death", 1f),
					victory = Clip("victory", 2f),
					skillBasic = Clip("skillBasic", 1f),
					skill1 = Clip("skill1", 1.5f),
					skill2 = Clip("skill2", 1.5f),
					skill3 = Clip("skill3", 1.5f),
				};
				// The effects factory holds the BlobShadow component of the prefab, not the prefab
				// object itself.
				Add<EffectsFactory>().blobShadowPrefab = blobShadow.GetComponent<BlobShadow>();
				Add<BattleFeedbackManager>().characterSelectionPrefab = characterSelection;
				Add<StatusEffectManager>();
				Add<AvatarBuffFactory>();
				Add<MaterialConstants>();
				Add<ScriptFactory>();

				Add<PortraitFactory>();
				RuneIconFactory runeIcons = Add<RuneIconFactory>();
				// Six slot entries whose name ids run from SLOT_1 to SLOT_6; slot index 0 gets
				// "SLOT_1".
				runeIcons.iconMetaData = new RuneSlotMetaData[6];
				for (int slot = 0; slot < runeIcons.iconMetaData.Length; slot++)
					runeIcons.iconMetaData[slot] = new RuneSlotMetaData { nameId = "SLOT_" + (slot + 1) };
				runeIcons.backgroundMetaData = new[]
				{
					new RuneSetMetaData { setId = "fury", setColor = Color.red },
					new RuneSetMetaData { setId = "guard", setColor = Color.blue },
				};
				Add<ServerPrizeIconFactory>();
				ServerPrizeGUIManager prizeGUIs = Add<ServerPrizeGUIManager>();
				// These keys come from GuiPrefabs.Pools; indexing the dictionary with a key that
				// is not there throws.
				prizeGUIs.serverPrizeGUIPrefab = pooled["serverPrizeGUIPrefab"];
				prizeGUIs.rewardsPrizeGUIPrefab = pooled["rewardsPrizeGUIPrefab"];
				Add<FactionGUIFactory>().data = new[]
				{
					new FactionGUIMetadata { faction = "Faction1" },
					new FactionGUIMetadata { faction = "Faction2" },
					new FactionGUIMetadata { faction = "Faction3" },
				};
				Add<FlagIconFactory>();
				Add<HeroStatIconFactory>();
				Add<LuckyStonesIconFactory>();
				Add<PlayerPortraitFactory>();
				Add<ResourcesIconFactory>();
				Add<ShopIconFactory>();
				Add<SkillIconFactory>();
				Add<SpecialDungeonsIconFactory>();

				Add<HeroDialogManager>();
				Add<PurchaseManager>();
				Add<ShowPrizesManager>();
				Add<IAPManager>();
				Add<AdNetworkManager>();
				Add<AppRaterManager>();
				Add<LocalNotificationsManager>();
				Add<GamePlatform>();
				Add<HelpshiftSDK>();
				Add<Analytics>();
				Add<AdjustSDK>();
				Add<FacebookSDK>();
				Add<GUI3DLocalizationDebug>();

				// GameLogic gets the same array whose ids were registered as scenes above, so both
				// use one list of maps.
				Add<GameLogic>().validMapSceneIds = MapSceneIds;
			});
		}

		/// <summary>
		/// A bare clip that carries only a name and a length, with no curves.
		/// </summary>
		static AnimationClip Clip(string name, float length)
		{
			return new AnimationClip { name = name, length = length };
		}

		// A scene object named after its one component.
		static T Add<T>() where T : Component
		{
			// The object is named after the type, so Add<GameServer>() makes an object named
			// "GameServer".
			return new GameObject(typeof(T).Name).AddComponent<T>();
		}
	}
}
