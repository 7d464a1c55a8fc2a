/*
 * Part of a cheats screen on a 3D GUI screen. It holds static debug switches that any code can
 * read, plus per-screen state for the hero, rune, shard, test-match and avatar-testing tools. It
 * uses Unity's immediate-mode GUILayout to draw a single line of account and server details.
 * Initialization only clears the cached shard list.
 */
using System;
using System.Collections.Generic;

public partial class CheatsScreen : GUI3DScreen {
	public UnityEngine.GameObject background;

	#region Config Consts

	public const string GUI_NAME = "Cheats";

	/// <summary>
	/// Static, so one value is shared by every instance of this screen and by the rest of the
	/// program; these defaults hold until something assigns them.
	/// </summary>
	public static bool showEditors = false;
	public static bool ignoreIdle = false;
	public static bool cheatPopups = false;
	public static bool showVersionText = true;
	public static bool showPerformance = false;
	public static bool enableBattleEditor = false;
	public static bool analyticsEnabledForDeveloper = false;
	public static bool showBattleDebug = false;
	
	#endregion Config Consts

	#region State Vars

	/** Current and next screens. */
	private Mode mode;
	private Mode nextMode;
	private string title;

	private HeroData selectedHero;
	private Dictionary<int, List<string>> runeMainStatsPerSlot = new Dictionary<int, List<string>>();

	/** Scroll positions, needed because of the way that OnGUI rendering works. */
	private UnityEngine.Vector2 scrollPosition;
	private UnityEngine.Vector2 opponentMembersScrollPosition;

	private List<HeroData> testMatchPlayerHeroes;
	private List<HeroData> testMatchEnemyHeroes;

	private List<string> heroTypes;
	private Dictionary<string, List<string>> heroIdsByType;
	private string nextMatchmakingPlayerId = string.Empty;

	private bool shardListQueryInProgress = false;
	/// <summary>
	/// Null means no shard list is held; OnGui3DInit resets it to this state.
	/// </summary>
	private SimpleShardData[] shardsList = null;
	private bool switchingShard = false;
	private string switchingShardResult = null;
	
	
	/// <summary>
	/// Defaults of 1024 by 768.
	/// </summary>
	private float screenHeight = 768f;
	private float screenWidth = 1024f;
	private int mapIndex = 0;
	private bool hideGui = false;
	private CheatsBattleEditor battleEditor = new CheatsBattleEditor();

	#endregion State Vars

	#region Avatar Testing
	private TestingMode testingMode;
	private List<AvatarEntry> testingAvatars = new List<AvatarEntry>();
	private int testingAvatarNumber = 0;
	private int testingAvatarCount = 0;
	private string testingAvatarId = null;
	private string testingErrors = string.Empty;
	private HeroView testingAvatarInstance = null;
	#endregion Avatar Testing

	public static void SetConfiguration(string mapId)
	{
	}

	private void ShowStats()
	{
		// GUILayout calls only work during Unity's GUI pass; the six values fill placeholders {0}
		// to {5} in order.
		UnityEngine.GUILayout.Label(
			string.Format(
				"PlayerId: {0} Shard: {1} Server: {2} Server Version: {3} Master List Version: {4} Developer Master List: {5}",
				GameData.Instance.PlayerData.PlayerId, 
				GameData.Instance.AccountLoginResponseData.shardId,
				GameData.Instance.GetGameServerURL(),
				MonoBehaviorSingleton<GameServer>.Instance.GetServerVersion(),
				GameData.Instance.MasterListUniqueIdentifier,
				GameData.Instance.DeveloperMasterList));
	}

	protected override void OnGui3DInit()
	{
		// Resetting on each init drops any earlier shard query result.
		this.shardsList = null;
	}
}
