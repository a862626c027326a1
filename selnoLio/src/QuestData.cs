using System.Collections.Generic;

public class QuestData
{
	public int Id;								// 编号id
	public int Discipline;						// 学科序号
	public string Question;						// 问题主题
	public string Author;						// 作者
	public string Tips;							// 百科
	public List<string> Answers = new List<string>();	// 从合集列表中随机抽出来的一些正确错误答案
	/// <summary>
	/// -1 means not yet answered; it is checked against Correct to tell right from wrong.
	/// </summary>
	public int Answer = -1;						// 玩家选择的答案
	public bool IsHint;							// 是否启动提示
	public bool IsItem;							// 是否启动提示道具
	public int Correct;							// 正确答案标识
}
