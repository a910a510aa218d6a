// Stand-in for the Google Play Games plug-in (GooglePlayGames, .BasicApi, .BasicApi.SavedGame) and
// Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a plain local sign-in that
// keeps and prints achievements, progress and scores. Nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string userName { get; }
		Texture2D image { get; }
		void Authenticate (Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress (string achievementID, double progress, Action<bool> callback);
		void ReportScore (long score, string board, Action<bool> callback);
		void ShowAchievementsUI ();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser => Active.localUser;

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) => Active.ReportProgress (achievementID, progress, callback);

		public static void ReportScore (long score, string board, Action<bool> callback) => Active.ReportScore (score, board, callback);

		public static void ShowAchievementsUI () => Active.ShowAchievementsUI ();
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform ();

		readonly LocalPlayer player = new LocalPlayer ();
		readonly Dictionary<string, double> achievements = new Dictionary<string, double> ();
		readonly Dictionary<string, long> scores = new Dictionary<string, long> ();

		public ILocalUser localUser => player;

		public static void Activate ()
		{
			Social.Active = Instance;
			Engine.Print ("games: platform activated");
		}

		/// <summary>
		/// Ignores silent and always signs in at once with success, unlike the plug-in, which signs
		/// in through Google Play Games services and can fail.
		/// </summary>
		public void Authenticate (Action<bool> callback, bool silent) => player.Authenticate (callback);

		public void SignOut ()
		{
			player.authenticated = false;
			Engine.Print ("games: signed out");
		}

		public void IncrementAchievement (string achievementID, int steps, Action<bool> callback)
		{
			achievements.TryGetValue (achievementID, out var current);
			achievements[achievementID] = current + steps;
			Engine.Print ("games: " + achievementID + " +" + steps + " = " + achievements[achievementID]);
			callback (true);
		}

		public void ReportProgress (string achievementID, double progress, Action<bool> callback)
		{
			achievements[achievementID] = progress;
			Engine.Print ("games: " + achievementID + " progress " + progress + "%");
			callback (true);
		}

		/// <summary>
		/// Keeps only the highest score per board and always reports success; unlike the plug-in,
		/// it posts nothing to a leaderboard.
		/// </summary>
		public void ReportScore (long score, string board, Action<bool> callback)
		{
			scores.TryGetValue (board, out var best);
			scores[board] = Math.Max (best, score);
			Engine.Print ("games: score " + score + " to " + board);
			callback (true);
		}

		/// <summary>
		/// Prints the stored achievements instead of opening the achievements screen that the
		/// plug-in shows.
		/// </summary>
		public void ShowAchievementsUI () => Engine.Print ("games: achievements [" + string.Join (", ", achievements.Select (a => a.Key + " " + a.Value)) + "]");

		/// <summary>
		/// Prints the best stored score instead of opening the plug-in's leaderboard screen.
		/// </summary>
		public void ShowLeaderboardUI (string leaderboardId)
		{
			scores.TryGetValue (leaderboardId, out var best);
			Engine.Print ("games: leaderboard " + leaderboardId + " best " + best);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	/// <summary>The local player that the stand-in signs in.</summary>
	public class LocalPlayer : ILocalUser
	{
		static readonly Texture2D picture = new Texture2D { name = "PlayerPicture" };

		public bool authenticated { get; internal set; }

		public string userName => authenticated ? "Local Player" : "";

		public Texture2D image => authenticated ? picture : null;

		public void Authenticate (Action<bool> callback)
		{
			authenticated = true;
			Engine.Print ("games: signed in as " + userName);
			callback (true);
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>The game calls nothing here; the namespace exists for the game's using directive.</summary>
	public static class SavedGames
	{
	}
}
