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
                    Transform canvas = new GameObject("UICanvas").transform;
                    canvas.Find("platformHelper").gameObject.AddComponent<PlatformHelper>();
                    // The prize bag's row template: a button with its icon and count.
                    Transform row = canvas.Find("dlgjiangpingbao/frame/item1/Scroll View/Viewport/Content/item1");
                    row.gameObject.AddComponent<UnityEngine.UI.Button>();
                    row.Find("icon").gameObject.AddComponent<UnityEngine.UI.Image>();
                    row.Find("Text").gameObject.AddComponent<UnityEngine.UI.Text>();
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
                foreach (string f in new[] { "Sound", "Exit", "MatchListView", "MatchDetailView", "ArenaMatchMatingView", "AnnouncementView",
                    "Guild", "PopupBeforeEnterGuild", "PopupConfirmEnterGuild", "PopupConfirmLeaveGuild", "PopupCreateGuild",
                    "PopupGuildCode", "PopupEditGuild", "PopupGuildIcon", "PopupMemberOperation", "PopupUnOpen", "PopupExit",
                    "PopupBeforeCreateGuild", "PopupLackOfDiamond", "PopupBeforeLeaveGuild", "PopupBeforeDissmissGuild",
                    "PopupBeforeEditGuildName", "PopupNetworkError", "PopupPurchaseVigor", "EducationSetting", "WareHouseView",
                    "WebView", "PopupItemDetailView", "PopupNoticeView", "MailView", "UserInfoView", "AreaSetting", "GradeSetting",
                    "NickNameSetting", "MissionView", "EntryCodeView", "TotalRank", "EnterMatch", "EntryMatch", "RankTitle" })
                    Engine.InactiveAtStart.Add("MainView." + f);
                foreach (Type t in new[] { typeof(AnnouncementView), typeof(EntryCodeView), typeof(SpecialActivityButtons),
                    typeof(PopupCreateGuild), typeof(PopupGuildCode), typeof(PopupBeforeEditGuildName) })
                    Engine.Holds["MainView." + t.Name] = new[] { t };
                Engine.ListCounts["GameView.BtnAnswers"] = 3;
                Engine.ListCounts["GameView.BtnItems"] = 3;
                Engine.ListCounts["Combo.Combos"] = 5;
                Engine.ListCounts["PopupGuildIcon.Btns"] = 8;
                foreach (string f in new[] { "LocationButtons", "GradeButtons", "SchoolButtons" })
                    Engine.ListCounts["EducationSetting." + f] = 0;
            }
            else throw new ArgumentException("unknown program " + program + "; one of " + string.Join(", ", Programs));
        }

        static T Root<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }
    }
}
