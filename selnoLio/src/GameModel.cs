/*
 * Holds one battle's data. Start gives the user the Berserker character from GameManager's
 * character table, reads level_1_1 from the DataTable_Level JSON and resets QuestIndex.
 * GetCurrentQuest returns the quest at QuestIndex. loadQuestData fills Quests with 50 identical
 * sample questions whose Correct value is 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class GameModel : MonoBehaviour {
	
	public List<QuestData> Quests = new List<QuestData>();
	public int QuestIndex { get; set; }
	public LevelData Level = new LevelData();
	public UserData User = new UserData() ;
	
	private void Start(){
		loadUserData();
		loadLevelData("level_1_1");
		QuestIndex = 0;
	}

	private void loadQuestData() {
		for (int i = 0; i < 50; i++) {
			QuestData data = new QuestData();
			data.Id = i;
			data.Question = "谁长的最帅？";
			data.Author = "王小明";
			data.Correct = 1;
			data.Tips = "提示";
			data.Answers.Add("赵一");
			data.Answers.Add("钱二");
			data.Answers.Add("孙三");
			Quests.Add(data);
		}
	}

	private void loadLevelData(string levelName) {
		var text = Resources.Load<TextAsset>("Data/DataTable_Level").text;
		Debug.Log("loadLevelData str = " + text);
		JsonData itemData =  JsonMapper.ToObject(text);
		JsonData temp = itemData["DatatableLevel"];
		Level.ID = levelName;
		// The level id is the key into the DatatableLevel object. Type and subject are stored as
		// integers and cast to the LevelData enums.
		Level.Type = (LevelData.TYPE)(int)temp[Level.ID]["type"];
		Level.Subject = (LevelData.SUBJECT)(int)temp[Level.ID]["subject"];
		// Each wave is a JSON array of strings; the casts of type, subject and each wave entry throw
		// if the JSON types differ.
		for (int i = 0; i < temp[Level.ID]["waves"].Count; i++) {
			List<string> strs = new List<string>();
			for (int j = 0; j < temp[Level.ID]["waves"][i].Count; j++) {
				strs.Add((string)temp[Level.ID]["waves"][i][j]);
			}
			Level.Waves.Add(strs);
		}
	}

	private void loadUserData() {
		CharacterData data = GameManager.Instance.Data.Characters["Berserker"];
		data.State = CharacterData.StateType.Active;
		data.Employ = 1;
		User.Characters.Add(data);
	}
	
	/// <summary>
	/// Quests must hold an entry at QuestIndex, or the List indexer throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public QuestData GetCurrentQuest() {
		return Quests[QuestIndex];
	}
	
}
