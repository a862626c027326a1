/*
 * Command records a name tag and an index, and its Execute takes the actor it works through. The
 * four subclasses fix Name to "answer", "bomb", "hint" or "hp". Each takes the index from its
 * constructor, except HPCommand, which always uses 0.
 */
using UnityEngine;

public class Command
{
	public string Name { get; set; }	// 标识这个Command的名字
	public int Index { get; set; }		// 标识这个Command所属的数据集合中的索引

	public Command()
	{
	}

	// 由哪个角色起到的作用
	public virtual void Execute(Actor actor)
	{
	}
}

// 显示正常答案
class AnswerCommand : Command
{
	public AnswerCommand(int index_)
	{
		this.Name = "answer";
		this.Index = index_;
	}

	public override void Execute(Actor actor)
	{
	}
}

// 使用道具触发爆炸
class BombCommand : Command
{
	public BombCommand(int index_)
	{
		this.Name = "bomb";
		this.Index = index_;
	}

	public override void Execute(Actor actor)
	{
	}
}

// 使用道具显示提示
class HintCommand : Command
{
	public HintCommand(int index_)
	{
		this.Name = "hint";
		this.Index = index_;
	}

	public override void Execute(Actor actor)
	{
	}
}

// 使用道具加血
class HPCommand : Command
{
	public HPCommand()
	{
		this.Name = "hp";
		this.Index = 0;
	}

	public override void Execute(Actor actor)
	{
	}
}
