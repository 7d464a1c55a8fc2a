/*
 * Supplies the login identity for the running platform through one lazily created shared instance.
 * Editor builds use an alias id and player name kept in player prefs. Android and iOS builds read
 * the social platform's local user once it is available and authenticated. Each getter chooses its
 * branch from Application.isEditor and Application.platform on every call, turns a missing value
 * into an empty string, and logs the result outside production builds. InitFromCache loads the
 * stored editor values; until then, or until a setter runs, the editor getters report empty
 * strings.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

/**
* Wrapper that handles login data operations for different platforms
**/
public class PlatformLoginData
{
    // Constants
    private const string EditorAccountAliasIdPrefKey = "EditorAccountAliasId";
    private const string EditorPlayerNamePrefKey = "EditorPlayerName";

    private const string PLATFORM_GOOGLE_PLAY = "googleplay";
    private const string PLATFORM_GAME_CENTER = "gamecenter";
    private const string PLATFORM_EDITOR = "editor";

    public static PlatformLoginData Instance
    {
        get
        {
            // Created on first access and kept for the rest of the process.
            if (instance == null)
            {
                instance = new PlatformLoginData();
            }
            return instance;
        }
    }

    public void InitFromCache()
    {
        LoadCachedData();
    }

    private void SaveCachedData()
    {
        // Only editor builds persist the alias id and name, but Save is called on every platform.
        if (Application.isEditor)
        {
            PlayerPrefsWrapper.SetString(EditorAccountAliasIdPrefKey, editorAccountAliasId);
            PlayerPrefsWrapper.SetString(EditorPlayerNamePrefKey, editorPlayerName);
        }
 
        PlayerPrefsWrapper.Save();
    }

    private void LoadCachedData()
    {
        if (Application.isEditor)
        {
            // Absent keys load as empty strings.
            editorAccountAliasId = PlayerPrefsWrapper.GetString(EditorAccountAliasIdPrefKey, string.Empty);
            editorPlayerName = PlayerPrefsWrapper.GetString(EditorPlayerNamePrefKey, string.Empty);
        }
    }

    public void Reset()
    {
        // Clears the editor values and then saves, so in the editor the stored keys are
        // overwritten with empty strings; other platforms only flush player prefs.
        if (Application.isEditor)
        {
            editorAccountAliasId = string.Empty;
            editorPlayerName = string.Empty;
        }

        SaveCachedData();
    }

    public void SetEditorAccountAliasId(string editorPlayerId)
    {
        // Saves only when the value changes, which avoids a player prefs write on repeated calls
        // with the same id.
        if (editorAccountAliasId != editorPlayerId)
        {
            editorAccountAliasId = editorPlayerId;
            SaveCachedData();
        }
    }

    public void SetEditorPlayerName(string editorPlayerName)
    {
        // The parameter shadows the field, so this. is needed to compare and assign the field.
        if (this.editorPlayerName != editorPlayerName)
        {
            this.editorPlayerName = editorPlayerName;
            SaveCachedData();
        }
    }

    public string GetAccountAliasType()
    {
        // The editor check comes first; on Android or iOS a social user must be available and
        // authenticated, otherwise the type is none.
        if(Application.isEditor)
        {
            return PLATFORM_EDITOR;
        }
        else if(Application.platform == RuntimePlatform.Android && 
                SocialChecker.IsAvailable() && 
                SocialChecker.Instance.Authenticated)
        {
            return PLATFORM_GOOGLE_PLAY;
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer && 
                SocialChecker.IsAvailable() && 
                SocialChecker.Instance.Authenticated)
        {
            return PLATFORM_GAME_CENTER;
        }
        else
        {
            return "none";
        }
    }

