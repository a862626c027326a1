/*
 * Runs one online quiz battle as a state machine in which the player and a remote opponent take
 * turns on the same questions. Start registers the states and Messenger listeners, asks the HTTP
 * server for questions and the socket server for a battle; once the questions are parsed, the
 * Ready/Go tween chain calls StartGame, which brings the actors in and enters PlayerShowQuest. The
 * player's answer, or the 15-second timer running out, is sent over the socket, and the opponent's
 * result arrives as a PKStepPacket that EnterNPCAnswerQuest plays back. Wrong answers go through
 * Punishment, and the thunder handlers pass the turn on. GameWin and GameLose broadcasts record
 * mission progress and show a reward popup computed from CorrectCount.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;

/// <summary>
/// The public EnterX/ExitX methods below are named after the GameState values that constructFSM
/// registers, and all game flow goes through ChangeCurrentState on those states.
/// </summary>
public class GameController : StateMachine
{

	/// <summary>
	/// Gold prices for an item bought when none are owned. Entry 0 is the price shown whenever the
	/// owned count is zero; the bomb button moves to later entries as its UseCount drops, and the
	/// HP jar and hint buttons index it by 3 minus their UseCount.
	/// </summary>
	public double[] ITEM_PRICE = new double[]{200,400,800,1600,3200};
	/// <summary>
	/// Combo level at which a correct player answer plays the hero's TriggerAdvance instead of
	/// TriggerBasic.
	/// </summary>
	public const int THREE_COMBO_COUNT = 3;
	/// <summary>
	/// Upper bound for HeroCombo and MonsterCombo in addCombo; ShowTextEffect also shows one shared
	/// effect for every combo of 5 or more.
	/// </summary>
	public const int FIVE_COMBO_COUNT = 5;

	/// <summary>
	/// Hidden from the Inspector, so it has to be assigned before Start runs, because Start and
	/// nearly every handler read it.
	/// </summary>
	[HideInInspector]
	public GameView View;

	/// <summary>
	/// Supplies the user's characters, the level's waves, the question list and QuestIndex;
	/// constructHero and constructMonster read it during Start.
	/// </summary>
	[HideInInspector]
	public GameModel Model;

	//保存主角和怪物
	public List<Actor> Heros = new List<Actor>();
	/// <summary>
	/// Every monster of every wave, appended wave by wave in level order; MonsterIndex picks the
	/// one currently fighting. Only Heros[0] is ever used.
	/// </summary>
	public List<Actor> Monsters = new List<Actor>();

	/// <summary>
	/// Actors are spawned under HeroEnd and MonsterEnd and then run to HeroStart and MonsterStart
	/// in StartGame and EnterNextWave.
	/// </summary>
	public Transform HeroStart;
	public Transform HeroEnd;
	public Transform MonsterStart;
	public Transform MonsterEnd;

	//当前第几波怪
	public int MonsterIndex{get;set;}
	//Combo记录
	public int HeroCombo{get;set;}
	/// <summary>
	/// Both combo counters stay between 0 and FIVE_COMBO_COUNT, because addCombo clamps them and
	/// resetCombo zeroes them.
	/// </summary>
	public int MonsterCombo{get;set;}
	//主角错误记录
	public int HeroError{get;set;}
	/// <summary>
	/// Each wrong answer adds one to HeroError (TriggerHero) or MonsterError (EnterNPCAnswerQuest);
	/// neither is reset during a match.
	/// </summary>
	public int MonsterError{get;set;}
	/// <summary>
	/// Raised by each correct player answer, then replaced by the server's count in s2cPKEnd; the
	/// reward popups and CorrectQuestion mission progress are computed from it.
	/// </summary>
	public int CorrectCount{get;set;}

	/// <summary>
	/// Counts only correct answers on questions that the bomb did not finish off (quest.IsItem
	/// false).
	/// </summary>
	public int ExcludeItemCorrectCount{get;set;}

	//结算奖励
	public int GoldCount{get;set;}
	/// <summary>
	/// The four reward values are assigned in DelayWin/DelayLose just before the popup shows them.
	/// </summary>
	public int HonorCount{get;set;}
	public int ExpCount{get;set;}
	public int ScoreCount{get;set;}

	//问题计时相关
	private float questInterval;
	/// <summary>
	/// Holds the enumerator of the running timer so StopTimer can stop that exact coroutine;
	/// StartTimer replaces it for every question.
	/// </summary>
	IEnumerator Counter;

	/// <summary>
	/// The most recent step the server reported for the opponent; s2cPKStep replaces it and
	/// EnterNPCAnswerQuest and ExitNPCAnswerQuest read Info.Param1 from it.
	/// </summary>
	public Packet.PKStepPacket OpponentPKStep = new Packet.PKStepPacket();
	/// <summary>
	/// Whose answer was judged last: 0 after the player's, 1 after the opponent's. The thunder
	/// handlers use it to decide which actor is struck and who plays next.
	/// </summary>
	int turn;

	/// <summary>
	/// Starts every counter at zero; ScoreCount is left alone here because DelayWin and DelayLose
	/// assign it before it is read.
	/// </summary>
	void Awake(){
		MonsterIndex = 0;
		HeroCombo = 0;
		MonsterCombo = 0;
		HeroError = 0;
		MonsterError = 0;
		CorrectCount = 0;
		ExcludeItemCorrectCount = 0;
		GoldCount = 0;
		HonorCount = 0;
		ExpCount = 0;
	}

	/// <summary>
	/// constructMessenger runs before constructQuestions so the GetQuestions listener exists before
	/// the HTTP request goes out, and the state machine is built first because the listeners change
	/// state.
	/// </summary>
	void Start(){
		//开始创建问题状态机
		constructFSM();

		//构建消息传送器
		constructMessenger();
		
		//获取文本问题
		constructQuestions();

		//构造英雄与怪物
		constructHero();
		constructMonster();

		//加载玩家与对手信息
		loadPlayerInfo();
		loadOpponentInfo();

		//在socket中请求应战
		if(GameManager.Instance.OnlineGame.getCurMatchConfig().Type == MatchConfigData.MatchType.GuildRegular)
			GameManager.Instance.Socket.AskGuildWar(GameManager.Instance.OnlineGame.CurMatchId);
		else
			GameManager.Instance.Socket.AskBattle(-1,GameManager.Instance.OnlineGame.CurMatchId);

		//构造道具
		constructItems();

		//构造计时器
		Counter = timerRoutine();
	}

	/// <summary>
	/// First step of the intro chain showReady, showGo, onShowGo, StartGame; each step runs from
	/// the OnComplete of a 0.5 second scale tween, and it is only started from
	/// onGetQuestionsFinished, so play begins after questions exist.
	/// </summary>
	void showReady(){
		View.Ready.gameObject.SetActive(true);
		View.Ready.transform.DOScale(1,0.5f).OnComplete(showGo);
		View.Ready.GetComponent<Image>().DOFade(1,0.5f);
	}

	void showGo(){
		View.Ready.gameObject.SetActive(false);
		View.Go.gameObject.SetActive(true);
		View.Go.transform.DOScale(1,0.5f).OnComplete(onShowGo);
		View.Go.transform.FindChild("G").GetComponent<Image>().DOFade(1,0.5f);
		View.Go.transform.FindChild("O").GetComponent<Image>().DOFade(1,0.5f);
	}

	void onShowGo(){
		View.Go.gameObject.SetActive(false);
		StartGame();
	}

	/// <summary>
	/// Sets up the three item buttons from the user's stock: an owned count is shown as is, while a
	/// count of zero shows the gold icon and ITEM_PRICE[0], so a user with no bombs sees 200. The
	/// buttons stay disabled until EnterPlayerShowQuest.
	/// </summary>
	void constructItems(){
		View.Gold.text = GameManager.Instance.Data.UserData.Gold.ToString ();
		for (int i = 0; i < 3; i++) {
			int num = GameManager.Instance.Data.UserData.Items[i];
			if(num == 0){
				View.BtnItems[i].GetComponent<BtnItem>().Gold.gameObject.SetActive(true);
				View.BtnItems[i].GetComponent<BtnItem>().Content.text = ITEM_PRICE[0].ToString();
			}
			else{
				View.BtnItems[i].GetComponent<BtnItem>().Gold.gameObject.SetActive(false);
				View.BtnItems[i].GetComponent<BtnItem>().Content.text = num.ToString();
			}
			View.BtnItems[i].interactable = false;
		}
	}

	//加载对手信息
	void loadOpponentInfo(){
		View.OpponentName.text = GameManager.Instance.Data.Opponent.NickName;
		View.OpponentAvatar.InitOnlinePicture(GameManager.Instance.Data.Opponent.HeadURL);
	}

	//加载玩家信息
	void loadPlayerInfo(){
		View.PlayerName.text = GameManager.Instance.Data.UserData.NickName;
		View.PlayerAvatar.InitOnlinePicture(GameManager.Instance.Data.UserData.HeadURL);
	}

	void AskBattle(){
	}

	//构造状态机
	void constructFSM(){
		this.InitializeStateMachine<GameState>(GameState.Start,true,true);

		AddTransitionToState(GameState.Start,new Enum[]{GameState.PlayerShowQuest});
		AddTransitionToState(GameState.PlayerShowQuest,new Enum[]{GameState.PlayerAnswerQuest,GameState.PlayerTimesUp});
		AddTransitionToState(GameState.PlayerAnswerQuest,new Enum[]{GameState.NPCShowQuest,GameState.PlayerShowQuest,GameState.NextWave,GameState.Win,GameState.Lose,GameState.Punishment});
		AddTransitionToState(GameState.NPCShowQuest,new Enum[]{GameState.NPCAnswerQuest});
		AddTransitionToState(GameState.NPCAnswerQuest,new Enum[]{GameState.PlayerShowQuest,GameState.Lose,GameState.Win,GameState.Punishment});
		AddTransitionToState(GameState.Punishment,new Enum[]{GameState.NPCShowQuest,GameState.PlayerShowQuest,GameState.Lose,GameState.Win});
		AddTransitionToState(GameState.NextWave,new Enum[]{GameState.PlayerShowQuest});
		AddTransitionToState(GameState.Win,new Enum[]{GameState.Start});
		AddTransitionToState(GameState.Lose,new Enum[]{GameState.Start});
		AddTransitionToState(GameState.PlayerTimesUp,new Enum[]{GameState.NPCShowQuest});
	}

	//构造消息传送器
	void constructMessenger(){
		//交互界面消息
		Messenger.AddListener("NextQuestion", onNextQuestion);
		Messenger.AddListener("NPCShowQuest", onNPCShowQuest);
		Messenger.AddListener("PlayerShowQuest", onPlayerShowQuest);
		Messenger.AddListener("GameWin", onGameWin);
		Messenger.AddListener("GameLose", onGameLose);
		Messenger.AddListener("NextWave", onNextWave);
		Messenger.AddListener("TimesUp", onTimesUp);

		//通知http获取问题返回
		Messenger.AddListener<string>("GetQuestions", onGetQuestions);
		Messenger.AddListener("GetQuestionsFinished", onGetQuestionsFinished);

		//socket消息
		Messenger.AddListener<Packet.BattlePKResultPacket>("S2CAskPKResult",onS2CPKResult);
		Messenger.AddListener<Packet.PKStepPacket>("S2CPKStep",onS2CPKStep);
		Messenger.AddListener<Packet.PKEndPacket>("S2CPKEnd",onS2CPKEnd);

		//http错误返回
		Messenger.AddListener<string>("WWWError",onWWWError);

		//链接错误返回
		Messenger.AddListener("ConnectTimeout",onConnectTimeout);
		Messenger.AddListener("ConnectFailed",onConnectFailed);

		//雷电动画结束
		Messenger.AddListener("ThunderFinish",onThunderFinish);
		Messenger.AddListener("ThunderStrike",onThunderStrike);

		//名将离线
		Messenger.AddListener<Packet.SuccessPacket>("S2COutNameBrand",onS2COutNameBrand);
	}

	//构造问题
	void constructQuestions(){
		MatchQuestionData data = GameManager.Instance.OnlineGame.getCurMatchConfig().CurMatchQuestionData;
		string uri = GameManager.Instance.Http.HttpGameServerAddress + "/getquestions?guanqia=" + data.BankUrl;
		GameManager.Instance.Http.GetQuestions(uri);
	}

	/// <summary>
	/// Picks a sprite by combo value: -1 gives the counter effect, 0 the miss effect, 1 to 4 their
	/// numbered effects and anything of 5 or more the five effect; values below -1 show nothing.
	/// Each effect fades and scales in over 0.6 seconds and then onTextEffectEnd hides it.
	/// </summary>
	public void ShowTextEffect(int combo){
		if (combo == -1) {
			View.TextEffect.gameObject.SetActive(true);
			View.TextEffect.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("TextEffect/Text_Counter_Effect");
			View.TextEffect.GetComponent<Image>().DOFade(1,0.6f);
			View.TextEffect.transform.DOScale(1,0.6f).OnComplete(onTextEffectEnd);
		}
		else if (combo == 0) {
			View.TextEffect.gameObject.SetActive(true);
			View.TextEffect.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("TextEffect/Text_Miss_Effect");
			View.TextEffect.GetComponent<Image>().DOFade(1,0.6f);
			View.TextEffect.transform.DOScale(1,0.6f).OnComplete(onTextEffectEnd);
		}else if (combo == 1) {
			View.TextEffect.gameObject.SetActive(true);
			View.TextEffect.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("TextEffect/Text_One_Effect");
			View.TextEffect.GetComponent<Image>().DOFade(1,0.6f);
			View.TextEffect.transform.DOScale(1,0.6f).OnComplete(onTextEffectEnd);
		}else if (combo == 2) {
			View.TextEffect.gameObject.SetActive(true);
			View.TextEffect.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("TextEffect/Text_Two_Effect");
			View.TextEffect.GetComponent<Image>().DOFade(1,0.6f);
			View.TextEffect.transform.DOScale(1,0.6f).OnComplete(onTextEffectEnd);
		}else if (combo == 3) {
			View.TextEffect.gameObject.SetActive(true);
			View.TextEffect.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("TextEffect/Text_Three_Effect");
			View.TextEffect.GetComponent<Image>().DOFade(1,0.6f);
			View.TextEffect.transform.DOScale(1,0.6f).OnComplete(onTextEffectEnd);
		}else if (combo == 4) {
			View.TextEffect.gameObject.SetActive(true);
			View.TextEffect.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("TextEffect/Text_Four_Effect");
			View.TextEffect.GetComponent<Image>().DOFade(1,0.6f);
			View.TextEffect.transform.DOScale(1,0.6f).OnComplete(onTextEffectEnd);
		}else if (combo >= 5) {
			View.TextEffect.gameObject.SetActive(true);
			View.TextEffect.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("TextEffect/Text_Five_Effect");
			View.TextEffect.GetComponent<Image>().DOFade(1,0.6f);
			View.TextEffect.transform.DOScale(1,0.6f).OnComplete(onTextEffectEnd);
		}
	}

	/// <summary>
	/// Puts the effect back at scale 0.2 and alpha 0 so the next ShowTextEffect grows and fades in
	/// from the same start.
	/// </summary>
	void onTextEffectEnd(){
		View.TextEffect.transform.localScale = new Vector3(0.2f,0.2f,0.2f);
		Color color = View.TextEffect.GetComponent<Image>().color;
		color.a = 0;
		View.TextEffect.GetComponent<Image>().color = color;
		View.TextEffect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Adds one to the chosen side's combo up to FIVE_COMBO_COUNT and updates its Combo widget: a
	/// HeroCombo of 4 becomes 5, and 5 stays 5.
	/// </summary>
	void addCombo(bool hero){
		if(hero){
			if(HeroCombo >= FIVE_COMBO_COUNT) HeroCombo = FIVE_COMBO_COUNT;
			else HeroCombo += 1; 
			View.HeroCombo.GetComponent<Combo>().SetCombo(HeroCombo);
		}else{
			if(MonsterCombo >= FIVE_COMBO_COUNT) MonsterCombo = FIVE_COMBO_COUNT;
			else MonsterCombo += 1; 
			View.MonsterCombo.GetComponent<Combo>().SetCombo(MonsterCombo);
		}
	}

	/// <summary>
	/// Clears the chosen side's combo to 0 and updates its widget, for example after a wrong
	/// answer.
	/// </summary>
	void resetCombo(bool hero){
		if(hero){
			HeroCombo = 0; 
			View.HeroCombo.GetComponent<Combo>().SetCombo(HeroCombo);
		}else{
			MonsterCombo = 0;
			View.MonsterCombo.GetComponent<Combo>().SetCombo(MonsterCombo);
		}
	}

	//显示结算界面
	void onGameWin(){
		// Mission progress is recorded before the state change. A win and a loss record the same
		// missions, and a ranked win also counts for WinRankMatch.
		MatchConfigData data = GameManager.Instance.OnlineGame.getCurMatchConfig();
		if(data.Type == MatchConfigData.MatchType.GuildRegular)
			GameManager.Instance.MissionManager.JoinGuildMatch();
		else if(data.Type == MatchConfigData.MatchType.IndivRegular)
			GameManager.Instance.MissionManager.JoinUsualMatch();
		else if(data.Type == MatchConfigData.MatchType.IndivTournament){
			GameManager.Instance.MissionManager.JoinRankMatch();
			GameManager.Instance.MissionManager.WinRankMatch();
		}
		// Activity progress and correct-answer progress are recorded for every match type.
		GameManager.Instance.MissionManager.JoinActivityMatch(data.MatchId);
		GameManager.Instance.MissionManager.CorrectQuestion(CorrectCount);
		ChangeCurrentState(GameState.Win,false);
	}

	//显示失败界面
	void onGameLose(){
		MatchConfigData data = GameManager.Instance.OnlineGame.getCurMatchConfig();
		if(data.Type == MatchConfigData.MatchType.GuildRegular)
			GameManager.Instance.MissionManager.JoinGuildMatch();
		else if(data.Type == MatchConfigData.MatchType.IndivRegular)
			GameManager.Instance.MissionManager.JoinUsualMatch();
		else if(data.Type == MatchConfigData.MatchType.IndivTournament)
			GameManager.Instance.MissionManager.JoinRankMatch();
		GameManager.Instance.MissionManager.JoinActivityMatch(data.MatchId);
		GameManager.Instance.MissionManager.CorrectQuestion(CorrectCount);
		ChangeCurrentState(GameState.Lose,false);
	}

	void onNextWave(){
		ChangeCurrentState(GameState.NextWave,false);
	}

	//回答超时
	void onTimesUp(){
		StopTimer();
		ChangeCurrentState(GameState.PlayerTimesUp,false);
	}

	//雷电击晕结束
	void onThunderFinish(){
		Debug.Log("onThunderFinish");
		if(!Heros[0].IsDead && turn ==0){
			Debug.Log("NPCShowQuest");
			Heros[0].IsThunder = false;
			Heros[0].Normal();
			Messenger.Broadcast("NPCShowQuest");
		}
		else if(!Monsters[MonsterIndex].IsDead && turn ==1){
			Debug.Log("PlayerShowQuest");
			Monsters[MonsterIndex].IsThunder = false;
			Monsters[MonsterIndex].Normal();
			AudioManager.Instance.PlaySfx(AudioManager.Instance.NextQuestSfx);
			Messenger.Broadcast("PlayerShowQuest");
		}
	}

	/// <summary>
	/// Stuns the actor whose answer was just judged and deals it 10 damage: the hero when turn is
	/// 0, the current monster when turn is 1.
	/// </summary>
	void onThunderStrike(){
		Debug.Log("onThunderStrike");
		if(turn ==0){
			Heros[0].IsThunder = true;
			Heros[0].Thundered();
			Heros[0].TriggerHurt(10);
		}else if(turn ==1){
			Monsters[MonsterIndex].IsThunder = true;
			Monsters[MonsterIndex].Thundered();
			Monsters[MonsterIndex].TriggerHurt(10);
		}
	}

	//获取问题完成
	void onGetQuestionsFinished(){
		QuestData quest = Model.GetCurrentQuest();
		View.Question.text = quest.Question;
		View.Author.text = quest.Author;
		for (int i = 0; i < View.BtnAnswers.Count; i++) {
			View.BtnAnswers[i].GetComponent<BtnAnswer>().Text.text = quest.Answers[i];
		}

		showReady();
	}

	//从JSON中获取问题
	void onGetQuestions(string str){
		JsonData m_json = JsonMapper.ToObject(str);
		JsonData obj = m_json["questions"];
		
		for (int i = 0; i < obj.Count; i++) 
		{
			QuestData data = new QuestData();
			data.Id = (int)obj[i]["id"];
			data.Question = (string)obj[i]["content"];
			data.Tips = (string)obj[i]["tips"];
			data.Author = (string)obj[i]["author"];
			data.Discipline = (int)obj[i]["discipline_id"];
			// The server numbers the correct answer from 1 and the buttons from 0, so a correct
			// value of 2 becomes index 1, the second button.
			data.Correct = (int)obj[i]["correct"]-1;
			for(int k=0;k<obj[i]["answers"].Count;k++){
				data.Answers.Add((string)obj[i]["answers"][k]);
			}
			Model.Quests.Add(data);
		}
		Messenger.Broadcast("GetQuestionsFinished");
	}

	//获取问答结果
	void onS2CPKResult(Packet.BattlePKResultPacket packet){
		if(packet.Result == (int)Packet.BattlePKResultPacket.RETURN_CODE.RETURN_CODE_SUCCESS)
		{
			Debug.Log("获取机器人成功");
		}else if(packet.Result == (int)Packet.BattlePKResultPacket.RETURN_CODE.RETURN_CODE_ERROR){
			Debug.Log("获取机器人失败");
		}else if(packet.Result == (int)Packet.BattlePKResultPacket.RETURN_CODE.RETURN_CODE_DISAGRESS){
			Debug.Log("获取机器人不同意");
		}else if(packet.Result == (int)Packet.BattlePKResultPacket.RETURN_CODE.RETURN_CODE_ALREADY_IN_BATTLE){
			Debug.Log("获取机器人已经在战场");
		}else if(packet.Result == (int)Packet.BattlePKResultPacket.RETURN_CODE.RETURN_CODE_TARGET_IS_NULL){
			Debug.Log("获取机器人目标不存在");
		}else if(packet.Result == (int)Packet.BattlePKResultPacket.RETURN_CODE.RETURN_CODE_TARGET_IN_PERPARE){
			Debug.Log("获取机器人目标在随机列表");
		}else if(packet.Result == (int)Packet.BattlePKResultPacket.RETURN_CODE.RETURN_CODE_IN_PERPARE){
			Debug.Log("获取机器人自己在随机列表");
		}else if(packet.Result == (int)Packet.BattlePKResultPacket.RETURN_CODE.RETURN_CODE_TARGET_IS_MYSELF){
			Debug.Log("获取机器人自己打自己");
		}
	}

	//获取问答步骤结果
	void onS2CPKStep(Packet.PKStepPacket packet){
		GameManager.ExecuteOnMainThread.Enqueue(()=>{
			s2cPKStep(packet);
		});
	}

	/// <summary>
	/// Both sides' steps arrive here, but only the opponent's packet is kept. EnterNPCAnswerQuest
	/// later reads its Info.Param1, where 1 means a correct answer and 0 a wrong one; after a
	/// timeout its arrival starts the opponent's turn.
	/// </summary>
	void s2cPKStep(Packet.PKStepPacket packet){
		// MySelf 1 is the echo of the player's own step and is only logged; MySelf 0 is the
		// opponent's step, which is kept.
		if(packet.MySelf == 1){// 是玩家发起的
			Debug.Log("玩家发起的攻击");
			Debug.Log("玩家 param1 = " + packet.Info.Param1 +" param2 = " + packet.Info.Param2 +" param3 = " + packet.Info.Param3);
			Debug.Log("机器人 param1 = " + packet.Info1.Param1 +" param2 = " + packet.Info1.Param2 +" param3 = " + packet.Info1.Param3);
		}
		else if(packet.MySelf == 0){ //是机器人发起的
			Debug.Log("机器人发起的攻击");
			Debug.Log("机器人 param1 = " + packet.Info.Param1 +" param2 = " + packet.Info.Param2 +" param3 = " + packet.Info.Param3);
			Debug.Log("玩家 param1 = " + packet.Info1.Param1 +" param2 = " + packet.Info1.Param2 +" param3 = " + packet.Info1.Param3);
			OpponentPKStep = packet;		
			if(CurrentState.Equals(GameState.PlayerTimesUp))
				ChangeCurrentState(GameState.NPCShowQuest);
		}
	}

	//获取问答结束结果
	void onS2CPKEnd(Packet.PKEndPacket packet){
		// Queued on ExecuteOnMainThread like the step packets.
		Debug.Log("onS2CPKEnd");
		GameManager.ExecuteOnMainThread.Enqueue(()=>{
			s2cPKEnd(packet);
		});
	}

	/// <summary>
	/// When firstIsMyself is 1 the server's success count replaces the locally counted
	/// CorrectCount; in any other case the local count stays.
	/// </summary>
	void s2cPKEnd(Packet.PKEndPacket packet){
		if(packet.firstIsMyself == 1){
			CorrectCount = packet.success;
			Debug.Log("s2cPKEnd CorrectCount = " + CorrectCount);
		}
	}

	//构造英雄
	void constructHero(){
		//构造英雄
		CharacterData characterData = Model.User.Characters[0];
		string path1 = "Character/" + characterData.Id+ "/" + characterData.Id;
		GameObject hero = (GameObject)GameObject.Instantiate(Resources.Load(path1,typeof(GameObject)),Vector3.zero,Quaternion.identity);
		hero.transform.parent = HeroEnd.transform;
		hero.transform.position = HeroEnd.transform.position;

		Actor heroactor = hero.transform.GetComponent<Actor>();
		heroactor.Controller = this;
		heroactor.SetData(characterData);
		Heros.Add(heroactor);

		View.HeroHP.GetComponent<HP>().SetHP(heroactor.HP);
	}

	//构造怪物
	void constructMonster(){
		//构造怪物
		LevelData level = Model.Level;					//通过ID获得个人闯关对局数据
		for(int k = 0;k<level.Waves.Count;k++){
			int count = level.Waves[k].Count;
			for(int i =0;i<count;i++){
				string monsterid = level.Waves[k][i];
				Debug.Log("id = " + monsterid);
				CharacterData monsterData = GameManager.Instance.Data.Characters[monsterid];				//通过敌人的ID获得武将怪兽的数据
				string id = monsterid.Split('_')[0];		//通过_分割，获得武将ID
				string path = "Character/" + id + "/" + monsterid;
				Debug.Log("path = " + path);
				
				GameObject monster = (GameObject)GameObject.Instantiate(Resources.Load(path,typeof(GameObject)),Vector3.zero,Quaternion.identity);
				monster.transform.parent = MonsterEnd.transform;
				monster.transform.position = MonsterEnd.position;
				Actor monsteractor = monster.transform.GetComponent<Actor>();
				monsteractor.Controller = this;
				monsteractor.SetData(monsterData);
				Monsters.Add(monsteractor);
			}
		}

		View.MonsterHP.GetComponent<HP>().SetHP(Monsters[0].HP);
	}

	//开始状态
	public void EnterStart (Enum previous)
	{
		for (int i = 0; i < View.BtnAnswers.Count; i++) {
			View.BtnAnswers[i].interactable = false;
		}
	}

	public void ExitStart (Enum next)
	{
		for (int i = 0; i < View.BtnAnswers.Count; i++) {
			View.BtnAnswers[i].interactable = true;
		}
	}

	/// <summary>
	/// Gives the player 15 seconds, shows that at once, and starts a fresh timerRoutine stored in
	/// Counter so StopTimer can find it.
	/// </summary>
	public void StartTimer(){
		questInterval = 15;
		View.Timer.text = questInterval.ToString();
		Debug.Log("StartTimer = " + questInterval);
		StartCoroutine(Counter = timerRoutine());
	}

	/// <summary>
	/// Stops the coroutine Counter currently refers to; call StartTimer again to restart the
	/// countdown.
	/// </summary>
	public void StopTimer(){
		Debug.Log("StopTimer");
		StopCoroutine(Counter);
	}

	/// <summary>
	/// StartTimer builds a fresh enumerator for each question, so every question gets its first
	/// full second. Once it reaches 0, TimesUp is broadcast on each further tick until onTimesUp
	/// stops the timer.
	/// </summary>
	IEnumerator timerRoutine(){
		while(true){
			yield return new WaitForSeconds(1);
			questInterval--;
			View.Timer.text = questInterval.ToString();
			if(questInterval <= 0){
				Messenger.Broadcast("TimesUp");
				yield return null;
			}
		}
	}

	//惩罚状态
	public void EnterPunishment(Enum previous){
		Debug.Log("EnterPunishment");
		if(previous.Equals(GameState.PlayerAnswerQuest)){
			Debug.Log("Player");
			AudioManager.Instance.PlaySfx(AudioManager.Instance.ThunderSfx);
			GameObject thunder = (GameObject)GameObject.Instantiate(Resources.Load("Thunder",typeof(GameObject)),Heros[0].transform.position,Quaternion.identity);
		}else if(previous.Equals(GameState.NPCAnswerQuest)){
			Debug.Log("Opponent");
			AudioManager.Instance.PlaySfx(AudioManager.Instance.ThunderSfx);
			GameObject thunder = (GameObject)GameObject.Instantiate(Resources.Load("Thunder",typeof(GameObject)),Monsters[MonsterIndex].transform.position,Quaternion.identity);
		}
	}

	/// <summary>
	/// Clears the right and wrong marks from both answers and enables the buttons again for the
	/// next turn.
	/// </summary>
	public void ExitPunishment(Enum next){
		Debug.Log("ExitPunishment");
		for (int i = 0; i < View.BtnAnswers.Count; i++) {
			View.BtnAnswers[i].interactable = true;
			View.BtnAnswers[i].GetComponent<BtnAnswer>().Right.gameObject.SetActive(false);
			View.BtnAnswers[i].GetComponent<BtnAnswer>().Wrong.gameObject.SetActive(false);
		}
	}

	//显示问题状态
	public void EnterPlayerShowQuest (Enum previous)
	{
		//开始计时
		StartTimer();

		QuestData quest = Model.GetCurrentQuest();
		View.Question.text = quest.Question;
		Debug.Log("Question = " + quest.Question);
		View.Author.text = quest.Author;
		for (int i = 0; i < View.BtnAnswers.Count; i++) {
			View.BtnAnswers[i].GetComponent<BtnAnswer>().Text.text = quest.Answers[i];
		}
		for (int i = 0; i < 3; i++) {
			View.BtnItems[i].interactable = true;
		}
	}

	/// <summary>
	/// Item buttons are disabled again as soon as the player answers, times out or the state
	/// changes otherwise.
	/// </summary>
	public void ExitPlayerShowQuest (Enum next)
	{
		for (int i = 0; i < 3; i++) {
			View.BtnItems[i].interactable = false;
		}
	}

	//等待玩家回答状态
	public void EnterPlayerAnswerQuest (Enum previous)
	{
		// Marks the player's turn so a later thunder strike lands on the hero.
		turn = 0;

		//停止计时
		StopTimer();

		//显示对错选项
		QuestData quest = Model.GetCurrentQuest();
		int right = quest.Correct;
		int answer = quest.Answer;
		if (answer == right) {
			AudioManager.Instance.PlaySfx(AudioManager.Instance.RightSfx);
			CorrectCount += 1;
			if(!quest.IsItem)
				ExcludeItemCorrectCount += 1;
			Transform right_t = View.BtnAnswers[answer].GetComponent<BtnAnswer>().Right.gameObject.transform;
			right_t.gameObject.SetActive(true);
			right_t.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			right_t.DOScale(1,0.5f).SetEase(Ease.OutBack);

			// questInterval is cast to int, so an answer after 4 ticks is reported with 11 of the
			// 15 seconds left.
			GameManager.Instance.Socket.SendPKAnswer(1,(int)questInterval,(int)Heros[0].CurHP);
			TriggerHero(true);
		} else {
			AudioManager.Instance.PlaySfx(AudioManager.Instance.WrongSfx);
			Transform wrong_t = View.BtnAnswers[answer].GetComponent<BtnAnswer>().Wrong.gameObject.transform;
			wrong_t.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			wrong_t.gameObject.SetActive(true);
			wrong_t.DOScale(1, 0.5f).SetEase(Ease.OutBack);

			Transform right_t = View.BtnAnswers[right].GetComponent<BtnAnswer>().Right.gameObject.transform;
			right_t.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			right_t.gameObject.SetActive(true);
			right_t.DOScale(1, 0.5f).SetEase(Ease.OutBack);
			GameManager.Instance.Socket.SendPKAnswer(0,(int)questInterval,(int)Heros[0].CurHP);
			TriggerHero(false);

			ChangeCurrentState(GameState.Punishment);
		}
	}

	IEnumerator delayPunishment(){
		yield return new WaitForSeconds(0.4f);
		ChangeCurrentState(GameState.Punishment);
	}

	//离开等待回答状态
	public void ExitPlayerAnswerQuest (Enum next)
	{
		QuestData quest = Model.GetCurrentQuest();
		int right = quest.Correct;
		int answer = quest.Answer;
		if (answer == right) {
			for (int i = 0; i < View.BtnAnswers.Count; i++) {
				View.BtnAnswers[i].interactable = true;
				View.BtnAnswers[i].GetComponent<BtnAnswer>().Right.gameObject.SetActive(false);
				View.BtnAnswers[i].GetComponent<BtnAnswer>().Wrong.gameObject.SetActive(false);
			}
		}
	}

	//显示Monster问题开始
	public void EnterNPCShowQuest (Enum previous)
	{
		QuestData quest = Model.GetCurrentQuest();
		quest.Answer = -1;
		for (int i = 0; i < View.BtnAnswers.Count; i++) {
			View.BtnAnswers[i].interactable = false;
			View.BtnAnswers[i].GetComponent<BtnAnswer>().Right.gameObject.SetActive(false);
			View.BtnAnswers[i].GetComponent<BtnAnswer>().Wrong.gameObject.SetActive(false);
		}
		ChangeCurrentState(GameState.NPCAnswerQuest,false);
	}

	public void ExitNPCShowQuest (Enum next)
	{
	}

	//等待Monster回答状态
	public void EnterNPCAnswerQuest (Enum previous)
	{
		Debug.Log("EnterNPCAnswerQuest");
		// Marks the opponent's turn so a later thunder strike lands on the current monster.
		turn = 1;

		//判断怪物是否答对
		QuestData quest = Model.GetCurrentQuest();
		int right = quest.Correct;
		//怪物答对问题
		if(OpponentPKStep.Info.Param1 == 1){
			Debug.Log("Correct = " + right);
			quest.Answer = right;
			addCombo(false);

			if(MonsterCombo >= THREE_COMBO_COUNT){
				Monsters[MonsterIndex].TriggerBasic();
			}else{
				Monsters[MonsterIndex].TriggerBasic();
			}
		//怪物答错问题
		}else if(OpponentPKStep.Info.Param1 == 0){
			Debug.Log("Wrong");
			// A wrong answer is shown on a random index from 0 to 2 other than the right one; with
			// right equal to 1 the list is {0, 2}, and Random.Range with an exclusive upper bound
			// picks index 0 or 1, so button 0 or button 2.
			List<int> answers = new List<int>();
			for(int i =0;i<3;i++){
				if(i != right){
					Debug.Log("i = " + i);
					answers.Add(i);
				}
			}
			int index = UnityEngine.Random.Range(0,answers.Count);
			Debug.Log("index = " + index);
			quest.Answer = answers[index];
			resetCombo(false);
			MonsterError += 1;
			//没用了，只要问题答错就执行惩罚过程
			if(MonsterError >= 3){
			}
			ChangeCurrentState(GameState.Punishment);
		}
	}

	/// <summary>
	/// Clears the marks only after a correct opponent answer, as ExitPlayerAnswerQuest does for the
	/// player; after a wrong one ExitPunishment does it.
	/// </summary>
	public void ExitNPCAnswerQuest (Enum next)
	{
		if(OpponentPKStep.Info.Param1 == 1){
			for (int i = 0; i < View.BtnAnswers.Count; i++) {
				View.BtnAnswers[i].interactable = true;
				View.BtnAnswers[i].GetComponent<BtnAnswer>().Right.gameObject.SetActive(false);
				View.BtnAnswers[i].GetComponent<BtnAnswer>().Wrong.gameObject.SetActive(false);
			}
		}else if(OpponentPKStep.Info.Param1 == 0){
		}
	}

	/// <summary>
	/// Closes an open hint popup and frees the hint button, because the question ends without
	/// Answer running.
	/// </summary>
	public void EnterPlayerTimesUp(Enum previous){
		QuestData quest = Model.GetCurrentQuest();
		if(quest.IsHint){
			View.BtnItems[1].GetComponent<BtnItem>().InUse = false;
			View.Hint.transform.localScale = new Vector3(0.2f,0.2f,0.2f);
			View.Hint.gameObject.SetActive(false);
		}
		// A timeout is reported as a wrong answer with 0 seconds left. The opponent's turn starts
		// when its step for this round arrives (s2cPKStep).
		GameManager.Instance.Socket.SendPKAnswer(0,0,(int)Heros[0].CurHP);
	}

	public void ExitPlayerTimesUp(Enum next){
	}

	/// <summary>
	/// Makes the monster currently fighting play its basic attack.
	/// </summary>
	public void TriggerMonster(){
		Monsters[MonsterIndex].TriggerBasic();
	}

	//下一波敌人状态
	public void EnterNextWave (Enum previous)
	{
		for (int i = 0; i < View.BtnAnswers.Count; i++) {
			View.BtnAnswers[i].interactable = false;
			View.BtnAnswers[i].GetComponent<BtnAnswer>().Right.gameObject.SetActive(false);
			View.BtnAnswers[i].GetComponent<BtnAnswer>().Wrong.gameObject.SetActive(false);
		}
		MonsterIndex += 1;
		View.MonsterHP.GetComponent<HP>().SetHP(Monsters[MonsterIndex].HP);
		Monsters[MonsterIndex].TriggerRun();
		Monsters[MonsterIndex].MoveToPos(MonsterStart.position,2);
		//休息2秒显示下一道题
		Invoke("showQuest",2);
	}

	/// <summary>
	/// Re-enables the answer buttons that EnterNextWave disabled.
	/// </summary>
	public void ExitNextWave (Enum next)
	{
		for (int i = 0; i < View.BtnAnswers.Count; i++) {
			View.BtnAnswers[i].interactable = true;
		}
	}

	/// <summary>
	/// Locks the answers and shows the win popup after 2.5 seconds; a loss waits 1.5 seconds
	/// instead.
	/// </summary>
	public void EnterWin (Enum previous)
	{
		for (int i = 0; i < View.BtnAnswers.Count; i++) {
			View.BtnAnswers[i].interactable = false;
		}
		Invoke("DelayWin",2.5f);
	}

	public void ExitWin (Enum next)
	{
	}

	public void EnterLose (Enum previous)
	{
		for (int i = 0; i < View.BtnAnswers.Count; i++) {
			View.BtnAnswers[i].interactable = false;
		}
		Invoke("DelayLose",1.5f);
	}

	/// <summary>
	/// Shows the lose popup with CorrectCount forced to 10, which gives score 11, gold 550, exp 11
	/// and honor 3.
	/// </summary>
	public void TestLose(){
		PopupLose lose = View.Lose.GetComponent<PopupLose>();
		CorrectCount = 10;
		ScoreCount = 1 + CorrectCount*1;
		GoldCount = 50 + CorrectCount*50;
		ExpCount = 1 + CorrectCount*1;
		HonorCount = 3 + CorrectCount*0;
		lose.Show(CorrectCount,ScoreCount,GoldCount,ExpCount,HonorCount);
	}

	/// <summary>
	/// Loss rewards grow with CorrectCount: 4 correct answers give score 5, gold 250, exp 5 and a
	/// fixed honor of 3.
	/// </summary>
	void DelayLose(){
		PopupLose lose = View.Lose.GetComponent<PopupLose>();
		ScoreCount = 1 + CorrectCount*1;
		GoldCount = 50 + CorrectCount*50;
		ExpCount = 1 + CorrectCount*1;
		HonorCount = 3 + CorrectCount*0;
		lose.Show(CorrectCount,ScoreCount,GoldCount,ExpCount,HonorCount);
	}

	/// <summary>
	/// Shows the win popup with CorrectCount forced to 20, which gives score 25, gold 1200, exp 25
	/// and honor 9.
	/// </summary>
	public void TestWin(){
		PopupWin win = View.Win.GetComponent<PopupWin>();
		CorrectCount = 20;
		ScoreCount = 5 + 1*CorrectCount;
		GoldCount = 200 + CorrectCount*50;
		ExpCount = 5 + CorrectCount*1;
		HonorCount = 9 + 0*CorrectCount;
		win.Show(CorrectCount,ScoreCount,GoldCount,ExpCount,HonorCount);
	}

	/// <summary>
	/// Win rewards have larger bases than loss rewards: 4 correct answers give score 9, gold 400,
	/// exp 9 and a fixed honor of 9.
	/// </summary>
	void DelayWin(){
		PopupWin win = View.Win.GetComponent<PopupWin>();
		ScoreCount = 5 + 1*CorrectCount;
		GoldCount = 200 + CorrectCount*50;
		ExpCount = 5 + CorrectCount*1;
		HonorCount = 9 + 0*CorrectCount;
		win.Show(CorrectCount,ScoreCount,GoldCount,ExpCount,HonorCount);
	}

	public void ExitLose (Enum next)
	{
	}

	public void EnterPause (Enum previous)
	{
	}

	public void ExitPause (Enum next)
	{
	}
	
	protected override void Update ()
	{
		base.Update ();
	}

	/// <summary>
	/// A correct answer raises HeroCombo and picks the attack: the third correct answer in a row
	/// reaches THREE_COMBO_COUNT and plays TriggerAdvance, earlier ones play TriggerBasic. A wrong
	/// answer zeroes the combo and counts an error.
	/// </summary>
	public void TriggerHero(bool correct){
		if(correct)
		{
			//增加英雄combo
			addCombo(true);

			//当有三次联击时，触发英雄法术进攻动作
			if(HeroCombo >= THREE_COMBO_COUNT){
				Heros[0].TriggerAdvance();
			}else{
				Heros[0].TriggerBasic();
			}
		}else{
			//清除英雄combo
			resetCombo(true);
			HeroError += 1;
		}
	}

	//通知进入下一个主状态
	void onNextQuestion(){
		Model.QuestIndex += 1;
		if (Model.QuestIndex >= Model.Quests.Count) {
			Model.QuestIndex = 0;
		}
		ChangeCurrentState(GameState.PlayerShowQuest,false);
	}

	/// <summary>
	/// Ignored once the match is decided, since Win and Lose only transition to Start.
	/// </summary>
	void onNPCShowQuest(){
		if(!CurrentState.Equals(GameState.Win) && !CurrentState.Equals(GameState.Lose))
			ChangeCurrentState(GameState.NPCShowQuest,false);
	}

	/// <summary>
	/// Uses the same wrap-around step as onNextQuestion before the player's next question.
	/// </summary>
	void onPlayerShowQuest(){
		Model.QuestIndex += 1;
		if (Model.QuestIndex >= Model.Quests.Count) {
			Model.QuestIndex = 0;
		}
		ChangeCurrentState(GameState.PlayerShowQuest,false);
	}

	//名将下线
	void onS2COutNameBrand(Packet.SuccessPacket packet){
		GameManager.ExecuteOnMainThread.Enqueue(()=>{
			S2COutNameBrand(packet);
		});
	}

	/// <summary>
	/// Leaves the battle by loading MainScene.
	/// </summary>
	void S2COutNameBrand(Packet.SuccessPacket packet){
		Application.LoadLevel("MainScene");
	}

	//改变状态
	public void StartGame(){
		Heros[0].TriggerRun();
		Heros[0].MoveToPos(HeroStart.position,2);

		Monsters[MonsterIndex].TriggerRun();
		Monsters[MonsterIndex].MoveToPos(MonsterStart.position,2);

		Invoke("showQuest",2);
	}

	/// <summary>
	/// Called through Invoke by its name from StartGame and EnterNextWave, so renaming it breaks
	/// those delayed calls; the same holds for DelayWin and DelayLose.
	/// </summary>
	void showQuest(){
		ChangeCurrentState(GameState.PlayerShowQuest,false);
	}

	/// <summary>
	/// Takes the button index as a string, so "2" picks the third answer. It is ignored outside
	/// PlayerShowQuest, which drops a second tap and taps during the opponent's turn; an open hint
	/// is closed before the answer is judged.
	/// </summary>
	public void Answer(string index){
		if(!CurrentState.Equals(GameState.PlayerShowQuest))
			return;
		QuestData quest = Model.GetCurrentQuest();
		quest.Answer = int.Parse(index);
		if(quest.IsHint){
			View.BtnItems[1].GetComponent<BtnItem>().InUse = false;
			View.Hint.transform.localScale = new Vector3(0.2f,0.2f,0.2f);
			View.Hint.gameObject.SetActive(false);
		}
		ChangeCurrentState(GameState.PlayerAnswerQuest);
	}

	public void Restart(){
		Application.LoadLevel("GameScene");
	}

	public void Exit(){
		Application.LoadLevel("MainScene");
	}

	/// <summary>
	/// Removes one wrong answer. InUse blocks repeated clicks until the bomb lands in onBombToBtn
	/// or a failure clears it; an owned bomb is spent first, otherwise the price on the button is
	/// paid in gold. Failures put a short message in the gold label and onRestoreUserMoney restores
	/// it.
	/// </summary>
	public void ClickBomb(){
		if(CurrentState.Equals(GameState.PlayerShowQuest)){
			if(!View.BtnItems[0].GetComponent<BtnItem>().InUse){
				View.BtnItems[0].GetComponent<BtnItem>().InUse = true;
				int use_count = View.BtnItems[0].GetComponent<BtnItem>().UseCount;
				if(use_count > 0){
					bool can_use = false;
					QuestData quest = Model.GetCurrentQuest();
					int right = quest.Correct;
					List<Button> wrong_buttons = new List<Button>();
					// Only wrong answers still enabled are targets, so each bomb removes a
					// different button.
					for(int i = 0;i < quest.Answers.Count;i++){
						if(i != right && View.BtnAnswers[i].interactable)
							wrong_buttons.Add(View.BtnAnswers[i]);
					}
					if(wrong_buttons.Count == 0){
						Debug.Log("no use");
						View.BtnItems[0].GetComponent<BtnItem>().InUse = false;
						View.Gold.text = "无法使用";
						StartCoroutine(onRestoreUserMoney());
					}else{
						//变量以拥有的数量为主，或者金币背包
						int num = GameManager.Instance.Data.UserData.Items[0];
						if(num > 0){
							can_use = true;
							View.BtnItems[0].GetComponent<BtnItem>().UseCount -= 1;
							GameManager.Instance.Data.UserData.Items[0] -= 1;
							View.BtnItems[0].GetComponent<BtnItem>().Content.text = GameManager.Instance.Data.UserData.Items[0].ToString();

							Packet.PacketSyncPlayer packet = new Packet.PacketSyncPlayer();
							packet.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_BOMB,-1);
							GameManager.Instance.Socket.SendUserAttr(packet);

							// After the last owned bomb the button switches to gold pricing at
							// ITEM_PRICE[0], 200.
							if(GameManager.Instance.Data.UserData.Items[0] == 0){
								View.BtnItems[0].GetComponent<BtnItem>().Gold.gameObject.SetActive(true);
								View.BtnItems[0].GetComponent<BtnItem>().Content.text = ITEM_PRICE[0].ToString();
							}
						}else{
							// The price is read back from the button text, which always holds the
							// price whenever no bombs are owned.
							int cost = int.Parse(View.BtnItems[0].GetComponent<BtnItem>().Content.text);
							if(GameManager.Instance.Data.UserData.Gold >= cost){
								can_use = true;
								GameManager.Instance.Data.UserData.Gold -= cost;
								Debug.Log("GameManager.Instance.Data.UserData.Gold = " + GameManager.Instance.Data.UserData.Gold);
								View.Gold.text = GameManager.Instance.Data.UserData.Gold.ToString();

								Packet.PacketSyncPlayer packet = new Packet.PacketSyncPlayer();
								packet.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_GOLD,-cost);
								GameManager.Instance.Socket.SendUserAttr(packet);

								View.BtnItems[0].GetComponent<BtnItem>().UseCount -= 1;
								// The next price is read from how many uses are left. If UseCount
								// drops to 4, the index is 5 - 4 = 1, so the button shows 400. The
								// next purchase parses that text back as the cost; after the last use
								// the top price stays.
								View.BtnItems[0].GetComponent<BtnItem>().Content.text = ITEM_PRICE[Math.Min(5 - View.BtnItems[0].GetComponent<BtnItem>().UseCount, ITEM_PRICE.Length - 1)].ToString();
							}else{
								Debug.Log("short of money");
								View.BtnItems[0].GetComponent<BtnItem>().InUse = false;
								View.Gold.text = "金币不足";
								StartCoroutine(onRestoreUserMoney());
							}
						}
						// A random remaining wrong answer is hit; the bomb flies there from the
						// item button in 0.5 seconds.
						if(can_use){
							int i = UnityEngine.Random.Range(0,wrong_buttons.Count);
							Button btn = wrong_buttons[i];
							string path = "Item/Bomb";
							GameObject bomb = (GameObject)GameObject.Instantiate(Resources.Load(path,typeof(GameObject)),View.BtnItems[0].transform.position,Quaternion.identity);
							bomb.transform.DOMove(btn.transform.position,0.5f).OnComplete(()=>{
								onBombToBtn(bomb,btn);
							});
							//满足使用条件时将题目设置为道具问题
							if(wrong_buttons.Count == 1){
								quest.IsItem = true;
								Answer(right.ToString());
							}
							GameManager.Instance.MissionManager.UseTools();
						}
					}
				}else{
					Debug.Log("use count is zero");
					View.BtnItems[0].GetComponent<BtnItem>().InUse = false;
					View.Gold.text = "最多使用5次";
					StartCoroutine(onRestoreUserMoney());
				}
			}
		}
	}

	/// <summary>
	/// The gold label also carries short error messages; this shows the real gold amount again one
	/// second later.
	/// </summary>
	IEnumerator onRestoreUserMoney(){
		yield return new WaitForSeconds(1);
		View.Gold.text = GameManager.Instance.Data.UserData.Gold.ToString();
	}

	/// <summary>
	/// Runs when the bomb arrives: frees the bomb button for another use, removes the bomb and
	/// disables the hit answer with its wrong mark shown.
	/// </summary>
	void onBombToBtn(GameObject bomb,Button btn){
		View.BtnItems[0].GetComponent<BtnItem>().InUse = false;
		AudioManager.Instance.PlaySfx(AudioManager.Instance.BombSfx);
		Destroy(bomb);
		btn.interactable = false;
		btn.GetComponent<BtnAnswer>().Wrong.gameObject.SetActive(true);
	}

	void replayBomb(int index){
		string path = "Item/Bomb";
		GameObject bomb = (GameObject)GameObject.Instantiate(Resources.Load(path,typeof(GameObject)),View.BtnItems[0].transform.position,Quaternion.identity);
		bomb.transform.DOMove(View.BtnAnswers[index].transform.position,0.5f).OnComplete(()=>{
			onBombToBtn(bomb,View.BtnAnswers[index]);
		});
	}

	void replayBulb(int index){
	}

	void replayHP(){
		View.HeroHP.GetComponent<HP>().AddHP(30);
		Heros[0].AddHP(30);
	}

	/// <summary>
	/// Heals the hero by 20, on the HP bar and on the actor, paid with an owned jar or with gold
	/// like the bomb. It refuses when the hero's HP is already at or above max, and InUse is
	/// cleared right after the heal, so there is no animation to wait for.
	/// </summary>
	public void ClickHPJar(){
		if(CurrentState.Equals(GameState.PlayerShowQuest)){
			if(!View.BtnItems[2].GetComponent<BtnItem>().InUse){
				View.BtnItems[2].GetComponent<BtnItem>().InUse = true;
				int use_count = View.BtnItems[2].GetComponent<BtnItem>().UseCount;
				if(use_count > 0){
					bool can_use = false;
					if(Heros[0].CurHP >= Heros[0].HP){
						Debug.Log("no use");
						View.BtnItems[2].GetComponent<BtnItem>().InUse = false;
						View.Gold.text = "无法使用";
						StartCoroutine(onRestoreUserMoney());
					}else{
						//变量以拥有的数量为主，或者金币背包
						int num = GameManager.Instance.Data.UserData.Items[2];
						if(num > 0){
							can_use = true;
							View.BtnItems[2].GetComponent<BtnItem>().UseCount -= 1;
							GameManager.Instance.Data.UserData.Items[2] -= 1;
							View.BtnItems[2].GetComponent<BtnItem>().Content.text = GameManager.Instance.Data.UserData.Items[2].ToString();

							Packet.PacketSyncPlayer packet = new Packet.PacketSyncPlayer();
							packet.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_HPJAR,-1);
							GameManager.Instance.Socket.SendUserAttr(packet);

							if(GameManager.Instance.Data.UserData.Items[2] == 0){
								View.BtnItems[2].GetComponent<BtnItem>().Gold.gameObject.SetActive(true);
								View.BtnItems[2].GetComponent<BtnItem>().Content.text = ITEM_PRICE[0].ToString();
							}
						}else{
							int cost = int.Parse(View.BtnItems[2].GetComponent<BtnItem>().Content.text);
							if(GameManager.Instance.Data.UserData.Gold >= cost){
								can_use = true;
								GameManager.Instance.Data.UserData.Gold -= cost;
								View.Gold.text = GameManager.Instance.Data.UserData.Gold.ToString();
								
								Packet.PacketSyncPlayer packet = new Packet.PacketSyncPlayer();
								packet.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_GOLD,-cost);
								GameManager.Instance.Socket.SendUserAttr(packet);
								
								View.BtnItems[2].GetComponent<BtnItem>().UseCount -= 1;
								View.BtnItems[2].GetComponent<BtnItem>().Content.text = ITEM_PRICE[3 - View.BtnItems[2].GetComponent<BtnItem>().UseCount].ToString();
							}else{
								Debug.Log("short of money");
								View.BtnItems[2].GetComponent<BtnItem>().InUse = false;
								View.Gold.text = "金币不足";
								StartCoroutine(onRestoreUserMoney());
							}
						}
						if(can_use){
							AudioManager.Instance.PlaySfx(AudioManager.Instance.AddHPSfx);
							int hp = 20;
							View.HeroHP.GetComponent<HP>().AddHP(hp);
							Heros[0].AddHP(hp);
							View.BtnItems[2].GetComponent<BtnItem>().InUse = false;
							GameManager.Instance.MissionManager.UseTools();
						}
					}
				}else{
					Debug.Log("use count is zero");
					View.BtnItems[2].GetComponent<BtnItem>().InUse = false;
					View.Gold.text = "最多使用3次";
					StartCoroutine(onRestoreUserMoney());
				}
			}
		}
	}

	/// <summary>
	/// Shows the question's tips in the hint popup, at most once per question because quest.IsHint
	/// is set on success. The hint button's InUse stays true until Answer or EnterPlayerTimesUp
	/// closes the popup.
	/// </summary>
	public void ClickHint(){
		QuestData quest = Model.GetCurrentQuest();
		if(CurrentState.Equals(GameState.PlayerShowQuest)){
			if(!quest.IsHint){
				int use_count = View.BtnItems[1].GetComponent<BtnItem>().UseCount;
				if(use_count > 0){
					bool can_use = false;
					if(quest.IsHint){
						Debug.Log("no use");
						View.Gold.text = "无法使用";
						StartCoroutine(onRestoreUserMoney());
					}else{
						//变量以拥有的数量为主，或者金币背包
						int num = GameManager.Instance.Data.UserData.Items[1];
						if(num > 0){
							can_use = true;
							View.BtnItems[1].GetComponent<BtnItem>().UseCount -= 1;
							GameManager.Instance.Data.UserData.Items[1] -= 1;
							View.BtnItems[1].GetComponent<BtnItem>().Content.text = GameManager.Instance.Data.UserData.Items[1].ToString();
							
							Packet.PacketSyncPlayer packet = new Packet.PacketSyncPlayer();
							packet.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_HINT,-1);
							GameManager.Instance.Socket.SendUserAttr(packet);
							
							if(GameManager.Instance.Data.UserData.Items[1] == 0){
								View.BtnItems[1].GetComponent<BtnItem>().Gold.gameObject.SetActive(true);
								View.BtnItems[1].GetComponent<BtnItem>().Content.text = ITEM_PRICE[0].ToString();
							}
						}else{
							int cost = int.Parse(View.BtnItems[1].GetComponent<BtnItem>().Content.text);
							if(GameManager.Instance.Data.UserData.Gold >= cost){
								can_use = true;
								GameManager.Instance.Data.UserData.Gold -= cost;
								View.Gold.text = GameManager.Instance.Data.UserData.Gold.ToString();
								
								Packet.PacketSyncPlayer packet = new Packet.PacketSyncPlayer();
								packet.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_GOLD,-cost);
								GameManager.Instance.Socket.SendUserAttr(packet);
								
								View.BtnItems[1].GetComponent<BtnItem>().UseCount -= 1;
								View.BtnItems[1].GetComponent<BtnItem>().Content.text = ITEM_PRICE[3 - View.BtnItems[1].GetComponent<BtnItem>().UseCount].ToString();
							}else{
								Debug.Log("short of money");
								View.Gold.text = "金币不足";
								StartCoroutine(onRestoreUserMoney());
							}
						}
						if(can_use){
							View.BtnItems[1].GetComponent<BtnItem>().InUse = true;
							AudioManager.Instance.PlaySfx(AudioManager.Instance.TipsSfx);
							quest.IsHint = true;
							View.Hint.gameObject.SetActive(true);
							View.Hint.GetComponent<PopupHint>().Hint.text = quest.Tips;
							View.Hint.transform.DOScale(1,0.8f).SetEase(Ease.OutBack);
							GameManager.Instance.MissionManager.UseTools();
						}
					}
				}else{
					Debug.Log("use count is zero");
					View.Gold.text = "最多使用3次";
					StartCoroutine(onRestoreUserMoney());
				}
			}
		}
	}

	/// <summary>
	/// Resets the hint popup to scale 0.2 and hides it, the same reset Answer and
	/// EnterPlayerTimesUp do.
	/// </summary>
	void onHintEnd(){
		View.Hint.transform.localScale = new Vector3(0.2f,0.2f,0.2f);
		View.Hint.gameObject.SetActive(false);
	}

	public void ClickMagnifier(){
	}

	/// <summary>
	/// Connection errors can arrive off the main thread, so the popup is shown through the
	/// ExecuteOnMainThread queue.
	/// </summary>
	void onConnectTimeout(){
		Debug.Log("socket连接超时");
		GameManager.ExecuteOnMainThread.Enqueue(()=>{
			View.PopupNetworkError.GetComponent<PopupWidget>().Show("错误","连接超时");
		});
	}

	void onConnectFailed(){
		Debug.Log("socket连接失败");
		GameManager.ExecuteOnMainThread.Enqueue(()=>{
			View.PopupNetworkError.GetComponent<PopupWidget>().Show("错误","连接失败");
		});
	}
	
	/// <summary>
	/// HTTP errors are logged with their text but the popup shows only a general connection error.
	/// </summary>
	void onWWWError(string error){
		Debug.Log("http连接错误 :" + error);
		GameManager.ExecuteOnMainThread.Enqueue(()=>{
			View.PopupNetworkError.GetComponent<PopupWidget>().Show("错误","连接错误");
		});
	}
}
