#if UNITY_ANDROID
public enum LeaderBoardEnum
{
	e_0_YOUR_LEADERBOARD_ID,
	e_max,
}
#endif