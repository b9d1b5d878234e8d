// Stand-in for the online leaderboard service (an outside sign-in service that cannot be had here):
// it answers as a signed-out, offline service would and logs what it was asked.
using UnityEngine;

namespace VelveNo.Curious.Leaderboard
{
	public static class LeaderboardService
	{
		public static bool IsSignedIn { get { return false; } }
		public static string LastShown;

		public static void ShowLeaderboard(string player, string score)
		{
			LastShown = player + ":" + score;
			Debug.Log("LeaderboardService (stand-in): signed out, offline; not shown (" + player + ", score " + score + ")");
		}
	}
}
