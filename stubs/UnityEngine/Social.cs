// Stand-in for the Unity engine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a sign-in service is not rebuilt.
// This is not Unity: sign-in succeeds unless the host turns it off; progress and scores are recorded and answered true;
// the UIs only print that they would open.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public class Local : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return StandIn.signedIn; } }
		public void Authenticate(Action<bool> callback)
		{
			// No service is asked: the result is just StandIn.SignInAllowed, where Unity's active
			// platform signs in with its own service.
			StandIn.signedIn = StandIn.SignInAllowed;
			if (callback != null) callback(StandIn.signedIn);
		}
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			StandIn.Achievements.Add(achievementID + " " + progress);
			if (callback != null) callback(true);
		}
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			StandIn.Scores.Add(board + " " + score);
			if (callback != null) callback(true);
		}
		public void ShowAchievementsUI() { StandIn.Print("Social: the achievements UI would open"); }
		public void ShowLeaderboardUI() { StandIn.Print("Social: the leaderboard UI would open"); }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new Local();
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}
