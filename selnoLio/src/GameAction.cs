/// <summary>What the game is doing when the main scene opens.</summary>
public enum GameAction
{
	None,
	Normal,
	Match
}

/// <summary>Which guild page the main scene is on.</summary>
public enum MainAction
{
	None,
	GuildCreate,
	GuildIndex,
	GuildSearch
}
