/// <summary>Tournament rank titles by score band (Helper.GetRankTitle).</summary>
public enum RankTitle
{
	None,
	Bronze,
	Silver,
	Gold,
	Platinum,
	Diamond
}
