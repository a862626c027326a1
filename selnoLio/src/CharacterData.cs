using System;

[System.Serializable]
public class CharacterData 
{
	/// <summary>
	/// Rarity tier of the character.
	/// </summary>
	public enum TYPE{Normal, Rare, Epic};				// 可切换
	public enum AttackType{Melee, Range, Magic};
	public enum StateType{Unactive, Active};

	public TYPE Type = TYPE.Normal;						
	public CharacterData.AttackType AtkType;			// 攻击类型
	public CharacterData.StateType State;				// 当前状态

	public string Id { get; set; }						// 数据唯一标识Id
	public string Name { get; set; }					// 名字
	public string Icon { get; set; }					// 头像
	public string Desc { get; set; }					// 描述
	public double Exp { get; set; }						// 经验
	public int Level { get; set; }						// 等级
	public double STR { get; set; }						// 力量   -> 增加物攻
	public double AGI { get; set; }						// 敏捷	  -> 暴击，闪避
	public double STA { get; set; }						// 耐力   -> 增加防御
	public double HP { get; set; }						// 生命值
	public double DEF { get; set; }						// 防御
	public double ATK { get; set; }						// 攻击
	public double CRI { get; set; }						// 暴击
	public string Skill1 { get; set; }					// 技能1
	public string Skill2 { get; set; }					// 技能2
	public int Weapon { get; set; }						// 武器
	public int Armour { get; set; }						// 盔甲
	public int Accessory { get; set; }					// 饰品
	/// <summary>
	/// Despite the name, this holds a VIP level requirement.
	/// </summary>
	public int Round { get; set; }						// 招募轮次，实为vip等级描述
	public int Gold { get; set; }						// 招募所需金币
	public int Diamond { get; set; }					// 招募所需钻石
	/// <summary>
	/// Holds 0 or 1 but is stored as an int.
	/// </summary>
	public int Employ { get; set; }						// 是否已经雇佣
}
