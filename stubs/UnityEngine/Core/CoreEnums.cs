// Stand-in for Unity's enums of the engine core: log types, platforms, reachability, languages, primitives.
namespace UnityEngine
{
	/// <summary>
	/// Lacks Unity's Assert, so Warning, Log and Exception number one lower than in Unity.
	/// </summary>
	public enum LogType
	{
		Error,
		Warning,
		Log,
		Exception
	}

	public enum RuntimePlatform
	{
		OSXPlayer,
		WindowsPlayer,
		WindowsWebPlayer,
		IPhonePlayer,
		Android,
		WebGLPlayer
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public enum PrimitiveType
	{
		Sphere
	}
}
