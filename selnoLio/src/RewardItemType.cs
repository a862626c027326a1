/// <summary>
/// A reward's item, cast from the server's int item_type: 1 gold, 2 diamond, then the battle items.
/// </summary>
public enum RewardItemType
{
	Coin = 1,
	Diamond = 2,
	Boom = 3,
	Help = 4,
	Search = 5,
	Time = 6
}
