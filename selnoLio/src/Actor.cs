/*
 * Base for battle characters built on StateMachine. Each TriggerX asks for an ActorState change,
 * and each EnterX forwards to a virtual X that subclasses override to animate and move. It also
 * holds combat stats filled by SetData from CharacterData and the equipment table. It provides
 * DOTween moves back to OriginPos with an overridable OnReturn callback, and Spine colour effects
 * for hurt, thunder and fade-out. OriginPos is first recorded in Awake, so Return depends on Awake
 * having run.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine.Unity;

public class Actor : StateMachine
{
	public double HP;				// 总血量
	public double CurHP;			// 当前剩余血量
	public double ATK;				// 攻击力
	public double CRI;				// 暴击率
	public Vector3 OriginPos { get; set; }			// 指定角色的原始位置
	public bool IsFacingRight;		// 朝向
	public Transform Target { get; set; }			// 指定被攻击的角色
	public bool IsDead { get; set; }				// 是否已死亡
	public CharacterData Data { get; set; }			// 角色所拥有的数据
	public bool IsThunder { get; set; }				// 是否正在被雷劈

	public GameObject CBT;							// 大家的CBT都放这里吧
	public GameController Controller;				// 指定的场景 GameController
	public SkeletonAnimation SkeletonAnimation;		// 骨骼动画组件

	protected ActorType Type;						// 角色类型
	protected string curAnimation = string.Empty;	// 当前动画

	// 使用 Awake() 刷新所有变量的初始化状态
	public virtual void Awake()
	{
		this.Target = null;							// 将被攻击目标设为空
		this.IsDead = false;						// 默认不死亡
		this.OriginPos = this.transform.position;	// 获取原始位置
		this.IsThunder = false;						// 默认被雷劈状态为FALSE
	}

	// 使用 Start() 根据朝向翻转骨骼
	public virtual void Start()
	{
		// FlipX is true for a left-facing actor, so it is the art for right-facing actors that is
		// shown unmirrored.
		SkeletonAnimation.skeleton.FlipX = (IsFacingRight) ? false : true;
	}

	/// <summary>
	/// The base Update is replaced by an empty body, so actors do no per-frame work unless a
	/// subclass overrides this again.
	/// </summary>
	protected override void Update()
	{
	}

	// 喊基本动作触发器
	public void TriggerBasic()
	{
		this.ChangeCurrentState(ActorState.Basic);
	}

	public void EnterBasic(System.Enum previous)
	{
		this.Basic();
	}

	public void ExitBasic(System.Enum next)
	{
	}

	public virtual void Basic()
	{
	}

	// 喊闪避动作触发器
	public void TriggerDodge()
	{
		this.ChangeCurrentState(ActorState.Dodge);
	}

	public void EnterDodge(System.Enum previous)
	{
		AudioManager.Instance.PlaySfx(AudioManager.Instance.DodgeSfx);
		this.Dodge();
	}

	public void ExitDodge(System.Enum next)
	{
	}

	public virtual void Dodge()
	{
	}

	// 喊反击动作触发器
	public void TriggerCounter()
	{
		this.ChangeCurrentState(ActorState.Counter);
	}

	public void EnterCounter(System.Enum previous)
	{
		this.Counter();
	}

	public void ExitCounter(System.Enum next)
	{
	}

	public virtual void Counter()
	{
	}

	// 喊进阶动作触发器
	public void TriggerAdvance()
	{
		this.ChangeCurrentState(ActorState.Advance);
	}

	public void EnterAdvance(System.Enum previous)
	{
		this.Advance();
	}

	public void ExitAdvance(System.Enum next)
	{
	}

	public virtual void Advance()
	{
	}

	// 喊虚拟输入受击触发器
	public virtual void TriggerHurt(double damage)	// 受击
	{
	}

	public void EnterHurt(System.Enum previous)
	{
		this.Hurt();
	}

	public void ExitHurt(System.Enum next)
	{
	}

	public virtual void Hurt()
	{
	}

	// 喊死亡触发器
	public void TriggerDead()
	{
		this.ChangeCurrentState(ActorState.Dead);
	}

	public void EnterDead(System.Enum previous)
	{
		this.Dead();
	}

	public void ExitDead(System.Enum next)
	{
	}

	public virtual void Dead()
	{
	}

	// 喊待机触发器
	public void TriggerIdle()
	{
		this.ChangeCurrentState(ActorState.Idle);
	}

	public void EnterIdle(System.Enum previous)
	{
		this.Idle();
	}

	public void ExitIdle(System.Enum next)
	{
	}

	public virtual void Idle()
	{
	}

	// 喊奔跑触发器
	public void TriggerRun()
	{
		this.ChangeCurrentState(ActorState.Run);
	}

	public void EnterRun(System.Enum previous)
	{
		this.Run();
	}

	public void ExitRun(System.Enum next)
	{
	}

	public virtual void Run()
	{
	}

	// 角色移动回起点
	public void Return()
	{
		// OnReturn fires only after the 0.5 s tween to OriginPos completes; subclasses use it to
		// go idle and pass the turn on.
		this.transform.DOMove(this.OriginPos, 0.5f).OnComplete(OnReturn);
	}

	// 回到起点后的回调
	public virtual void OnReturn()
	{
	}

	// 设置动画
	public void SetAnimation(int trackIndex, string anim, bool loop)
	{
		// A request for the name last set here is ignored, whatever track or loop flag is passed,
		// so the same animation is not restarted by asking again.
		if (curAnimation != anim)
		{
			SkeletonAnimation.state.SetAnimation(trackIndex, anim, loop);
			curAnimation = anim;
		}
	}

	// 受击闪烁协程
	public IEnumerator HurtRoutine()
	{
		// Gives two red-white flashes 0.1 s apart, about 0.3 s in all, and always ends on white.
		SkeletonAnimation.Skeleton.SetColor(Color.red);
		yield return new WaitForSeconds(0.1f);
		SkeletonAnimation.Skeleton.SetColor(Color.white);
		yield return new WaitForSeconds(0.1f);
		SkeletonAnimation.Skeleton.SetColor(Color.red);
		yield return new WaitForSeconds(0.1f);
		SkeletonAnimation.Skeleton.SetColor(Color.white);
	}

	// 被雷劈啦~
	public void Thundered()
	{
		SkeletonAnimation.Skeleton.SetColor(Color.black);
	}

	// 恢复正常
	public void Normal()
	{
		SkeletonAnimation.Skeleton.SetColor(Color.white);
	}

	// 设置角色数据
	public void SetData(CharacterData other)
	{
		Data = other;
		// Armour HP is added only when the armour id is a key in the equipment table; an unknown
		// id falls back to the character's own HP.
		if (GameManager.Instance.Data.Equipments.ContainsKey(Data.Armour))  
		{  
			this.HP = Data.HP + GameManager.Instance.Data.Equipments[Data.Armour].HP;
		}
		else    
		{  
			this.HP = Data.HP; 
		}

        this.HP = 100;

		CurHP = HP;

		ATK = 10; 

		// The critical rate comes from the weapon.
		if (GameManager.Instance.Data.Equipments.ContainsKey(Data.Weapon))  
		{  
			CRI = GameManager.Instance.Data.Equipments[Data.Weapon].CRI;
		}
		else    
		{  
			CRI = 0;  
		}
	}

	public IEnumerator FadeOut(SkeletonAnimation skeletonAnimation)
	{
		// Alpha drops by 0.1 every 0.1 s, so from full opacity it reaches zero in about ten steps,
		// roughly 1 s. The object is then deactivated, which also stops the coroutines running on
		// it.
		while (true)
		{
			yield return new WaitForSeconds(0.1f);
			skeletonAnimation.skeleton.a -= 0.1f;
			if (skeletonAnimation.skeleton.a <= 0)
			{
				this.gameObject.SetActive(false);
				break;
			}
		}
	}

	public void MoveToPos(Vector3 pos, float duration)
	{
		// On arrival onReachPos makes the reached spot the new OriginPos, so later Return calls
		// come back here, and then switches to Idle.
		this.transform.DOMove(pos, duration).SetEase(Ease.Linear).OnComplete(() => 
		{
			onReachPos();
		});
	}

	private void onReachPos()
	{
		this.OriginPos = this.transform.position;
		this.TriggerIdle();
	}

	public void InitCBT(string text)
	{
	}

	// 加血方法
	public void AddHP(double count)
	{
		CurHP += count;
		// Healing is capped at HP, e.g. HP 100, CurHP 95 and count 10 give 100; a negative count
		// lowers CurHP with no floor.
		if (CurHP >= HP)
		{
			CurHP = HP;
		}
	}
}
