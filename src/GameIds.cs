/*
 * Holds achievement and leaderboard ids for two game services, one set per nested class, with
 * matching member names. Each array ending in Required is read by index alongside the id array of
 * the same group, so ForScore[2] pairs with ScoreRequired[2], which is 300; paired arrays must
 * keep the same length and order.
 */
using UnityEngine;

public static class GameIds
{

	public class ID_GPGS
	{
		/// <summary>
		/// This group has no threshold array, unlike the GameCenter group, which has
		/// PlayTimeRequired.
		/// </summary>
		public static readonly string[] IncPlayTimeCount = new string[] {
			"GPGS_ACHIEVEMENT_ID_PLAYCOUNT_1",
			"GPGS_ACHIEVEMENT_ID_PLAYCOUNT_2"
		};		

		public static readonly string LeaderboardId = "GPGS_LEADERBOARD_ID";

		public static readonly string[] ForScore = new string[] {
			"GPGS_ACHIEVEMENT_ID_SCORE_1",
			"GPGS_ACHIEVEMENT_ID_SCORE_2",
			"GPGS_ACHIEVEMENT_ID_SCORE_3",
			"GPGS_ACHIEVEMENT_ID_SCORE_4"
		};
		public static readonly int[] ScoreRequired = new int[] {
			100, 200, 300, 500
		};

		public static readonly string[] ForSpecificScore = new string[] {
			"GPGS_ACHIEVEMENT_ID_SPECIFIC_SCORE_1",
			"GPGS_ACHIEVEMENT_ID_SPECIFIC_SCORE_2",
			"GPGS_ACHIEVEMENT_ID_SPECIFIC_SCORE_3"
		};
		public static readonly int[] SpecificScoreRequired = new int[] {
			0, 99, 499
		};

		public const string DejaVu = "GPGS_ACHIEVEMENT_ID_DEJA_VU";

		public static readonly string[] IncPlayDays = new string[] {
			"GPGS_ACHIEVEMENT_ID_PLAY_DAYS_1",
			"GPGS_ACHIEVEMENT_ID_PLAY_DAYS_2"
		};

		public static readonly string[] ProtectorCount = new string[] {
			"GPGS_ACHIEVEMENT_ID_PROTECTOR_1",
			"GPGS_ACHIEVEMENT_ID_PROTECTOR_2",
			"GPGS_ACHIEVEMENT_ID_PROTECTOR_3",
			"GPGS_ACHIEVEMENT_ID_PROTECTOR_4"
		};
		/// <summary>
		/// Pairs with ProtectorCount by index: the first id with 2, the last with 20.
		/// </summary>
		public static readonly int[] ProtectorCountRequired = new int[] {
			2, 5, 10, 20
		};

		public const string FirstPlay = "GPGS_ACHIEVEMENT_ID_FIRST_PLAY";
	}

	public class ID_GameCenter
	{
		/// <summary>
		/// Three ids paired by index with PlayTimeRequired, so the third pairs with 100.
		/// </summary>
		public static readonly string[] IncPlayTimeCount = new string[] {
			"dalrovio.whitedwarf.achiv_playcount_001",
			"dalrovio.whitedwarf.achiv_playcount_002",
			"dalrovio.whitedwarf.achiv_playcount_003"
		};
		public static readonly int[] PlayTimeRequired = new int[] {
			1, 10, 100
		};

		public static readonly string LeaderboardId = "evrotec.whitedwarf.rank";

		public static readonly string[] ForScore = new string[] {
			"dalrovio.whitedwarf.achiv_score_reach_001",
			"dalrovio.whitedwarf.achiv_score_reach_002",
			"dalrovio.whitedwarf.achiv_score_reach_003",
			"dalrovio.whitedwarf.achiv_score_reach_004"
		};
		public static readonly int[] ScoreRequired = new int[] {
			100, 200, 300, 500
		};

		public static readonly string[] ForSpecificScore = new string[] {
			"dalrovio.whitedwarf.score_specific_001",
			"dalrovio.whitedwarf.score_specific_002",
			"dalrovio.whitedwarf.score_specific_003"
		};
		public static readonly int[] SpecificScoreRequired = new int[] {
			0, 99, 499
		};

		public const string DejaVu =  "dalrovio.whitedwarf.score_same_001";

		public static readonly string[] IncPlayDays = new string[] {
			"dalrovio.whitedwarf.score_total_days_001",
			"dalrovio.whitedwarf.score_total_days_002"
		};
		/// <summary>
		/// Two thresholds paired with the two IncPlayDays ids; the GPGS group has those ids but no
		/// matching array.
		/// </summary>
		public static readonly int[] DaysRequired = new int[] {
			365, 1825
		};

		public static readonly string[] ProtectorCount = new string[] {
			"dalrovio.whitedwarf.shield_collecting_001",
			"dalrovio.whitedwarf.shield_collecting_002",
			"dalrovio.whitedwarf.shield_collecting_003",
			"dalrovio.whitedwarf.shield_collecting_004"
		};
		public static readonly int[] ProtectorCountRequired = new int[] {
			2, 5, 10, 20
		};

	}
}
