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
        /// <summary>
        /// The names Load accepts, compared exactly and case-sensitively; any other name throws
        /// with this list in its message, and Program.Main uses "GameDoor" when no argument is
        /// given.
        /// </summary>
        public static readonly string[] Programs = { "GameDoor", "GameManager" };

        public static void Load(string program)
        {
            Engine.Reset();
            if (program == "GameDoor")
            {
                // The setup is a lambda, so none of its objects exist during Load; they are made
                // only when the scene is loaded, and as GameDoor's only scene this one is index 0.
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
                    // The sign-up page's sex toggles, there from the page's start.
                    foreach (string sex in new[] { "Boy", "Girl" })
                        canvas.Find("dlgloginthird/bg/UIGroup_Input/Sex/" + sex).gameObject.AddComponent<UnityEngine.UI.Toggle>();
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
                // Keys here and below pair a type name with a member name, joined by a dot;
                // UpdatePanel, given in the next line as UpdateTipText's value, is itself listed
                // here as inactive at start.
                Engine.InactiveAtStart.Add("PreLoadingView.UpdatePanel");
                Engine.Under["PreLoadingView.UpdateTipText"] = "UpdatePanel";
                Engine.Scenes.Add(("LoginScene", () =>
                {
                    Root<LoginController>("LoginController");
                    // QQLoginViewBehavior.Login passes its object's name, LoginQQ, to
                    // AndroidPlatformCall.Init; answers addressed to that name reach this object,
                    // which holds both the LoginQQ component and the behavior.
                    Root<LoginQQ>("LoginQQ").gameObject.AddComponent<Mirirex.QQLoginViewBehavior>();
                }));
                Engine.Scenes.Add(("MainScene", () => Root<MainController>("MainController")));
                Engine.Scenes.Add(("GameScene", () =>
                {
                    GameModel model = Root<GameModel>("GameModel");
                    GameController game = Root<GameController>("GameController");
                    // The scene's GameController holds its view and model (fields the Inspector hides),
                    // and the item buttons their use counts (bomb 5, hint 3, HP jar 3).
                    game.Model = model;
                    game.View = Root<GameView>("GameView");
                    // A new list replaces whatever the view held, so the three buttons made below
                    // are its only entries, in loop order.
                    game.View.BtnItems = new List<UnityEngine.UI.Button>();
                    // Each pass names the button from the list's count before adding it: the 5-use
                    // button becomes BtnItems0, then BtnItems1 and BtnItems2 with 3 uses each.
                    foreach (int uses in new[] { 5, 3, 3 })
                    {
                        var button = new GameObject("BtnItems" + game.View.BtnItems.Count).AddComponent<UnityEngine.UI.Button>();
                        // Parenting under GameView makes each button a child of the view object;
                        // false keeps its local position rather than its world position.
                        button.transform.SetParent(game.View.transform, false);
                        button.gameObject.AddComponent<BtnItem>().UseCount = uses;
                        game.View.BtnItems.Add(button);
                    }
                }));
                Engine.Scenes.Add(("LoadingScene", () => Root<LoadingController>("LoadingController")));
                // Resources.Load in the stub assets turns each path into a new object named after
                // the path's last segment (here Berserker) holding these component types; a path
                // listed here also makes an untyped Load return a GameObject.
                Engine.Prefabs["Character/Berserker/Berserker"] = new[] { typeof(Berserker) };
                Engine.Prefabs["Character/Slime/Slime"] = new[] { typeof(Slime) };
                Engine.Prefabs["Thunder"] = new[] { typeof(Thunder), typeof(Animator) };
                // Animation events the art holds: the thunder clip's, and each skeleton's (event, seconds into the animation).
                Animator.Events["Thunder"] = new[] { ("OnStrike", 0.3f), ("OnFinish", 0.8f) };
                // Slime lists only BASIC_ATTACK and HURT; Berserker also has ADVANCE_ATTACK and
                // DEAD.
                Spine.Unity.SkeletonAnimation.Data["Berserker"] = new Dictionary<string, (string, float)[]>
                {
                    ["BASIC_ATTACK"] = new[] { ("FRAME_BASIC_START", 0.4333f), ("FRAME_BASIC_END", 0.8f) },
                    ["ADVANCE_ATTACK"] = new[] { ("FRAME_ADVANCE_START", 0.7333f), ("FRAME_ADVANCE_END", 1.2f) },
                    ["HURT"] = new[] { ("FRAME_HURT_END", 0.4f) },
                    ["DEAD"] = new[] { ("FRAME_DEAD_END", 1f) },
                };
                Spine.Unity.SkeletonAnimation.Data["Slime"] = new Dictionary<string, (string, float)[]>
                {
                    ["BASIC_ATTACK"] = new[] { ("FRAME_BASIC_START", 0.3f), ("FRAME_BASIC_END", 0.6f) },
                    ["HURT"] = new[] { ("FRAME_HURT_END", 0.4f) },
                };
                Engine.Prefabs["Mission/RewardItemInMissionList"] = new[] { typeof(RewardItemInMissionList) };
                Engine.Prefabs["Mission/DailyMissionItem"] = new[] { typeof(DailyMissionItem) };
                // Each name becomes a key such as LoginView.Register; PopupNetworkError is listed
                // here and again for MainView and GameView, as three separate keys.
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
                // The key uses the type's own name, so typeof(EntryCodeView) gives
                // MainView.EntryCodeView, holding an EntryCodeView component.
                foreach (Type t in new[] { typeof(AnnouncementView), typeof(EntryCodeView), typeof(SpecialActivityButtons),
                    typeof(PopupCreateGuild), typeof(PopupGuildCode), typeof(PopupBeforeEditGuildName) })
                    Engine.Holds["MainView." + t.Name] = new[] { t };
                foreach (string f in new[] { "Win", "Lose", "Hint", "Ready", "Go", "TextEffect", "PopupNetworkError" })
                    Engine.InactiveAtStart.Add("GameView." + f);
                Engine.InactiveAtStart.Add("BtnAnswer.Right");
                Engine.InactiveAtStart.Add("BtnAnswer.Wrong");
                // The chained assignment stores one shared array under both keys.
                Engine.Holds["GameView.HeroCombo"] = Engine.Holds["GameView.MonsterCombo"] = new[] { typeof(Combo) };
                Engine.ListCounts["GameView.BtnAnswers"] = 3;
                Engine.ListCounts["Combo.Combos"] = 5;
                Engine.ListCounts["PopupGuildIcon.Btns"] = 8;
                Engine.Under["VigorBar.TimeText"] = "Time";
                Engine.Under["AnnouncementView.EnterButtonText"] = "EnterButton";
                // The member menu's button template: a Button with its label as child 0.
                Engine.Holds["PopupMemberOperation.MemberOpBtn"] = new[] { typeof(UnityEngine.UI.Button) };
                Engine.Holds["PopupMemberOperation.MemberOpBtn/Text"] = new[] { typeof(UnityEngine.UI.Text) };
                // These three lists get a length of 0, unlike the counts above.
                foreach (string f in new[] { "LocationButtons", "GradeButtons", "SchoolButtons" })
                    Engine.ListCounts["EducationSetting." + f] = 0;
            }
            else throw new ArgumentException("unknown program " + program + "; one of " + string.Join(", ", Programs));
        }

        /// <summary>
        /// Creates a root object with the given name and one component and returns the component;
        /// callers reach the object through its gameObject, as the LoginQQ line does.
        /// </summary>
        static T Root<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }
    }
}
