/*
 * Hero actor that attacks the monster at Controller.MonsterIndex, driven by named Spine animation
 * events. Start builds its state machine, subscribes handleFrameEvent and starts a blink loop.
 * Basic and Advance dash at the monster while an attack animation plays. A START event deals the
 * damage and an END event sends the hero back to OriginPos, and OnReturn then goes idle and
 * broadcasts NPCShowQuest while the monster lives. Dodge and Counter form a second path: step
 * back, return, strike, then send the monster back.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;

public class Berserker : Actor 
{
	[SpineSlot]public string EyesSlot;
	[SpineAttachment(currentSkinOnly: true, slotField: "EyesSlot")]public string eyesOpenAttachment;
	[SpineAttachment(currentSkinOnly: true, slotField: "EyesSlot")]public string eyesCloseAttachment;
	[SpineAnimation("", "skeletonAnimation")]public string BasicAttackName = "BASIC_ATTACK";
	[SpineAnimation("", "skeletonAnimation")]public string AdvanceAttackName = "ADVANCE_ATTACK";
	[SpineAnimation("", "skeletonAnimation")]public string DeadName = "DEAD";
	[SpineAnimation("", "skeletonAnimation")]public string IdleName = "IDLE";
	[SpineAnimation("", "skeletonAnimation")]public string HurtName = "HURT";
	[SpineAnimation("", "skeletonAnimation")]public string RunName = "RUN";
	[Range(0f, 0.2f)]public float BlinkDuration = 0.05f;

	public override void Awake()
	{
		base.Awake();
		Type = ActorType.Berserker;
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
		this.AddTransitionToState(ActorState.Idle, ActorState.Idle, ActorState.Basic, ActorState.Advance, ActorState.Dead, ActorState.Hurt, ActorState.Run, ActorState.Dodge);
		// As the Idle line shows, the first argument is the source state and the rest are its
		// allowed targets; Dodge may only lead to Counter.
		this.AddTransitionToState(ActorState.Hurt, ActorState.Idle, ActorState.Dead);
		this.AddTransitionToState(ActorState.Run, ActorState.Idle);
		this.AddTransitionToState(ActorState.Dead, ActorState.Idle);
		this.AddTransitionToState(ActorState.Basic, ActorState.Idle);
		this.AddTransitionToState(ActorState.Advance, ActorState.Idle);
		this.AddTransitionToState(ActorState.Dodge, ActorState.Counter);
		this.AddTransitionToState(ActorState.Counter, ActorState.Idle);
	}

	public override void Start()
	{
		base.Start();

		constructFSM();
		SkeletonAnimation.state.Event += handleFrameEvent;
		StartCoroutine(blinkRoutine());
	}

	private IEnumerator blinkRoutine()
	{
		while (true)
		{
			// Waits a random 0.25 to 3 s, closes the eyes for BlinkDuration and reopens them, for
			// as long as the coroutine runs.
			yield return new WaitForSeconds(Random.Range(0.25f, 3f));
			SkeletonAnimation.skeleton.SetAttachment(EyesSlot, eyesCloseAttachment);
			yield return new WaitForSeconds(BlinkDuration);
			SkeletonAnimation.skeleton.SetAttachment(EyesSlot, eyesOpenAttachment);
		}
	}

	/// <summary>
	/// 处理动画帧事件.
	/// </summary>
	/// <param name="state">State.</param>
	/// <param name="trackIndex">Track index.</param>
	/// <param name="e">E.</param>
	private void handleFrameEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		if (e.Data.name == "FRAME_ADVANCE_START")
		{
			AudioManager.Instance.PlaySfx(AudioManager.Instance.KnightAttack2Sfx);

			Actor actor = Target.GetComponent<Actor>();  

			Controller.ShowTextEffect(Controller.HeroCombo);  

			string skillPath = "Character/Berserker/Berserker_Skill_Effect_2";  
			GameObject skillEffect = GameObject.Instantiate(Resources.Load(skillPath, typeof(GameObject)), actor.transform.position, Quaternion.identity) as GameObject; 

			// 进阶必杀技伤害
			double finalDamage = 0;
			// With ATK 10, a HeroCombo from THREE_COMBO_COUNT up to below FIVE_COMBO_COUNT gives
			// 15, and FIVE_COMBO_COUNT or more gives 20; below THREE_COMBO_COUNT finalDamage stays
			// 0.
			if (Controller.HeroCombo >= GameController.THREE_COMBO_COUNT && Controller.HeroCombo < GameController.FIVE_COMBO_COUNT)
			{
				finalDamage = ATK * 1.5f;
			}
			else if (Controller.HeroCombo >= GameController.FIVE_COMBO_COUNT)
			{
				finalDamage = ATK * 2.0f;
			}

			actor.TriggerHurt(finalDamage);  
		} 
		else if (e.Data.name == "FRAME_ADVANCE_END")
		{
			transform.DOMove(OriginPos, 0.533333337f).OnComplete(OnReturn);
		}
		else if (e.Data.name == "FRAME_BASIC_START")
		{
			Actor actor = Target.GetComponent<Actor>();  

			if (CurrentState.Equals(ActorState.Counter)) //英雄闪避后触发反击动作,直接一个技能释放完毕  
			{
				AudioManager.Instance.PlaySfx(AudioManager.Instance.KnightAttack1Sfx);
				Controller.ShowTextEffect(-1);  
				
				string skillPath = "Character/Berserker/Berserker_Skill_Effect_1";  
				GameObject skillEffect = GameObject.Instantiate(Resources.Load(skillPath, typeof(GameObject)), actor.transform.position, Quaternion.identity) as GameObject; 
				actor.TriggerHurt(ATK);  
			}
			else //是英雄攻击敌人的基础攻击普通攻击  
			{  
				// On a wrong answer nothing is dealt here, and FRAME_BASIC_END then clears the
				// target and goes idle without moving back.
				QuestData quest = Controller.Model.GetCurrentQuest();  
				if (quest.Correct == quest.Answer) //回答正确，直接一个技能释放完毕
				{  

					AudioManager.Instance.PlaySfx(AudioManager.Instance.KnightAttack1Sfx);  
					Controller.ShowTextEffect(Controller.HeroCombo);  

					string skillPath = "Character/Berserker/Berserker_Skill_Effect_1";
					GameObject skillEffect = GameObject.Instantiate(Resources.Load(skillPath, typeof(GameObject)), actor.transform.position, Quaternion.identity) as GameObject;
					actor.TriggerHurt(ATK);  
				}  
			}
		}
		else if(e.Data.name == "FRAME_BASIC_END")
		{
			// After a counter the hero stays where Counter placed it. The monster is the one sent
			// back, through its own Return and OnReturn, if it is still alive.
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
				if (quest.Correct == quest.Answer) //回答正确,回到原来位置  
				{  
					transform.DOMove(OriginPos, 0.5f).OnComplete(OnReturn);
				}  
				else
				{  
					Target = null;  
					ChangeCurrentState(ActorState.Idle);  
				}  
			}
		}  
		else if (e.Data.name == "FRAME_DEAD_END")
		{
			Messenger.Broadcast("GameLose");
		}
		else if (e.Data.name == "FRAME_HURT_END")
		{
			ChangeCurrentState(ActorState.Idle);  
		}
	}

	// 用以触发角色的抢攻动作
	public override void Basic()	
	{
		// Target is the monster at MonsterIndex when the call is made; the dash tween runs
		// alongside the animation and has no completion callback.
		Actor actor = Controller.Monsters[Controller.MonsterIndex];
		Target = actor.transform;
		SetAnimation(0, BasicAttackName, false);
		gameObject.transform.DOMove(actor.transform.position, 0.43333334f);
	}

	// 用以触发角色的进阶必杀动作
	public override void Advance()
	{
		Actor actor = Controller.Monsters[Controller.MonsterIndex];
		Target = actor.transform;
		SetAnimation(0, AdvanceAttackName, false);
		gameObject.transform.DOMove(actor.transform.position, 0.73333335f);
	}

	// 用以触发角色的受击动作
	public override void TriggerHurt (double damage)
	{
		// CurHP may go below zero, because the zero check is done later in Hurt. While IsThunder
		// is set the red flash is skipped, so the black thunder colour stays.
		CurHP -= damage;
        if (!IsThunder)
        {
            StartCoroutine(HurtRoutine());
        }
		
		Controller.View.HeroHP.GetComponent<HP>().SubHP(damage);

		InitCBT(damage.ToString());

		ChangeCurrentState(ActorState.Hurt);
	}

	// 用以实际执行角色的受击动作
	public override void Hurt()
	{
		// At zero or less the actor is marked dead and enters Dead, whose animation end raises
		// GameLose; otherwise the hurt animation plays and FRAME_HURT_END returns to Idle.
		if (CurHP <= 0)  
		{  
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
		AudioManager.Instance.PlaySfx(AudioManager.Instance.KnightDeadSfx);
		SetAnimation(0, DeadName, false); 
	}

	private IEnumerator slowMotionRoutine()
	{
		yield return new WaitForSeconds(1.2f);

		Time.timeScale = 1.0f;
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
		// Steps 1.5 units left in 0.2 s, then onDodge enters Counter, the only state Dodge may
		// move to.
		Vector3 tmpPos = new Vector3(transform.position.x - 1.5f, transform.position.y, transform.position.z );
		transform.DOMove(tmpPos, 0.2f).OnComplete(onDodge);
	}

	private void onDodge()
	{
		ChangeCurrentState(ActorState.Counter);
	}

	public override void Counter()
	{
		// Goes back to OriginPos in 0.2 s before onCounter plays the basic attack in place. Being
		// in Counter makes FRAME_BASIC_START deal plain ATK with no answer check.
		transform.DOMove(OriginPos, 0.2f).OnComplete(onCounter);
	}

	private void onCounter()
	{
		Actor actor = Controller.Monsters[Controller.MonsterIndex];
		Target = actor.transform;
		SetAnimation(0, BasicAttackName, false);
	}

	public override void OnReturn ()
	{
		Target = null;
		ChangeCurrentState(ActorState.Idle);

		// The next question is requested only while the current monster is alive.
		if (!Controller.Monsters[Controller.MonsterIndex].IsDead)
		{
			Messenger.Broadcast("NPCShowQuest");
		}
	}
}
