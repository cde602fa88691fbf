/// <summary>
/// Workshop phases in the same start, play, breakdown order as YardState.
/// </summary>
public enum WorkshopState
{
	StartGame,
	GamePlay,
	Breakdown
}
