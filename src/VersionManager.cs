/*
 * Builds the version label drawn in the screen corner for non-production builds or developer
 * players. The label joins internalVersion, the CLIENT_VERSION constant and a revision read from a
 * text resource, and can add the App Engine app name taken from the server URL or the player's
 * shard id. CurrentVersion rebuilds it whenever the server URL has changed.
 */
using UnityEngine;

public class VersionManager : MonoBehaviorSingleton<VersionManager>
{
#region version & file path section
	// Client version number
	private const int CLIENT_VERSION = 8;
	
	public static int GetClientVersion(){
		return CLIENT_VERSION;
	}
	
	private string currentVersion;
	
	// Defined major version number. Default: 0.0.1
	public string internalVersion = "0.0.1";
	
	/// <summary>
	/// Returns the current client version.
	/// </summary>
	/// <value>
	/// The current version.
	/// </value>
	public string CurrentVersion 
	{
		get 
		{
			// Comparing with the last seen URL keeps the resource load and string building out of
			// every OnGUI call unless the server changed.
			if(lastServerURL != GameData.Instance.GetGameServerURL())
			{
				lastServerURL = GameData.Instance.GetGameServerURL();
				UpdateCurrentVersion();
			}
			return currentVersion;
		}
	}
	
	private static string FILE_PATH = "SVNVersion";
	private string revision = string.Empty;
#endregion

#region singleton call
	protected override void Initialize ()
	{
		lastServerURL = GameData.Instance.GetGameServerURL();
		
		UpdateCurrentVersion();
		
		base.useGUILayout = false;
	}
	
	private void UpdateCurrentVersion()
	{
		TextAsset asset = Resources.Load<TextAsset>(FILE_PATH);
		// Without the resource, revision keeps its previous value, which starts as string.Empty.
		if(asset)
			revision = asset.text;
		
		currentVersion = GetClientVersion().ToString() + "." + revision;
		
		if(!string.IsNullOrEmpty(environment))
		{
			currentVersion += " Kong: " + environment;
		}
		
		string gameServiceURL = GameData.Instance.GetGameServerURL();
		if (gameServiceURL.IndexOf(".appspot.com") > 0)
		{
			string server = gameServiceURL.Substring(0, gameServiceURL.IndexOf(".appspot.com"));
			string[] tokens = server.Split( new string[] { "//" }, System.StringSplitOptions.RemoveEmptyEntries );
			if (tokens.Length == 2)
			{
				appEngineApp = tokens[1];
			}
		}
		
		if(!string.IsNullOrEmpty(appEngineApp))
		{
			currentVersion += "\nAE: " + appEngineApp ;
		}
		else if (GameData.Instance.AccountLoginResponseData != null 
			&& !string.IsNullOrEmpty(GameData.Instance.AccountLoginResponseData.shardId))
		{
			currentVersion += "\nShard: " + GameData.Instance.AccountLoginResponseData.shardId ;
		}
		
		// With internalVersion "0.0.1", client version 8 and revision "123", the first line reads
		// "0.0.1.8.123".
		currentVersion = internalVersion + "." + currentVersion ;
	}
	
	public GUIStyle guiStyle;
	
	public void OnGUI()
	{
		if(CheatsScreen.showVersionText == false)
		{
			return;
		}
		
		if(BlackLordInfo.Instance.GetBuildTypeSelector() != BlackLordInfo.BuildTypeSelector.Production ||
		   (GameData.Instance.PlayerData != null && GameData.Instance.PlayerData.PlayerType == PlayerType.Developer))
		{
			// The label is hidden while the Cheats screen is active.
			if(GUI3DManager.Instance.IsActive("Cheats") == true)
			{
				return;
			}
			
			GUI.color = new Color(1f, 1f, 1f, 0.75f);
			
			GUI.Label(new Rect(5, 5, 150, 100), CurrentVersion, guiStyle);
		}
	}
#endregion

#region kongregate environment check section
	private string environment = string.Empty;
	
	// GAE servers
	private string appEngineApp = string.Empty;
	
	private string lastServerURL;
#endregion
}
