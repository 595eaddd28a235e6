// Replacement for Google Play Games' PlayGamesPlatform (a sign-in service, not rebuilt): a plain stand-in over the engine
// stand-in's Social platform. Activate makes it Social.Active; IncrementAchievement is recorded and answered true.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		static PlayGamesPlatform instance;
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void SignOut() { StandIn.signedIn = false; }

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			StandIn.Achievements.Add(achievementID + " +" + steps);
			if (callback != null) callback(true);
		}
	}
}
