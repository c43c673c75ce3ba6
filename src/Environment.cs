/// <summary>
/// Two contexts with explicit values: GAME_PLAY is 0, LEVEL_EDITOR is 1.
/// </summary>
public enum Environment
{
	GAME_PLAY = 0,
	LEVEL_EDITOR = 1
}
