/*
 * String ids for the client platform, sent as clientPlatformId in the account login.
 */
using UnityEngine;


public class PlatformType {
  public const string PLATFORM_ANDROID = "android";
  public const string PLATFORM_EDITOR = "editor";
  public const string PLATFORM_IOS = "ios";
  public const string PLATFORM_WEB = "web";
  public const string PLATFORM_UNKNOWN = "unknown";

  /// <summary>
  /// Holds four ids and leaves out PLATFORM_UNKNOWN. This matches isValid, which returns false for
  /// the unknown id, for null and for any other string.
  /// </summary>
  public static string[] ALL_TYPES = new string[] { PLATFORM_ANDROID, PLATFORM_EDITOR, PLATFORM_IOS, PLATFORM_WEB };

  public static bool isValid(string s) {
    return PLATFORM_ANDROID == s || PLATFORM_EDITOR == s || PLATFORM_IOS == s || PLATFORM_WEB == s;
  }
}
