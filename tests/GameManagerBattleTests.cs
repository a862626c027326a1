using Player;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>GameManager battles against the stand-in server's robot: start, answers, items, win and lose.</summary>
public class GameManagerBattleTests
{
    /// <summary>From a new account's main scene through matchmaking into the daily regular match's first question.</summary>
    static string ToBattle(string user, double robotAccuracy, int gold = 1000, int stock = 3)
    {
        // The tests use 0 and 1 here to make the robot answer wrong or right; it is read from the
        // shared server, so it must be set before the battle starts.
        Play.Server.GameManagerRobotAccuracy = robotAccuracy;
        Play.Server.GameManagerAddAccount(user, "secret01", "昵称" + user, "http://img.quizgame.example/head/1.jpg");
        var account = Play.Server.GameManagerFindAccount(user);
        // Attrs index 10 is gold. Indices 11, 12 and 13 are the bomb, hint and HP-jar stocks, as
        // the item test shows when two bombs and one hint leave them at 1, 2 and 3.
        account.Attrs[10] = gold;
        account.Attrs[11] = account.Attrs[12] = account.Attrs[13] = stock;
        GameManagerMatchTests.ToMain(user);
        Play.Do("press MainController.onEnterMatchList", "press MatchCard.onEnterMatchDetailView", "wait 1",
            "press MatchDetailWidget.EnterMatch", "wait 1", "press PopupEnterMatch.ConfirmEnterMatch");
        // The longer limit covers matchmaking; a timer showing 15 means the first question is on
        // screen and the countdown has not yet moved.
        return Play.WaitFor("GameView/Timer: Text \"15\"", 30);
    }

    /// <summary>
    /// The GameModel is looked up on every call, so callers always see the question that is current
    /// at that moment.
    /// </summary>
    static QuestData Quest() { return Engine.FindObjectOfType<GameModel>().GetCurrentQuest(); }

    /// <summary>
    /// Picks another of the three answers by stepping one past the correct one: for example,
    /// correct 2 gives (2 + 1) % 3 = 0.
    /// </summary>
    static int Wrong() { return (Quest().Correct + 1) % 3; }

    /// <summary>Answers and waits for both turns to end: the next question on the screen, or a result popup.</summary>
    static string Answer(int index)
    {
        // The question text is captured before the press so Next can tell when the round has moved
        // on.
        string question = Quest().Question;
        Play.Do("press GameController.Answer " + index);
        return Next(question);
    }

    static string Next(string question)
    {
        // This makes up to 80 polls of 0.25 seconds each, about 20 seconds, which is longer than
        // the 15-second timer. If nothing changes, it returns the last screen without failing and
        // leaves the check to the caller.
        for (int i = 0; i < 80; i++)
        {
            string screen = Play.Do("wait 0.25", "screen");
            if (screen.Contains("Win/") || screen.Contains("Lose/") || Quest().Question != question) return screen;
        }
        return Commands.Screen();
    }

    static double HP(string screen, string who)
    {
        // The captured number can be plain or exponent form, such as "Slider 0.8" giving 0.8. If
        // the bar is missing, the group is empty and double.Parse throws, which fails the test.
        return double.Parse(System.Text.RegularExpressions.Regex.Match(screen, "GameView/" + who + "HP/Slider: Slider ([0-9.E-]+)").Groups[1].Value);
    }

    /// <summary>
    /// Answers taken away by a bomb show as non-interactable buttons, so this count is the number
    /// of removed answers.
    /// </summary>
    static int Removed(string screen) { return System.Text.RegularExpressions.Regex.Matches(screen, "BtnAnswers[0-2]: Button \\(not interactable\\)").Count; }


