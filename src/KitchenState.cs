/// <summary>
/// Kitchen phases in the same start, play, breakdown order as YardState.
/// </summary>
public enum KitchenState
{
	StartGame,
	GamePlay,
	Breakdown
}
