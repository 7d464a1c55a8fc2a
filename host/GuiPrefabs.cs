// The GUI prefabs of the first scene, as the scene's prefab files held them: one per GUI name with its controller,
// the parts the code indexes by constants, the pooled prefabs the screens ask the PoolManager for, and the
// per-screen transitions. Everything else on them is left to the engine's blank placeholders (the art is missing).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	public static class GuiPrefabs
	{
		// GUI name -> controller component (null: a GUI that only shows and hides).
		public static readonly (string name, Type controller)[] Guis =
		{
			// Screens (the transition manager's states)
			("Team", typeof(TeamScreen)),
			("CampaignSelector", typeof(CampaignSelectorScreen)),
			("TeamHeroInfo", typeof(TeamHeroInfoScreen)),
			("GearUpgrade", typeof(RunePowerupScreen)),
			("PartySelector", typeof(PartySelectorScreen)),
			("PvpArena", typeof(PvpArenaScreen)),
			("PvpDefenses", typeof(PvpDefensesScreen)),
			("PvpFindOpponent", typeof(PvpFindOpponentScreen)),
			("PvpWeeklyRewards", typeof(PvpWeeklyRewardsScreen)),
			("SpecialDungeons", typeof(SpecialDungeonsScreen)),
			("Missions", typeof(MissionsScreen)),
			("Friends", typeof(FriendScreen)),
			("GuildScreen", typeof(GuildScreen)),
			("Collection", typeof(CollectionScreen)),
			("Vault", typeof(VaultScreen)),
			("LoadingGame", typeof(LoadingGameScreen)),
			("BattleScreen", typeof(BattleScreen)),
			("BattleSettings", typeof(BattleSettingsScreen)),
			("GameWaitingServer", null),
			("Result", typeof(ResultScreen)),
			("Cheats", typeof(CheatsScreen)),
			("ServerError", typeof(ServerErrorScreen)),
			("ServerDown", typeof(ServerErrorScreen)),
			("InvalidUser", typeof(ServerErrorScreen)),
			("UnderAttack", typeof(ServerErrorScreen)),
			("InvalidVersion", typeof(InvalidVersionScreen)),
			("EmptyGUI", null),
			// Overlays
			("SplashScreen", typeof(SplashScreen)),
			("TopBar", typeof(TopBar)),
			("Communications", typeof(CommunicationsScreen)),
			("TutorialScreen", typeof(TutorialScreen)),
			("Tooltip", typeof(TooltipScreen)),
			("ComicScreen", typeof(ComicScreen)),
			("RewardScreen", typeof(RewardScreen)),
			("SummonCinematicScreen", typeof(SummonCinematicScreen)),
			("HeroProgressionCinematic", typeof(HeroProgressionCinematic)),
			("HeroGenericPopUp", typeof(GenericHeroDataScreen)),
			("PrizeGenericPopup", typeof(GenericPrizeDataScreen)),
			("RuneGenericPopUp", typeof(GenericRuneDataScreen)),
			("LevelUpPopUp", typeof(LevelUpScreen)),
			("BuyExpansionPopup", typeof(BuyExpansionScreen)),
			// Popups
			("MessagePopup", typeof(GUI3DPopup)),
			("ConfirmationPopup", typeof(GUI3DPopup)),
			("WaitingServer", typeof(GUI3DPopup)),
			("RestartPopup", typeof(GUI3DPopup)),
			("TeamIsFullPopup", typeof(GUI3DPopup)),
			("LeaveGuildPopup", typeof(GUI3DPopup)),
			("KickGuildMemberPopup", typeof(GUI3DPopup)),
			("AskSyncAccountFirst", typeof(GUI3DPopup)),
			("AskSyncAccountSecond", typeof(GUI3DPopup)),
			("AppRaterPopup", typeof(GUI3DPopup)),
			("ConfirmSwitchExistingAccountFirst", typeof(ConfirmSyncExistingAccountPopup)),
			("ConfirmSwitchExistingAccountSecond", typeof(ConfirmSyncExistingAccountPopup)),
			("Shop", typeof(ShopScreen)),
			("GameSettings", typeof(GameSettingsScreen)),
			("EventCenter", typeof(EventCenterPopup)),
			("GetCurrencyPopUp", typeof(GetCurrencyPopup)),
			("RewardsClaimPopUp", typeof(RewardsClaimed)),
			("DailyRewards", typeof(DailyRewardsScreen)),
			("ChangeNamePopup", typeof(ChangeNamePopup)),
			("ShopItemInfoPopup", typeof(ShopItemInfoPopup)),
			("ShopGatchaInfoPopup", typeof(ShopVaultInfoPopup)),
			("ShopPackOfferInfoPopup", typeof(ShopPackOfferInfoPopup)),
			("SpecialOfferPopup", typeof(SpecialOfferPopup)),
			("PrizePopup", typeof(PrizePopup)),
			("GridTeamPopup", typeof(GridTeamPopup)),
			("PowerUpConfirmationPopup", typeof(PowerUpConfirmationPopup)),
			("GearUpgradeCinematic", typeof(GearUpgradeCinematic)),
			("GearFullInventoryPopUp", typeof(GearMaxedPopup)),
			("SellRunePopup", typeof(SellRunePopup)),
			("UnequipRunePopup", typeof(UnequipRunePopup)),
			("RevivePopup", typeof(RevivePopup)),
			("PvpFindOpponentSelectorPopup", typeof(PvpFindOpponentSelectorPopup)),
			("AdNetworkPopup", typeof(AdNetworkPopup)),
			("AdNetworkOfferWallPopup", typeof(AdNetworkOfferWallPopup)),
			("ViewSpritesPopup", typeof(ViewSpritesPopup)),
		};

		// Parts a prefab gives a component: its field holds these components (an array in this order; GameObject: a
		// plain object). The tab arrays follow the index constants and enums the code reads them by.
		public static readonly (Type owner, string field, Type[] parts)[] Parts =
		{
			(typeof(TeamScreen), "heroList", new[] { typeof(TeamHeroList) }),
			(typeof(TeamHeroList), "heroesButtonContainer", new[] { typeof(RectTransform) }),
			(typeof(TeamHeroList), "heroesForegroundPrefabs", new[] { typeof(GameObject) }),
			(typeof(TeamHeroList), "heroesBackgroundPrefabs", new[] { typeof(GameObject) }),
			(typeof(TeamHeroInfoScreen), "tabs", new[] { typeof(TeamHeroInfoPowerUpTab), typeof(TeamHeroInfoPromoteTab), typeof(TeamHeroInfoSkillTab), typeof(TeamHeroInfoRuneTab) }),
			(typeof(TeamHeroInfoPowerUpTab), "powerUpFakeBar", new[] { typeof(PowerUpFakeBar) }),
			// One view per resource of the largest ResourcesToAwaken in the avatars (awakenCrystal).
			(typeof(TeamHeroInfoPromoteTab), "promoteResources", new[] { typeof(PromoteResourceGUI) }),
			(typeof(TeamHeroInfoSkillTab), "skillButtons", Times(4, typeof(SkillButton))),
			(typeof(TeamHeroInfoSkillTab), "skillsContainersTransitions", Times(4, typeof(GUI3DGenericTransition))),
			(typeof(TeamHeroInfoRuneTab), "tabs", new[] { typeof(RuneInventoryTab), typeof(RuneSellTab) }),
			(typeof(TeamHeroInfoRuneTab), "runeSetsTexts", Times(3, typeof(GUI3DText))),
			(typeof(TeamHeroInfoRuneTab), "runeSetsBackground", Times(3, typeof(Image))),
			(typeof(TeamHeroInfoRuneTab), "runeSlots", Times(6, typeof(RuneSlotGUI))),
			(typeof(HeroProgressionCinematic), "starUpHero", new[] { typeof(StarUpHero) }),
			(typeof(HeroProgressionCinematic), "promoteHero", new[] { typeof(PromoteHero) }),
			(typeof(ShopScreen), "shopTabs", new[] { typeof(ShopFeaturedTab), typeof(ShopSummonTab), typeof(ShopGemsTab), typeof(ShopCoinsTab), typeof(ShopEnergyTab) }),
			(typeof(ShopFeaturedTab), "featuredScrollList", new[] { typeof(ShopFeaturedScrollList) }),
			(typeof(ShopFeaturedScrollList), "itemPrefab", new[] { typeof(ShopFeaturedItem) }),
			(typeof(GameSettingsOptionsTab), "socialButton", new[] { typeof(Button) }),
			(typeof(GameSettingsScreen), "tabs", new[] { typeof(GameSettingsProfileTab), typeof(GameSettingsTab), typeof(GameSettingsOptionsTab), typeof(GameSettingsHelpTab) }),
			(typeof(GuildScreen), "tabs", new[] { typeof(GuildGuildTab), typeof(GuildCreateGuildTab), typeof(GuildJoinGuildTab), typeof(GuildLeaderboardTab), typeof(GuildMembersTab), typeof(GuildRequestsTab), typeof(GuildPendingJoinRequestTab) }),
			(typeof(FriendScreen), "tabs", new[] { typeof(FriendListTab), typeof(FriendFindTab), typeof(FriendRequestsTab) }),
			(typeof(PvpArenaScreen), "tabs", new[] { typeof(PvpLeaderboardTab), typeof(PvpBattleHistoryTab) }),
			(typeof(BattleSettingsScreen), "tabs", new[] { typeof(BattleSettingsBattleTab), typeof(BattleSettingsSoundTab), typeof(BattleSettingsQuitTab) }),
			(typeof(BattleScreen), "skillButtons", Times(4, typeof(BattleSkillButton))),
			(typeof(BattleScreen), "skillTooltip", new[] { typeof(BattleSkillTooltip) }),
			(typeof(PartySelectorScreen), "partySlots", Times(5, typeof(PartySelectorSlot))),
			(typeof(CampaignSelectorScreen), "campaignButtons", new[] { typeof(CampaignButton) }),
			(typeof(PvpDefensesScreen), "partySlots", Times(5, typeof(PvpDefensesSlot))),
			(typeof(PvpFindOpponentScreen), "playerSlots", Times(5, typeof(PvpPartySelectorSlot))),
			(typeof(PvpFindOpponentScreen), "opponentSlots", Times(5, typeof(PvpPartySelectorSlot))),
			(typeof(ResultScreen), "heroProgressGUIs", Times(5, typeof(HeroProgressGUI))),
			(typeof(GenericHeroDataScreen), "skillButtons", Times(4, typeof(SkillButton))),
			(typeof(GenericDataScreen), "closeButtons", new[] { typeof(Button) }),
			(typeof(SpecialOfferPopup), "offerPrizes", Times(4, typeof(SpecialOfferPrizeGUI))),
			(typeof(EventCenterPopup), "eventsScrollList", new[] { typeof(EventCenterScrollList) }),
			(typeof(EventCenterScrollList), "itemPrefab", new[] { typeof(EventCenterEventItem) }),
			(typeof(EventCenterEventItem), "backgrounds", new[] { typeof(GameObject) }),
			(typeof(CommunicationsScreen), "guildChatTab", new[] { typeof(CommunicationsGuildChatTab) }),
			(typeof(CommunicationsScreen), "privateChatTab", new[] { typeof(CommunicationsPrivateChatTab) }),
			(typeof(CommunicationsGuildChatTab), "respondHelpRequestGUI", new[] { typeof(RespondHelpRequestGUI) }),
			(typeof(CommunicationsGuildChatTab), "bubblesChatContainer", new[] { typeof(BubblesChatContainer) }),
			(typeof(BubblesChatContainer), "helpRequestBubblePrefab", new[] { typeof(BubbleChatHelpRequest) }),
			(typeof(BubbleChatHelpRequest), "helpFriendHeroContainer", new[] { typeof(HeroGUIContainer) }),
			(typeof(RespondHelpRequestGUI), "heroScrollList", new[] { typeof(HeroScrollList) }),
			(typeof(HeroScrollList), "itemPrefab", new[] { typeof(HeroGUI) }),
			(typeof(CommunicationsPrivateChatTab), "chatsList", new[] { typeof(PrivateChatsScrollList) }),
			(typeof(PrivateChatsScrollList), "itemPrefab", new[] { typeof(PrivateChatListItem) }),
		};

		// Toggles a prefab puts in one ToggleGroup (one on turns the others off): the owner's Toggle fields, or the toggle of
		// each tab of its tab array. Each toggle is built under the group's object, apart from the tab it shows.
		public static readonly (Type owner, string[] toggles)[] ToggleGroups =
		{
			(typeof(TeamScreen), new[] { "qualityButton", "factionButton", "powerupButton" }),
			(typeof(GridTeamPopup), new[] { "qualityToggle", "factionToggle", "powerRatingToggle" }),
			(typeof(MissionsScreen), new[] { "toggleDaily", "toggleMission" }),
			(typeof(TeamHeroInfoScreen), new[] { "tabs" }),
			(typeof(TeamHeroInfoRuneTab), new[] { "tabs" }),
			(typeof(ShopScreen), new[] { "shopTabs" }),
			(typeof(GameSettingsScreen), new[] { "tabs" }),
			(typeof(GuildScreen), new[] { "tabs" }),
			(typeof(FriendScreen), new[] { "tabs" }),
			(typeof(PvpArenaScreen), new[] { "tabs" }),
			(typeof(BattleSettingsScreen), new[] { "tabs" }),
		};

		// The back buttons the prefabs give the screens whose code leaves the player no way back (the missions, arena and
		// weekly rewards screens have none; the party selector is left only by a battle, and the opponent screen also
		// when its opponent popup closes with no opponent chosen):
		// the inspector wired each to GUI3DManager.ExecuteTransition with "Back", to the screen it was entered from.
		public static readonly (Type screen, string transition)[] BackButtons =
		{
			(typeof(MissionsScreen), "Back"),
			(typeof(PartySelectorScreen), "Back"),
			(typeof(PvpArenaScreen), "Back"),
			(typeof(PvpFindOpponentScreen), "Back"),
			(typeof(PvpWeeklyRewardsScreen), "Back"),
		};

		// Components the prefabs put beside another one on the same object (it looks them up in Awake).
		public static readonly (Type component, Type beside)[] Companions =
		{
			(typeof(BattleSkillButton), typeof(GUI3DTransition)),
			(typeof(BattleSkillTooltip), typeof(GUI3DTransition)),
		};

		// The pools under the PoolManager: prefab name -> its component. A screen finds its pool by the name of the
		// prefab its field holds. These prefabs carry the names of the fields that hold them: a component the host
		// builds gets them in those fields, and a field left to a blank placeholder holds an object of that name.
		public static readonly (string name, Type component)[] Pools =
		{
			("starPrefab", typeof(HeroGUIStar)),
			("HeroGUI", typeof(HeroGUI)),
			("heroGUIPrefab", typeof(HeroGUI)),
			("runeGUIPrefab", typeof(RuneGUI)),
			("heroButtonPrefab", typeof(TeamHeroButton)),
			("offerButtonPrefab", typeof(TeamOfferButton)),
			("heroPowerUpSlotButtonPrefab", typeof(HeroPowerUpSlotButton)),
			("serverPrizeGUIPrefab", typeof(ServerPrizeGUI)),
			("rewardsPrizeGUIPrefab", typeof(DailyRewardsGUI)),
			("shopSummonItemPrefab", typeof(SummonShopItem)),
			("shopItemPrefab", typeof(ShopItem)),
			("vaultShopItemPrefab", typeof(VaultShopItem)),
			("packOfferShopItemPrefab", typeof(PackOfferShopItem)),
			("entityButtonPrefab", typeof(EntityButtonUI)),
			("entityDamageFeedbackPrefab", typeof(EntityDamageFeedback)),
			("effectFeedbackPrefab", typeof(EffectFeedbackUI)),
			("battleOrderPortraitPrefab", typeof(BattleOrderPortrait)),
		};

		// Per-screen transitions (from, name, to); InGameTransitions adds the global ones (GoTeam, GoCampaignSelector,
		// GoCheats, the error screens). GoEndReplay and the quest transitions have no screen in the game.
		public static readonly (string from, string name, string to)[] Transitions =
		{
			("Team", "GoTeamHeroInfo", "TeamHeroInfo"),
			("Team", "GoMissions", "Missions"),
			("Team", "GoFriends", "Friends"),
			("Team", "GoCollection", "Collection"),
			("Team", "GoVault", "Vault"),
			("Team", "GoGuild", "GuildScreen"),
			("Team", "GoPvpArena", "PvpArena"),
			("CampaignSelector", "GoPvpArena", "PvpArena"),
			("CampaignSelector", "GoSpecialDungeons", "SpecialDungeons"),
			("CampaignSelector", "GoPartySelector", "PartySelector"),
			("SpecialDungeons", "GoPartySelector", "PartySelector"),
			("TeamHeroInfo", "GoGearUpgrade", "GearUpgrade"),
			("PvpArena", "GoPvpDefenses", "PvpDefenses"),
			("PvpArena", "GoPvpFindOpponent", "PvpFindOpponent"),
			("PvpArena", "GoPvpWeeklyRewards", "PvpWeeklyRewards"),
			("PartySelector", "GoLoadingBattle", "LoadingGame"),
			("PvpFindOpponent", "GoLoadingBattle", "LoadingGame"),
			("TeamHeroInfo", "GoLoadingBattle", "LoadingGame"),
			("LoadingGame", "GoGameBattle", "BattleScreen"),
			("BattleScreen", "GoBattleSettings", "BattleSettings"),
			("BattleScreen", "GoGameWaitingServer", "GameWaitingServer"),
			("BattleScreen", "GoResult", "Result"),
			("GameWaitingServer", "GoResult", "Result"),
			("Result", "GoPartySelector", "PartySelector"),
			("Result", "GoPvpArena", "PvpArena"),
			("Result", "GoPvpFindOpponent", "PvpFindOpponent"),
		};

		// GUIs a state keeps showing (state, GUI): the hero info and gear upgrade screens work on the team screen's
		// hero list, the gear upgrade screen opens over the hero info screen, and the battle settings over the battle.
		public static readonly (string state, string gui)[] ActiveGUIsOnState =
		{
			("TeamHeroInfo", "Team"),
			("GearUpgrade", "Team"),
			("GearUpgrade", "TeamHeroInfo"),
			("BattleSettings", "BattleScreen"),
		};

		static Type[] Times(int count, Type type)
		{
			Type[] types = new Type[count];
			for (int i = 0; i < count; i++)
				types[i] = type;
			return types;
		}

		// The pooled prefabs built so far, by name.
		static readonly Dictionary<string, GameObject> Pooled = new Dictionary<string, GameObject>();

		// The pooled prefabs, by name (build them before the GUIs that hold them).
		public static Dictionary<string, GameObject> BuildPooled()
		{
			Pooled.Clear();
			foreach ((string name, Type component) pool in Pools)
				Pooled[pool.name] = BuildItem(pool.name, pool.component);
			return new Dictionary<string, GameObject>(Pooled);
		}

		// The GUI prefabs, one per GUI name (build them before the scene: a prefab is built on its own).
		public static List<GameObject> Build()
		{
			List<GameObject> prefabs = new List<GameObject>();
			foreach ((string name, Type controller) gui in Guis)
				prefabs.Add(UnityPlayer.BuildPrefab(gui.name, null, root =>
				{
					root.AddComponent<RectTransform>();
					Add(root, typeof(GUI3D));
					Add(root, typeof(GUI3DTransition));
					if (gui.controller != null)
						Add(root, gui.controller);
				}));
			return prefabs;
		}

		// A prefab holding one UI component (the pooled items, the prize views).
		public static GameObject BuildItem(string name, Type component)
		{
			return UnityPlayer.BuildPrefab(name, null, root =>
			{
				root.AddComponent<RectTransform>();
				Add(root, component);
			});
		}

		static readonly MethodInfo AddComponentOf = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);

		// Adds a component as the prefab holds it: with its parts and settings.
		public static Component Add(GameObject go, Type type)
		{
			Component component = (Component)AddComponentOf.MakeGenericMethod(type).Invoke(go, null);
			foreach ((Type component, Type beside) companion in Companions)
				if (companion.component.IsAssignableFrom(type) && go.GetComponent(companion.beside) == null)
					Add(go, companion.beside);
			foreach ((Type owner, string field, Type[] parts) part in Parts)
				if (part.owner.IsAssignableFrom(type))
					SetParts(component, part.field, part.parts);
			foreach ((Type owner, string[] toggles) group in ToggleGroups)
				if (group.owner.IsAssignableFrom(type))
					SetToggleGroup(component, group.toggles);
			SetPooledPrefabs(component);
			Configure(component);
			return component;
		}

		// Fields named after a pooled prefab hold that prefab (as a GameObject or as its component).
		static void SetPooledPrefabs(Component component)
		{
			for (Type t = component.GetType(); t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					GameObject prefab;
					if (!Pooled.TryGetValue(field.Name, out prefab) || field.GetValue(component) != null)
						continue;
					if (field.FieldType == typeof(GameObject))
						field.SetValue(component, prefab);
					else if (typeof(Component).IsAssignableFrom(field.FieldType))
						field.SetValue(component, prefab.GetComponent(field.FieldType));
				}
		}

		static void SetParts(Component owner, string fieldName, Type[] parts)
		{
			FieldInfo field = null;
			for (Type t = owner.GetType(); field == null && t != null; t = t.BaseType)
				field = t.GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			bool isArray = field.FieldType.IsArray;
			Array values = Array.CreateInstance(isArray ? field.FieldType.GetElementType() : field.FieldType, parts.Length);
			for (int i = 0; i < parts.Length; i++)
			{
				GameObject child = Child(owner.transform, isArray ? fieldName + i : fieldName);
				values.SetValue(parts[i] == typeof(GameObject) ? (object)child : Add(child, parts[i]), i);
			}
			field.SetValue(owner, isArray ? values : values.GetValue(0));
		}

		// A ToggleGroup object under the owner with one toggle in it for each field (a Toggle, or an array of tabs).
		static void SetToggleGroup(Component owner, string[] fields)
		{
			GameObject groupObject = Child(owner.transform, "toggleGroup");
			ToggleGroup group = groupObject.AddComponent<ToggleGroup>();
			foreach (string name in fields)
			{
				FieldInfo field = owner.GetType().GetField(name);
				Array tabs = field.GetValue(owner) as Array;
				if (tabs == null)
					field.SetValue(owner, GroupToggle(group, name));
				else
					for (int i = 0; i < tabs.Length; i++)
					{
						Component tab = (Component)tabs.GetValue(i);
						tab.GetType().GetField("toggle").SetValue(tab, GroupToggle(group, name + i));
					}
			}
		}

		static Toggle GroupToggle(ToggleGroup group, string name)
		{
			GameObject toggleObject = Child(group.transform, name + "Toggle");
			Toggle toggle = toggleObject.AddComponent<Toggle>();
			toggle.group = group;
			return toggle;
		}

		// A UI object named name under the parent.
		static GameObject Child(Transform parent, string name)
		{
			GameObject child = new GameObject(name);
			child.AddComponent<RectTransform>();
			child.transform.SetParent(parent, false);
			return child;
		}

		// A child object named name holding count children, each with the component.
		static Transform Children(Component owner, string name, int count, Type component)
		{
			GameObject parent = Child(owner.transform, name);
			for (int i = 0; i < count; i++)
			{
				GameObject child = Child(parent.transform, name + i);
				Add(child, component);
			}
			return parent.transform;
		}

		// A party slot's layout: "addhero" shows the add button, "selected" the portrait and remove buttons, and
		// "notavailable" and "selecthero" none. Each layout's child is hidden until the layout is loaded.
		static GUI3DLayout SlotLayout(Component slot, out Button addHero, out Button portrait, out Button removeHero)
		{
			GameObject layout = Child(slot.transform, "layout");
			GameObject add = Child(layout.transform, "addhero");
			GameObject selected = Child(layout.transform, "selected");
			addHero = Child(add.transform, "addHeroButton").AddComponent<Button>();
			portrait = Child(selected.transform, "portraitButton").AddComponent<Button>();
			removeHero = Child(selected.transform, "removeHeroButton").AddComponent<Button>();
			add.SetActive(false);
			selected.SetActive(false);
			return layout.AddComponent<GUI3DLayout>();
		}

		// Settings the prefabs gave their components.
		static void Configure(Component component)
		{
			TeamHeroList heroList = component as TeamHeroList;
			if (heroList != null)
			{
				heroList.heroContainerWidth = 3f;
				heroList.heroesForegroundWidth = 27.5f;
				heroList.heroesBackgroundWidth = 96.8f;
				// The squad capacity button that follows the last hero.
				GameObject capacity = Child(heroList.transform, "capacityButton");
				heroList.capacityButton = capacity.GetComponent<RectTransform>();
				Add(capacity, typeof(TeamSquadCapacityButton));
			}

			// The team screen's guild button (no field of TeamScreen holds it); its Image shows a sprite it swaps while
			// guilds are locked.
			TeamScreen team = component as TeamScreen;
			if (team != null)
			{
				GameObject guild = Child(team.transform, "guildButton");
				guild.AddComponent<Image>().sprite = new Sprite();
				guild.AddComponent<TeamGuildButton>().button = guild.AddComponent<Button>();
			}

			foreach ((Type screen, string transition) back in BackButtons)
				if (back.screen == component.GetType())
				{
					GameObject button = Child(component.transform, "backButton");
					button.AddComponent<Button>();
					button.AddComponent<WiredTransition>().transition = back.transition;
				}

			// The power-up's level bar fills the Image of its white bar.
			PowerUpFakeBar fakeBar = component as PowerUpFakeBar;
			if (fakeBar != null)
			{
				GameObject whiteBar = Child(fakeBar.transform, "whiteBarTrasition");
				whiteBar.AddComponent<Image>();
				fakeBar.whiteBarTrasition = (GUI3DGenericTransition)Add(whiteBar, typeof(GUI3DGenericTransition));
			}

			// A party slot's buttons stand under the children of its layout that show them.
			PartySelectorSlot partySlot = component as PartySelectorSlot;
			if (partySlot != null)
				partySlot.layout = SlotLayout(partySlot, out partySlot.addHeroButton, out partySlot.portraitButton, out partySlot.removeHeroButton);
			PvpDefensesSlot defensesSlot = component as PvpDefensesSlot;
			if (defensesSlot != null)
				defensesSlot.layout = SlotLayout(defensesSlot, out defensesSlot.addHeroButton, out defensesSlot.portraitButton, out defensesSlot.removeHeroButton);

			TeamHeroInfoRuneTab runeTab = component as TeamHeroInfoRuneTab;
			if (runeTab != null)
				for (int slot = 0; slot < runeTab.runeSlots.Length; slot++)
					runeTab.runeSlots[slot].slot = slot;

			// The progression cinematic's stars, one per quality, read from the children of starsParent.
			StarUpHero starUp = component as StarUpHero;
			if (starUp != null)
				starUp.starsParent = Children(starUp, "starsParent", 6, typeof(StarContainerHeroStarUp));
			PromoteHero promote = component as PromoteHero;
			if (promote != null)
				promote.starsParent = Children(promote, "starsParent", 6, typeof(GUI3DGenericTransition));

			// One faction filter per faction of the master list, all on.
			CollectionScreen collection = component as CollectionScreen;
			if (collection != null)
			{
				string[] factions = { "Faction1", "Faction2", "Faction3" };
				collection.factionToggles = new CollectionScreen.FactionToggle[factions.Length];
				for (int i = 0; i < factions.Length; i++)
				{
					GameObject toggle = Child(collection.transform, "factionToggle" + i);
					collection.factionToggles[i] = new CollectionScreen.FactionToggle { factionId = factions[i], toggle = toggle.AddComponent<Toggle>() };
					collection.factionToggles[i].toggle.isOn = true;
				}
			}

			// The result screen shows one hero progress view per hero of the battle ("1-heroes" … "5-heroes").
			ResultScreen result = component as ResultScreen;
			if (result != null)
			{
				GameObject layout = Child(result.transform, "heroesLayout");
				result.heroesLayout = layout.AddComponent<GUI3DLayout>();
				result.heroesLayout.layoutObjects = new GUI3DLayout.LayoutObjects[result.heroProgressGUIs.Length];
				for (int n = 1; n <= result.heroProgressGUIs.Length; n++)
				{
					GameObject[] shown = new GameObject[n];
					for (int i = 0; i < n; i++)
						shown[i] = result.heroProgressGUIs[i].gameObject;
					result.heroesLayout.layoutObjects[n - 1] = new GUI3DLayout.LayoutObjects { layoutId = n + "-heroes", objects = shown };
				}
			}

			// The campaign map's one campaign.
			CampaignButton campaignButton = component as CampaignButton;
			if (campaignButton != null)
				campaignButton.campaignEntryId = "campaign1";

			LoadingGameScreen loading = component as LoadingGameScreen;
			if (loading != null)
			{
				GameObject chibi = new GameObject("chibiImage");
				chibi.transform.SetParent(loading.transform, false);
				GameObject model = new GameObject("modelImage");
				model.transform.SetParent(loading.transform, false);
				loading.characters = new[] { new LoadingGameScreen.LoadingCharacterInfo { chibiImage = chibi, modelImage = model, avatarId = "paladin" } };
			}
		}
	}
}