    [Fact]
    public void TheBattleStartsWithTheMatchsQuestionsFightersAndNames()
    {
        string screen = ToBattle("bstart01", 0);
        var bank = GameManager.Instance.OnlineGame.getCurMatchConfig().CurMatchQuestionData.BankUrl;
        Assert.Contains("GameView/Question: Text \"" + Quest().Question + "\"", screen);
        Assert.Contains("GameView/BtnAnswers2/Text: Text \"" + Quest().Answers[2] + "\"", screen);
        Assert.Contains("GameView/PlayerName: Text \"昵称bstart01\"", screen);
        Assert.Contains("GameView/OpponentName: Text \"" + GameManager.Instance.Data.Opponent.NickName + "\"", screen);
        Assert.Contains("GameView/HeroHP/Slider: Slider 1", screen);
        Assert.Contains("GameView/MonsterHP/Slider: Slider 1", screen);
        Assert.Contains("GameView/BtnItems0: Button\n", screen);
        // The question bank named in the match config must be one of three subjects with the
        // suffix _3_1.
        Assert.Matches("^(math|chinese|english)_3_1$", bank);
        Assert.Equal(8, Engine.FindObjectOfType<GameModel>().Quests.Count);
        Assert.Equal("狂战士", Engine.FindObjectOfType<Berserker>().Data.Name);
        Assert.Equal("史莱姆", Engine.FindObjectOfType<Slime>().Data.Name);
        Assert.Equal(100, Engine.FindObjectOfType<Slime>().HP);
        // One second later the timer has dropped from 15 to 14, so the countdown starts as soon as
        // the battle shows.
        Assert.Contains("GameView/Timer: Text \"14\"", Play.Do("wait 1", "screen"));
    }

    [Fact]
    public void AnswersHitTheMonsterOrBringThunderAndTheRobotsStepsTakeTheirTurns()
    {
        ToBattle("banswer01", 0);
        // A second answer tapped while the hero runs in changes nothing.
        string first = Quest().Question;
        // Only the first answer counts: the wrong one tapped 0.3 seconds later leaves the result
        // of the right one unchanged.
        Play.Do("press GameController.Answer " + Quest().Correct, "wait 0.3", "press GameController.Answer " + Wrong());
        string right = Next(first);
        // A right answer against a wrong robot takes the monster from 1 to 0.8 and leaves the hero
        // whole.
        Assert.Equal(0.8, HP(right, "Monster"), 3);
        Assert.Equal(1, HP(right, "Hero"), 3);
        Assert.True(Shown("GameView/HeroCombo/Combos0"));
        Assert.Contains("GameView/Timer: Text \"15\"", right);

        // With the robot now right, the player's wrong answer costs the hero 0.2, and the monster
        // stays at 0.8.
        Play.Server.GameManagerRobotAccuracy = 1;
        string wrong = Answer(Wrong());
        Assert.False(Shown("GameView/HeroCombo/Combos0"));
        Assert.True(Shown("GameView/MonsterCombo/Combos0"));
        Assert.Equal(0.8, HP(wrong, "Hero"), 3);
        Assert.Equal(0.8, HP(wrong, "Monster"), 3);
        Assert.Contains("GameView/Timer: Text \"15\"", wrong);

        // A time-up: the robot's turn is this round's (wrong now, right the last time), and the next question can be answered.
        Play.Server.GameManagerRobotAccuracy = 0;
        string question = Quest().Question;
        // The wait runs just past the 15-second timer, so the round ends with no answer from the
        // player.
        string late = Play.Do("wait 15.5", "screen");
        Assert.Contains("GameView/Timer: Text \"0\"", late);
        string next = Play.WaitFor("GameView/Timer: Text \"15\"");
        Assert.NotEqual(question, Quest().Question);
        Assert.False(Shown("GameView/MonsterCombo/Combos0"));
        Assert.Equal(0.8, HP(next, "Hero"), 3);
        // Only the robot's wrong answer acts in the timed-out round, taking the monster from 0.8
        // to 0.7 while the hero stays at 0.8.
        Assert.Equal(0.7, HP(next, "Monster"), 3);
        // One second into the new round no button is disabled, so the timeout leaves no answers
        // removed.
        Assert.Equal(0, Removed(Play.Do("wait 1", "screen")));
    }

