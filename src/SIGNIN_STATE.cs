/// <summary>
/// What a MESSAGE.SIGNIN request asks for once signed in; each value is the MESSAGE number of that
/// request, the same numbers SlidePopup sends.
/// </summary>
public enum SIGNIN_STATE
{
	MULTI = (int)MESSAGE.MULTIPLAY,
	ACHIEVEMENT = (int)MESSAGE.SHOW_ACHIEVEMENTS,
	LEADERBOARDS = (int)MESSAGE.SHOW_LEADERBOARDS
}
