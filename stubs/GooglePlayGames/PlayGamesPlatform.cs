// Stands in for GooglePlayGames.PlayGamesPlatform (the Google Play Games sign-in and achievements
// service). Signing in, silent or not, signs in a local player ("LocalPlayer", id "local"); reported
// achievement progress is kept in memory, printed, and listed by ShowAchievementsUI; sign-out signs
// out. EngineRuntime.Reset clears it all.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform instance;

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? (instance = new PlayGamesPlatform()); }
		}

		static PlayGamesPlatform()
		{
			EngineRuntime.OnReset += () =>
			{
				instance = null;
				DebugLogEnabled = false;
				Social.Active = null;
			};
		}

		private readonly LocalPlayer player = new LocalPlayer();
		private readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

		/// <summary>Makes this the platform behind UnityEngine.Social.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return player; }
		}

		public bool IsAuthenticated()
		{
			return player.authenticated;
		}

		/// <summary>Calls back at once with (success, error): the local player is always signed in.</summary>
		public void Authenticate(Action<bool, string> callback, bool silent)
		{
			player.authenticated = true;
			Console.WriteLine("[social] signed in " + player.userName + (silent ? " (silent)" : ""));
			if (callback != null)
				callback(true, null);
		}

		public void SignOut()
		{
			player.authenticated = false;
			Console.WriteLine("[social] signed out");
		}

		/// <summary>Records the progress (kept at its highest); fails when nobody is signed in.</summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = player.authenticated && !string.IsNullOrEmpty(achievementID);
			if (ok)
			{
				double old;
				achievements[achievementID] = achievements.TryGetValue(achievementID, out old) ? Math.Max(old, progress) : progress;
				Console.WriteLine("[social] achievement " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
			}
			if (callback != null)
				callback(ok);
		}

		/// <summary>Prints the unlocked achievements (progress 100 or more).</summary>
		public void ShowAchievementsUI()
		{
			string[] unlocked = achievements.Where(a => a.Value >= 100).Select(a => a.Key).ToArray();
			Console.WriteLine("[social] achievements: " + (unlocked.Length == 0 ? "none" : string.Join(", ", unlocked)));
		}

		private class LocalPlayer : ILocalUser
		{
			public bool authenticated { get; set; }

			public string userName
			{
				get { return "LocalPlayer"; }
			}

			public string id
			{
				get { return "local"; }
			}
		}
	}
}