    [Fact]
    public void ItemsBombAWrongAnswerShowTheHintOnceAndHealAWoundedHero()
    {
        ToBattle("bitem01", 1);
        string question = Quest().Question;
        var account = Play.Server.GameManagerFindAccount("bitem01");
        // At full health the HP jar is refused, and the gold field shows the refusal text instead
        // of a price.
        Assert.Contains("GameView/Gold: Text \"无法使用\"", Play.Do("press GameController.ClickHPJar", "screen"));
        // Two hint presses use only one hint: its count drops from 3 to 2.
        string hint = Play.Do("press GameController.ClickHint", "press GameController.ClickHint", "wait 1", "screen");
        Assert.Contains("GameView/Hint/Hint: Text \"" + Quest().Tips + "\"", hint);
        Assert.Contains("GameView/BtnItems1/Content: Text \"2\"", hint);
        Assert.Contains("GameView/BtnItems2/Content: Text \"3\"", hint);

        string bombed = Play.Do("press GameController.ClickBomb", "wait 1", "screen");
        Assert.Contains("GameView/BtnItems0/Content: Text \"2\"", bombed);
        // The second bomb leaves only the correct answer enabled, and the hint panel is no longer
        // shown.
        string auto = Play.Do("press GameController.ClickBomb", "wait 0.6", "screen");
        Assert.Equal(1, Removed(bombed));
        Assert.Equal(2, Removed(auto));
        Assert.DoesNotContain("GameView/Hint/", auto);
        Assert.Equal(3, GameManager.Instance.MissionManager.DailyMissionDatas[(int)MissionManager.UsualDailyMissionType.UseFiveTools].FinishedNum);   // two bombs and the hint
        // The server's stock agrees with the screen: bombs 3 to 1, hints 3 to 2, and HP jars
        // untouched at 3.
        Assert.Equal(new[] { 1, 2, 3 }, new[] { account.Attrs[11], account.Attrs[12], account.Attrs[13] });

        string next = Next(question);
        Assert.Equal(0.9, HP(next, "Hero"), 3);
        // Now that the hero is wounded (0.9), the jar heals to full, and its stock drops to 2 both
        // on the button and on the server.
        string healed = Play.Do("press GameController.ClickHPJar", "wait 0.5", "screen");
        Assert.Equal(1, HP(healed, "Hero"), 3);
        Assert.Contains("GameView/BtnItems2/Content: Text \"2\"", healed);
        Assert.Equal(2, account.Attrs[13]);
    }

    [Fact]
    public void ItemsBoughtWithGoldCostThePriceOnTheButtonUpToFiveBombs()
    {
        // With no stock, each item is paid in gold, and the bomb's price doubles with each use:
        // 200, 400, 800, 1600, 3200.
        ToBattle("bgold01", 0, gold: 7000, stock: 0);
        Assert.Contains("GameView/BtnItems0/Content: Text \"200\"", Play.Do("screen"));
        string first = Play.Do("press GameController.ClickBomb", "wait 0.6", "screen");
        Assert.Contains("GameView/Gold: Text \"6800\"", first);
        string question = Quest().Question;
        // Two bombs in one question remove both wrong answers, so the test waits for the next
        // question before reading the price of 800 (200 + 400 spent).
        Play.Do("press GameController.ClickBomb");
        Assert.Contains("GameView/BtnItems0/Content: Text \"800\"", Next(question));
        question = Quest().Question;
        Play.Do("press GameController.ClickBomb", "wait 0.6", "press GameController.ClickBomb");
        string fifth = Next(question);
        // After four bombs 3000 has been spent, leaving 7000 - 3000 = 4000, and the fifth bomb
        // costs 3200.
        Assert.Contains("GameView/BtnItems0/Content: Text \"3200\"", fifth);
        Assert.Contains("GameView/Gold: Text \"4000\"", fifth);

        string last = Play.Do("press GameController.ClickBomb", "wait 0.6", "screen");
        // The fifth bomb leaves 4000 - 3200 = 800. A sixth is refused with the limit text, and the
        // server's gold stays at 800.
        Assert.Contains("GameView/Gold: Text \"800\"", last);
        Assert.Equal(1, Removed(last));
        Assert.Contains("GameView/Gold: Text \"最多使用5次\"", Play.Do("press GameController.ClickBomb", "screen"));
        Assert.Equal(800, Play.Server.GameManagerFindAccount("bgold01").Attrs[10]);
    }

