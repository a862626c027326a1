using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The build settings of each program: its scenes in build order, and which of the project's
    /// components each scene's root objects hold. The engine fills what the components name.
    /// </summary>
    public static class Builds
    {
        public static readonly string[] Programs = { "GameDoor", "GameManager" };

        public static void Load(string program)
        {
            Engine.Reset();
            if (program == "GameDoor")
            {
                Engine.Scenes.Add(("GameDoor", () =>
                {
                    Root<GameDoor>("GameDoor");
                    new GameObject("UICanvas").transform.Find("platformHelper").gameObject.AddComponent<PlatformHelper>();
                    Root<SoundManager>("SoundManager");
                }));
            }
            else if (program == "GameManager")
            {
                Engine.Scenes.Add(("PreLoadingScene", () =>
                {
                    Root<GameManager>("GameManager");
                    Root<MessengerHelper>("MessengerHelper");
                    Root<AudioManager>("AudioManager");
                    Root<PreLoadingController>("PreLoadingController");
                }));
                Engine.Scenes.Add(("LoginScene", () =>
                {
                    Root<LoginController>("LoginController");
                    Root<LoginQQ>("LoginQQ").gameObject.AddComponent<Mirirex.QQLoginViewBehavior>();
                }));
                Engine.Scenes.Add(("MainScene", () => Root<MainController>("MainController")));
                Engine.Scenes.Add(("GameScene", () =>
                {
                    Root<GameModel>("GameModel");
                    Root<GameController>("GameController");
                }));
                Engine.Scenes.Add(("LoadingScene", () => Root<LoadingController>("LoadingController")));
                Engine.Prefabs["Character/Berserker/Berserker"] = new[] { typeof(Berserker) };
                Engine.Prefabs["Character/Slime/Slime"] = new[] { typeof(Slime) };
                Engine.Prefabs["Mission/RewardItemInMissionList"] = new[] { typeof(RewardItemInMissionList) };
                Engine.Prefabs["Mission/DailyMissionItem"] = new[] { typeof(DailyMissionItem) };
                foreach (string f in new[] { "Register", "Avatar", "Tip", "PopupNetworkError" })
                    Engine.InactiveAtStart.Add("LoginView." + f);
                foreach (string f in new[] { "Settings", "MatchListView", "MatchDetailView", "ArenaMatchMatingView", "AnnouncementView",
                    "Guild", "PopupBeforeEnterGuild", "PopupConfirmEnterGuild", "PopupConfirmLeaveGuild", "PopupCreateGuild",
                    "PopupGuildCode", "PopupEditGuild", "PopupGuildIcon", "PopupMemberOperation", "PopupUnOpen", "PopupExit",
                    "PopupBeforeCreateGuild", "PopupLackOfDiamond", "PopupBeforeLeaveGuild", "PopupBeforeDissmissGuild",
                    "PopupBeforeEditGuildName", "PopupNetworkError", "PopupPurchaseVigor", "EducationSetting", "WareHouseView",
                    "WebView", "PopupItemDetailView", "PopupNoticeView", "MailView", "UserInfoView", "AreaSetting", "GradeSetting",
                    "NickNameSetting", "MissionView", "EntryCodeView", "TotalRank", "EnterMatch", "EntryMatch", "RankTitle" })
                    Engine.InactiveAtStart.Add("MainView." + f);
                Engine.Holds["MainView.AnnouncementView"] = new[] { typeof(AnnouncementView) };
                Engine.ListCounts["GameView.BtnAnswers"] = 3;
                Engine.ListCounts["GameView.BtnItems"] = 3;
                Engine.ListCounts["Combo.Combos"] = 5;
            }
            else throw new ArgumentException("unknown program " + program + "; one of " + string.Join(", ", Programs));
        }

        static T Root<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }
    }
}
