/// <summary>
/// PlayerPrefs keys, and the play state handed from the menus to the level scenes.
/// </summary>
public static class StaticStrings
{
	public const string SCREENMODE = "SCREENMODE";
	public const string WAKEUP = "WAKEUP";
	public const string VIBRATION = "VIBRATION";
	public const string RATED = "RATED";
	public const string SMALLESTDEAD = "SMALLESTDEAD";
	public const string HIGHSCORE = "HIGHSCORE";
	public const string CURRENTLEVEL = "CURRENTLEVEL";
	public const string CURRENTLEVELTIME = "CURRENTLEVELTIME";
	public const string CURRENTLIVE = "CURRENTLIVE";
	public const string CURRENTSCORE = "CURRENTSCORE";

	/// <summary>0 the normal run with lives, 2 the free (endless) mode.</summary>
	public static int MODEPLAY;
	/// <summary>True when a level was opened from the level select.</summary>
	public static bool LEVELMODE;
	/// <summary>Seconds a dialog takes to open or close.</summary>
	public static float timeFade = 0.3f;
}