    [Fact]
    public void AWonBattleCountsUpTheRewardRecordsMissionsAndReturnsToTheMatch()
    {
        ToBattle("bwin01", 0);
        // With the robot always wrong, four right answers plus the robot's thunder in the fifth
        // round win the battle.
        for (int i = 0; i < 4; i++) Answer(Quest().Correct);
        Answer(Wrong());   // the robot's wrong answer brings the last thunder down on the monster
        string won = Play.WaitFor("Win/BtnGet: Button\n");
        Assert.Contains("GameView/Win/ResultText: Text \"答对4道题\"", won);
        Assert.Contains("GameView/Win/GoldText: Text \"+400\"", won);
        Assert.Contains("GameView/Win/ScoreText: Text \"+9\"", won);
        // The server's mission record "1" must show one completed entry after a single regular
        // match.
        var missions = Play.Server.GameManagerFindAccount("bwin01").Records["mission"];
        Assert.Equal(1, (int)missions["1"]["FinishedNum"]);   // a regular match joined
        Assert.Equal(4, GameManager.Instance.MissionManager.DailyMissionDatas[8].FinishedNum);   // questions right

        Play.Do("press PopupWin.GetReward");
        // Claiming the reward returns to the match's rank list with the 9 points. Gold becomes
        // 1000 + 400 = 1400.
        string back = Play.WaitFor("您的积分: 9");
        Assert.Equal("MainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Contains("MatchRankList/TextBack: Text \"您的积分: 9\"", back);
        Assert.Contains("MainController/View/Gold: Text \"1400\"", Play.WaitFor("Gold: Text \"1400\""));

        // The seventh blow fells the monster before the robot's turn: its right answer of that round counts for
        // nothing, and the reward is the win the popup shows.
        Play.Server.GameManagerRobotAccuracy = 1;
        Play.Do("press MatchDetailWidget.EnterMatch", "wait 1", "press PopupEnterMatch.ConfirmEnterMatch");
        Play.WaitFor("GameView/Timer: Text \"15\"", 30);
        // With the robot right, seven right answers are needed. The win pays +550, so gold goes
        // from 1400 to 1950.
        for (int i = 0; i < 7; i++) Answer(Quest().Correct);
        Assert.Contains("GameView/Win/GoldText: Text \"+550\"", Play.WaitFor("Win/BtnGet: Button\n"));
        Play.Do("press PopupWin.GetReward");
        Assert.Contains("MainController/View/Gold: Text \"1950\"", Play.WaitFor("Gold: Text \"1950\""));
    }

    [Fact]
    public void ALostBattleShowsTheLossAndReturnsAndRankedGamesMoveTheirMissions()
    {
        ToBattle("blose01", 1);
        string lost = "";
        // The loop ends as soon as a Lose popup appears and makes at most eight wrong answers.
        for (int i = 0; i < 8 && !lost.Contains("Lose/"); i++) lost = Answer(Wrong());
        lost = Play.WaitFor("Lose/BtnGet: Button\n");
        Assert.Contains("GameView/Lose/ResultText: Text \"答对0道题\"", lost);
        Assert.Contains("GameView/Lose/GoldText: Text \"+50\"", lost);
        Assert.Contains("GameView/Lose/ScoreText: Text \"+1\"", lost);
        Assert.Equal(0, HP(lost, "Hero"), 3);

        Play.Do("press PopupLose.GetReward");
        Assert.Contains("MatchRankList/TextBack: Text \"您的积分: 1\"", Play.WaitFor("您的积分: 1"));
        // Exactly one score entry is kept for this account under the server's key 1001.
        Assert.Equal(1, Play.Server.GmScores[1001][Play.Server.GameManagerFindAccount("blose01").Id].Count);

        // A ranked game counts for the ranked missions, lost or won (read as the win shows: each count goes to the
        // server in its own save, and the main scene reads back whichever save the server took last).
        foreach (bool win in new[] { false, true })
        {
            // The loss comes from a robot that is always right, the win from one that is always
            // wrong.
            Play.Server.GameManagerRobotAccuracy = win ? 0 : 1;
            Play.Do("press MainController.onOutMatchDetail", "press MatchCard#3.onEnterMatchDetailView", "wait 1",
                "press MatchDetailWidget.EnterMatch", "wait 1", "press PopupEnterMatch.ConfirmEnterMatch");
            Play.WaitFor("GameView/Timer: Text \"15\"", 30);
            // At most ten answers, ending early once the expected popup shows.
            for (int i = 0; i < 10 && !Screen().Contains(win ? "Win/" : "Lose/"); i++) Answer(win ? Quest().Correct : Wrong());
            if (win)
            {
                var missions = GameManager.Instance.MissionManager.DailyMissionDatas;
                // At the win, the phone shows one ranked match done, three matches in all (the
                // regular loss and both ranked games), and one toward three ranked matches.
                Assert.Equal((1, 3, 1), (missions[(int)MissionManager.UsualDailyMissionType.OnceRankMatch].FinishedNum,
                    missions[(int)MissionManager.UsualDailyMissionType.SixTimesMatch].FinishedNum, missions[(int)MissionManager.UsualDailyMissionType.ThreeTimesRankMatch].FinishedNum));
            }
            Play.Do("press " + (win ? "PopupWin" : "PopupLose") + ".GetReward");
            // Waiting for the detail view makes sure the next pass can press back from it.
            Play.WaitFor("MatchDetailView/BtnBack");
        }
    }
}
