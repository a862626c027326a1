/// <summary>The battle's states; GameController has an Enter/Exit method for each.</summary>
public enum GameState
{
	Start,
	PlayerShowQuest,
	PlayerAnswerQuest,
	PlayerTimesUp,
	NPCShowQuest,
	NPCAnswerQuest,
	Punishment,
	NextWave,
	Win,
	Lose,
	Pause
}
