using TALVEFEN.Ring;
using VelveNo.Curious.Leaderboard;

namespace VelveNo.Curious.Framework
{
	/// <summary>
	/// The leaderboard of a player's profile: shows the player's highest score on the leaderboard service.
	/// </summary>
	public class Leaderboard<T> where T : RingUserProfile
	{
		private T _profile;

		public Leaderboard(T profile)
		{
			_profile = profile;
		}

		public void ShowLeaderboard()
		{
			LeaderboardService.ShowLeaderboard(_profile.GUID, _profile.HighestScore);
		}
	}
}
