/*
 * Holds a replay as a list of Command objects, created empty.
 */
using System.Collections.Generic;

public class ReplayData
{
	public List<Command> Commands;		// 命令操作集合

	public ReplayData()
	{
		this.Commands = new List<Command>();
	}
}
