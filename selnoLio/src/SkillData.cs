/*
 * Serializable skill record; every instance gets its own empty Buff dictionary mapping effect
 * names to numbers, so entries can be added straight away.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class SkillData 
{
	public string Id { get; set; }							// 数据唯一标识Id
	public string Name { get; set; }						// 技能的名字
	public string Desc { get; set; }						// 技能的描述
	public string Icon { get; set; }						// 技能的图标ICON
	public int Cost { get; set; }							// 技能的耗蓝，集气程度
	public int HitRange { get; set; }						// 影响范围，如0，单体，1，群体

	public Dictionary<string, double> Buff = new Dictionary<string, double>();		// 显示该技能产生的影响(加减乘数，时间等)
}
