/*
 * Leaderboard collections start at 1, so a zero value names no member.
 */
namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardCollection
	{
		Public = 1,
		Social
	}
}
