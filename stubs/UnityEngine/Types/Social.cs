// Stand-in for the Unity engine: Social and UnityEngine.SocialPlatforms; the local user stays signed out.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static readonly ILocalUser signedOut = new SignedOutUser();

		public static ILocalUser localUser { get { return signedOut; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		public static void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
		public static void ShowAchievementsUI() { }
		public static void ShowLeaderboardUI() { }

		sealed class SignedOutUser : ILocalUser
		{
			public string id { get { return ""; } }
			public string userName { get { return ""; } }
			public bool authenticated { get { return false; } }
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}
