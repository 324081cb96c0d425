/// <summary>
/// State of a run; a run starts in PLAYING.
/// </summary>
public enum GAME_STATE {
	PLAYING,
	GAME_OVER
}
