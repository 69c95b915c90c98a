/// <summary>
/// Holds static string identifiers: an app id, a package name, six achievement ids (levels one to
/// five and free mode) and three leaderboard ids. They are public static fields that are not
/// readonly, so any code can read them without an instance and can also reassign them at runtime.
/// </summary>
public static class Googleid {

	public static string app_id = "YOUR_APP_ID";
	public static string package_name = "com.example.platformer";

	/* Resource R.string */
	public static string achievement_pass_level_1= "YOUR_ACHIEVEMENT_PASS_LEVEL_1_ID";
	public static string achievement_pass_level_2= "YOUR_ACHIEVEMENT_PASS_LEVEL_2_ID";
	public static string achievement_pass_level_3= "YOUR_ACHIEVEMENT_PASS_LEVEL_3_ID";
	public static string achievement_pass_level_4= "YOUR_ACHIEVEMENT_PASS_LEVEL_4_ID";
	public static string achievement_pass_level_5= "YOUR_ACHIEVEMENT_PASS_LEVEL_5_ID";
	public static string achievement_unlocked_free_mode= "YOUR_ACHIEVEMENT_UNLOCKED_FREE_MODE_ID";

	public static string leaderboard_top_level_passed= "YOUR_LEADERBOARD_TOP_LEVEL_PASSED_ID";
	public static string leaderboard_top_the_best_score= "YOUR_LEADERBOARD_TOP_THE_BEST_SCORE_ID";
	public static string leaderboard_smallest_dead_when_passed_free_mode= "YOUR_LEADERBOARD_SMALLEST_DEAD_WHEN_PASSED_FREE_MODE_ID";


}
