/*
 * Groups constant identifiers for five point-threshold achievements and one ranking leaderboard,
 * so calls use names instead of repeating the strings.
 */
using UnityEngine;

public static class GPGValues {

	public const string achievement_400_pts = "ACHIEVEMENT_400_PTS_ID";
	public const string achievement_300_pts = "ACHIEVEMENT_300_PTS_ID";
	public const string achievement_200_pts = "ACHIEVEMENT_200_PTS_ID";
	public const string achievement_100_pts = "ACHIEVEMENT_100_PTS_ID";
	public const string achievement_1000_pts = "ACHIEVEMENT_1000_PTS_ID";
	public const string leaderboard_ranking = "LEADERBOARD_RANKING_ID";

}
