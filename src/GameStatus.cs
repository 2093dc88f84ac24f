/// <summary>
/// State of a run, read by the input, panels and triggers.
/// </summary>
public enum GameStatus
{
	InPlay,
	Lost,
	LostMenu
}
