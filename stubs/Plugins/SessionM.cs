// Stand-in for the SessionM rewards plug-in: no rewards service here, so nothing is unclaimed
// and nothing has been awarded.
public static class SessionMManager
{
	public static int UnclaimedSessionCount()
	{
		return 0;
	}

	public static int AchievementsAwarded()
	{
		return 0;
	}
}
