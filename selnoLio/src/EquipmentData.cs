/*
 * Serializable equipment record whose HP and CRI Actor.SetData adds in by id. Type starts at None
 * (-1), so an unset type is never mistaken for Weapon (0).
 */
using System;

[System.Serializable]
public class EquipmentData 
{
	public enum EquipmentType {None = -1, Weapon, Armour, Accessory};		// 武器，盔甲，饰品
	public EquipmentType Type = EquipmentType.None;							// 装备种类

	public int Id { get; set; }												// 数据唯一标识Id
	public string Name { get; set; }										// 装备名
	public string Desc { get; set; }										// 描述
	public double HP { get; set; }											// 生命值
	public double ATK { get; set; }											// 攻击
	public double CRI { get; set; }											// 暴击率
	public double Exp { get; set; }											// 经验
	public int Level { get; set; }											// 等级
}
