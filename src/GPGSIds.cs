/// <summary>
/// Holds the high-scores leaderboard identifier as a compile-time constant string.
/// </summary>
public static class GPGSIds
{
		public const string leaderboard_high_scores = "LEADERBOARD_ID_PLACEHOLDER"; // Leaderboard
}
