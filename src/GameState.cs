/// <summary>
/// Three states, numbered implicitly: Prepare 0, Playing 1, FinishLevel 2.
/// </summary>
public enum GameState
{
	Prepare,
	Playing,
	FinishLevel
}
