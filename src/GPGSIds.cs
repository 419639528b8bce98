/// <summary>
/// Holds as compile-time constants the string identifiers for seven achievements and one
/// leaderboard, so callers can pass a named constant instead of repeating the literal text in each
/// place it is needed.
/// </summary>
public static class GPGSIds
{
	public const string achievement_unlock_hipster = "YOUR_ACHIEVEMENT_ID_UNLOCK_HIPSTER";
	public const string achievement_unlock_koneko = "YOUR_ACHIEVEMENT_ID_UNLOCK_KONEKO";
	public const string achievement_unlock_dekora = "YOUR_ACHIEVEMENT_ID_UNLOCK_DEKORA";
	public const string leaderboard_high_scores = "YOUR_LEADERBOARD_ID_HIGH_SCORES";
	public const string achievement_unlock_hosuto = "YOUR_ACHIEVEMENT_ID_UNLOCK_HOSUTO";
	public const string achievement_unlock_gyaru = "YOUR_ACHIEVEMENT_ID_UNLOCK_GYARU";
	public const string achievement_unlock_tuxedo = "YOUR_ACHIEVEMENT_ID_UNLOCK_TUXEDO";
	public const string achievement_unlock_calico = "YOUR_ACHIEVEMENT_ID_UNLOCK_CALICO";
}
