/// <summary>
/// Actor states, plus the two actor kinds and one slime kind.
/// </summary>
public enum ActorState
{
	Idle,
	Basic,
	Advance,
	Dead,
	Hurt,
	Run,
	Dodge,
	Counter
}

public enum ActorType
{
	Berserker,
	Slime
}

public enum SlimeType
{
	Normal
}
