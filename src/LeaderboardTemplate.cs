/// <summary>
/// Maps a leaderboard key to its Google Play and Game Center ids.
/// </summary>
public class LeaderboardTemplate
{
	public string Key;
	public string GoogleId;
	public string GameCenterId;
}
