/*
 * Serializable level description. The constructor sets ID to empty, sets Type and Subject to their
 * NONE (-1) values so an unset level differs from QUIZ or LITERATURE (0), and creates an empty
 * Waves list.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class LevelData 
{
	public enum SUBJECT{NONE = -1, LITERATURE, HISTORY, PUZZLE, BIOLOGY, CHEMISTRY, PHYSICS};
	public enum TYPE{NONE = -1, QUIZ, FILLBLANK, READMAP};
	
	public string ID;											// 排列id
	public LevelData.TYPE Type;									// 题目类型，有选择，填空
	public LevelData.SUBJECT Subject;							// 题目学科，有文史，生理化
	public List<List<string>> Waves;							// 每一波怪物信息
    public int CorrectCount;							        // 通关正确题目数

	public LevelData()
	{
		ID = string.Empty;
		Type = LevelData.TYPE.NONE;
		Subject = LevelData.SUBJECT.NONE;
		Waves = new List<List<string>>();
	}
}
