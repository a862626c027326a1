/*
 * Plain guild record with public fields and no logic; each field starts at its type's default.
 */
using UnityEngine;

public class GuildData   
{
	public int Id;
	public string Name;
	public long Exp;
	public int Icon;
	public long Diamond;
	public long Gold;
	public int MaxMembers;
	public int CurrentMembers;
	public long Awards;
	public string Desc;
	public int Creator;
	public int Pos;
}