    public string GetAccountAliasId()
    {
        string accountAliasId = null;

        if(Application.isEditor)
        {
            accountAliasId = editorAccountAliasId;
        }
        else if(Application.platform == RuntimePlatform.Android && 
                SocialChecker.IsAvailable() && 
                SocialChecker.Instance.Authenticated)
        {
            // Both mobile branches read the same Social.localUser id; only the returned alias type
            // differs.
            accountAliasId = Social.localUser.id;
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer && 
                SocialChecker.IsAvailable() && 
                SocialChecker.Instance.Authenticated)
        {
            accountAliasId = Social.localUser.id;
        }

        // Default to empty string in case of null.
        if (accountAliasId == null)
        {
            accountAliasId = string.Empty;
        }
        if (MonoBehaviorSingleton<BlackLordInfo>.Instance.GetBuildTypeSelector() != BlackLordInfo.BuildTypeSelector.Production)
        {
            Debug.Log("PlatformLoginData.GetAccountAliasId(): " + accountAliasId);
        }
        return accountAliasId;
    }

    public string GetAccountAliasToken()
    {
        string accountAliasToken = null;

        // The editor branch leaves the token null, which becomes an empty string below.
        if(Application.isEditor)
        {
            //crendentials not needed in editor
        }
        else if(Application.platform == RuntimePlatform.Android && 
                SocialChecker.IsAvailable() && 
                SocialChecker.Instance.Authenticated)
        {
            // An authenticated social user on Android or iOS gets the same fixed non-empty token
            // string.
            accountAliasToken = "magic";
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer && 
                SocialChecker.IsAvailable() && 
                SocialChecker.Instance.Authenticated)
        {
            accountAliasToken = "magic";
        }

        // Default to empty string in case of null.
        if (accountAliasToken == null)
        {
            accountAliasToken = string.Empty;
        }
        if (MonoBehaviorSingleton<BlackLordInfo>.Instance.GetBuildTypeSelector() != BlackLordInfo.BuildTypeSelector.Production)
        {
            Debug.Log("PlatformLoginData.GetAccountAliasToken(): " + accountAliasToken);
        }
        return accountAliasToken;
    }

    /// <summary>
    /// Unlike the other getters, this checks the platform before the editor flag and does not
    /// require an authenticated social user, so an Android device reports Google Play even when
    /// signed out.
    /// </summary>
    public string GetPlatformName()
    {
        // Get platform name
        if(Application.platform == RuntimePlatform.Android)
        {
            return "Google Play";
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return "Game Center";
        }
        else if(Application.isEditor)
        {
            return "Editor";
        }
        else
        {
            return "None";
        }
    }

    public string GetPlatformUserName()
    {
        string userName = null;

        // The editor uses the stored player name; on mobile the name comes from the social user
        // only when authenticated, otherwise it stays null and becomes empty.
        if(Application.isEditor)
        {
            userName = editorPlayerName;
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            if(SocialChecker.IsAvailable() && SocialChecker.Instance.Authenticated)
            {
                userName = Social.localUser.userName;
            }
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if(SocialChecker.IsAvailable() && SocialChecker.Instance.Authenticated)
            {
                userName = Social.localUser.userName;
            }
        }

        // Default to empty string in case of null.
        if (userName == null)
        {
            userName = string.Empty;
        }
        if (MonoBehaviorSingleton<BlackLordInfo>.Instance.GetBuildTypeSelector() != BlackLordInfo.BuildTypeSelector.Production)
        {
            Debug.Log("PlatformLoginData.GetPlatformUserName(): " + userName);
        }
        return userName;
    }

    // Checks if the user can edit his player name.
    public bool GetAllowPlayerNameEdit()
    {
        // Editing is allowed in the editor and on mobile when no social user is authenticated; an
        // authenticated social user fixes the name.
        if(Application.isEditor)
        {
            return true;
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            if(SocialChecker.IsAvailable() && SocialChecker.Instance.Authenticated)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if(SocialChecker.IsAvailable() && SocialChecker.Instance.Authenticated)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        // Any other non-editor platform falls through to false.
        return false;
    }

    private static PlatformLoginData instance;

    /// <summary>
    /// Editor-only identity values, loaded by LoadCachedData and written by SaveCachedData.
    /// </summary>
    private string editorAccountAliasId;
    private string editorPlayerName;
}
