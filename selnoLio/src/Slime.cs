/*
 * Monster actor that attacks Controller.Heros[0] and is driven by animation events like the hero.
 * Basic walks to the hero in 0.5 s and only then plays the attack. FRAME_BASIC_START either hurts
 * the hero with combo-scaled damage or, when the quest's Answer differs from Correct, makes the
 * hero dodge, which leads to the hero's counter. After a hit the slime walks back and OnReturn
 * broadcasts PlayerShowQuest while the hero has HP. On death it fades out and GameWin is
 * broadcast.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;

public class Slime : Actor 
{
	public SlimeType SlimeType;
	[SpineAnimation("", "skeletonAnimation")]public string BasicAttackName = "BASIC_ATTACK";
	[SpineAnimation("", "skeletonAnimation")]public string IdleName = "IDLE";
	[SpineAnimation("", "skeletonAnimation")]public string HurtName = "HURT";
	[SpineAnimation("", "skeletonAnimation")]public string RunName = "MOVE";

	public override void Awake()
	{
		base.Awake();
		Type = ActorType.Slime;
	}

	private void constructFSM()									// 角色状态机动作构造
	{
		// 角色状态机动作构造流程分为 2 步骤
		// step 1：必须初始化状态机的起始状态
		this.InitializeStateMachine<ActorState>(ActorState.Idle, logTransitions: true, logActions: true);

		// step 2：建立状态机转适关系
		// 要想满足状态机的转换条件，必须满足从某个状态转换到另外的状态
		// 如 是先从某个状态 A，切换到状态 B

		// Idle 至各状态
		this.AddTransitionToState(ActorState.Idle, ActorState.Idle, ActorState.Basic, ActorState.Dead, ActorState.Hurt, ActorState.Run, ActorState.Dodge);
		// No Advance state is registered, so this actor has only the basic attack and the dodge
		// and counter path.
		this.AddTransitionToState(ActorState.Hurt, ActorState.Idle, ActorState.Dead);
		this.AddTransitionToState(ActorState.Run, ActorState.Idle);
		this.AddTransitionToState(ActorState.Dead, ActorState.Idle);
		this.AddTransitionToState(ActorState.Basic, ActorState.Idle);
		this.AddTransitionToState(ActorState.Dodge, ActorState.Counter);
		this.AddTransitionToState(ActorState.Counter, ActorState.Idle);
	}

	public override void Start()
	{
		base.Start();

		constructFSM();
		SkeletonAnimation.state.Event += handleFrameEvent;
	}

	/// <summary>
	/// 处理动画帧事件.
	/// </summary>
	/// <param name="state">State.</param>
	/// <param name="trackIndex">Track index.</param>
	/// <param name="e">E.</param>
	private void handleFrameEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		if (e.Data.name == "FRAME_BASIC_START")
		{
			Actor actor = Target.GetComponent<Actor>();  
			if (CurrentState.Equals(ActorState.Counter)) 
			{
				// 敌人回击音效
				AudioManager.Instance.PlaySfx(AudioManager.Instance.SlimeAttackSfx);
				actor.TriggerHurt(ATK);  
			}  
			else //是怪兽攻击英雄的基础攻击普通攻击  
			{  
				QuestData quest = Controller.Model.GetCurrentQuest();  

				// With ATK 10, a MonsterCombo of 0 to 2 gives 10, from THREE_COMBO_COUNT up to
				// below FIVE_COMBO_COUNT gives 15, and FIVE_COMBO_COUNT or more gives 20; a
				// negative combo leaves 0.
				if (quest.Answer == quest.Correct)
				{
					double finalDamage = 0;
					if (Controller.MonsterCombo >= 0 && Controller.MonsterCombo < 3)
					{
						finalDamage = ATK;
					}
					else if (Controller.MonsterCombo >= GameController.THREE_COMBO_COUNT && Controller.MonsterCombo < GameController.FIVE_COMBO_COUNT)
					{
						finalDamage = ATK * 1.5f;
					}
					else if (Controller.MonsterCombo >= GameController.FIVE_COMBO_COUNT)
					{
						finalDamage = ATK * 2.0f;
					}
					// 敌方获得攻击
					AudioManager.Instance.PlaySfx(AudioManager.Instance.SlimeAttackSfx);
					actor.TriggerHurt(finalDamage);  
				}  
				else    
				{  
					// The hero's dodge runs its Dodge and Counter states, and the end of its
					// counter calls Return on this slime, which reaches OnReturn below.
					Controller.ShowTextEffect(0);

					// 友军闪避
					actor.TriggerDodge();  
				}  
			}
		}  
		else if(e.Data.name == "FRAME_BASIC_END")
		{
			// In a counter the slime stays put and sends its target back. On the normal path the
			// slime returns only after a hit.
			if (CurrentState.Equals(ActorState.Counter))
			{
				Actor actor = Target.GetComponent<Actor>();  
				if (!actor.IsDead)  
				{  
					actor.Return();
				}
				Target = null;  
				ChangeCurrentState(ActorState.Idle); 
			}
			else
			{
				QuestData quest = Controller.Model.GetCurrentQuest();  
				if (quest.Answer == quest.Correct)
				{  
					// 敌人归位，归位动作在OnReturn
					transform.DOMove(OriginPos, 0.5f).OnComplete(OnReturn);
				}  
				else
				{  

					Target = null;  
					ChangeCurrentState(ActorState.Idle);  
				}  
			}
		} 
		else if (e.Data.name == "FRAME_HURT_END")
		{
			ChangeCurrentState(ActorState.Idle);  
		}
	}

	public override void OnReturn ()
	{
		Target = null;
		ChangeCurrentState(ActorState.Idle);

		// When the hero is at zero HP or below, no next question is broadcast, and the hero's
		// death animation ends the game instead.
		if (Controller.Heros[0].CurHP <= 0)
		{
		}
		else
		{
			AudioManager.Instance.PlaySfx(AudioManager.Instance.NextQuestSfx);
			Messenger.Broadcast("PlayerShowQuest");
		}
	}

	// 用以触发角色的抢攻动作
	public override void Basic()	
	{
		Actor actor = Controller.Heros[0];
		Target = actor.transform;
		// The attack animation starts only once the approach tween completes, unlike the hero,
		// whose dash and animation run together.
		gameObject.transform.DOMove(actor.transform.position, 0.5f).OnComplete(onBasicApproach);
	}

	private void onBasicApproach()
	{
		SetAnimation(0, BasicAttackName, false);
	}

	// 用以触发角色的受击动作
	public override void TriggerHurt (double damage)
	{
		// Follows the same damage flow as the hero, but it drains the monster HP bar.
		CurHP -= damage;
        if (!IsThunder)
        {
            StartCoroutine(HurtRoutine());
        }
		
		InitCBT(damage.ToString());
		Controller.View.MonsterHP.GetComponent<HP>().SubHP(damage);
		ChangeCurrentState(ActorState.Hurt);
	}

	// 用以实际执行角色的受击动作
	public override void Hurt()
	{
		if (CurHP <= 0)  
		{  
			AudioManager.Instance.PlaySfx(AudioManager.Instance.SlimeDeadSfx);
			IsDead = true;
			ChangeCurrentState(ActorState.Dead);  
		}  
		else  
		{  
			SetAnimation(0, HurtName, false); 
		}
	}

	// 用以执行角色的死亡动作
	public override void Dead()
	{
		AudioManager.Instance.PlaySfx(AudioManager.Instance.SlimeDeadSfx);
		// The fade takes about 1 s, so GameWin is raised once the slime has mostly faded; its routine
		// starts first, as the fade's end hides the slime and stops both in the same frame.
		StartCoroutine(deadRoutine());
		StartCoroutine(FadeOut(SkeletonAnimation));
	}

	private IEnumerator deadRoutine()
	{
		yield return new WaitForSeconds(1.0f);
		Messenger.Broadcast("GameWin");
	}

	public override void Idle()
	{
		SetAnimation(0, IdleName, true);
	}

	public override void Run()
	{
		SetAnimation(0, RunName, true);
	}

	public override void Dodge()
	{
		// Steps 1.5 units right, away from the hero, then enters Counter.
		Vector3 tmpPos = new Vector3(transform.position.x + 1.5f, transform.position.y, transform.position.z );
		transform.DOMove(tmpPos, 0.2f).OnComplete(onDodge);
	}

	private void onDodge()
	{
		ChangeCurrentState(ActorState.Counter);
	}

	public override void Counter()
	{
		// After the 0.2 s return the basic attack plays against Heros[0], and the Counter state
		// makes its START event deal plain ATK.
		transform.DOMove(OriginPos, 0.2f).OnComplete(onCounter);
	}

	private void onCounter()
	{
		Actor actor = Controller.Heros[0];
		Target = actor.transform;
		SetAnimation(0, BasicAttackName, false);
	}
}
