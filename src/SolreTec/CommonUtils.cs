/*
 * Picks which scene to load at startup or on reload, and supplies shared lookup tables and name
 * builders. Reload has a fixed priority: under-construction first, then a finished client update,
 * then a changed games list, then a language update. GetReloadSceneName maps the chosen state to a
 * scene. Values are kept in ZalmeNo.Settings.Model and ZalmeNo.Settings.GlobalModel, so the
 * selected game and the return scene are read and set by key.
 */
using SolreTec.Common.SystemSrc.States;
using ZalmeNo;
using ZalmeNo.Cfg;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using UnityEngine;

namespace SolreTec
{
    public static class GlobalCfg
    {
        /// <summary>
        /// Keys are player indexes; 0 maps to None and 1 to 8 map to one color each.
        /// </summary>
        public static readonly System.Collections.Generic.Dictionary<int, Common.Device.EPlayerColor> PlayerColors = new System.Collections.Generic.Dictionary<int, Common.Device.EPlayerColor>
        {
            {0, Common.Device.EPlayerColor.None},
            {1, Common.Device.EPlayerColor.Yellow},
            {2, Common.Device.EPlayerColor.Blue},
            {3, Common.Device.EPlayerColor.Orange},
            {4, Common.Device.EPlayerColor.Purple},
            {5, Common.Device.EPlayerColor.Green},
            {6, Common.Device.EPlayerColor.Red},
            {7, Common.Device.EPlayerColor.Cyan},
            {8, Common.Device.EPlayerColor.Black},
        };

        /// <summary>
        /// An index with no entry, such as 9 or -1, leaves color at default(EPlayerColor), the
        /// enum's zero value, because TryGetValue's result is ignored.
        /// </summary>
        public static Common.Device.EPlayerColor GetPlayerColorAtIndex(int playerIndex)
        {
            Common.Device.EPlayerColor color;
            PlayerColors.TryGetValue(playerIndex, out color);
            return color;
        }
    }
    
    public static class CommonUtils
    {
        public const string SceneLaunch = "LauncherPin";

        /// <summary>
        /// Worked out again on every read, so it always follows the game currently stored in
        /// CurrentSelectedGame.
        /// </summary>
        public static string SceneSelectGameLoad => GetGameSceneName(CurrentSelectedGame);

        /// <summary>
        /// Kept in GlobalModel under "CurrentSelectedGame"; GameCfg.GameType is returned until a
        /// value has been set.
        /// </summary>
        public static EGameType CurrentSelectedGame
        {
            get { return ZalmeNo.Settings.GlobalModel.Get("CurrentSelectedGame", GameCfg.GameType); }
            set { ZalmeNo.Settings.GlobalModel.Set("CurrentSelectedGame", value); }
        }
        
        public static void AddServiceStates(FSM fsm)
        {
            fsm.Add(new SUpdate());
            fsm.Add(new SUnderConstruction());
            fsm.Add(new SGamesChangedReload());
            fsm.Add(new SLangUpdateReload());
        }

        /// <summary>
        /// Checks run in priority order and the first match wins, so an under-construction flag
        /// hides a finished update. Returns null when no reload is pending.
        /// </summary>
        public static string GetReloadStateName()
        {
            if (ZalmeNo.Settings.Model.GetBool("UnderConstruction", false))
                return "UnderConstruction";

            if (ZalmeNo.Settings.GlobalModel.GetBool("ClientUpdateIsComplete", false))
                return "Update";

            // The same key also holds the scene to load, which GetReloadSceneName reads back.
            if (!string.IsNullOrEmpty(ZalmeNo.Settings.Model.GetString("GamesChangeNeedReload", null)))
                return "GamesChangedReload";
            
            if (ZalmeNo.Settings.Model.GetBool("NeedLangUpdate", false))
                return "LangUpdateReload";

            return null;
        }

        /// <summary>
        /// A null or empty stateName falls back to the pending state from GetReloadStateName. An
        /// unknown state, or no pending state, gives null.
        /// </summary>
        public static string GetReloadSceneName(string stateName = null)
        {
            var state = string.IsNullOrEmpty(stateName) ? GetReloadStateName() : stateName;
            string sceneName = null;

            switch (state)
            {
                case "UnderConstruction":
                    sceneName = "UnderConstruction";
                    break;
                case "Update":
                    sceneName = "Update";
                    break;
                case "GamesChangedReload":
                    sceneName = ZalmeNo.Settings.Model.GetString("GamesChangeNeedReload", null);
                    break;
                case "LangUpdateReload":
                    // A language reload reopens the scene of the currently selected game, for
                    // example "GAME_Rocket".
                    sceneName = SceneSelectGameLoad;
                    break;
            }
            return sceneName;
        }
        
        /// <summary>
        /// Reads once and then clears the stored value, so a second call returns defaultScene
        /// unless something sets "ReturnGameScene" again.
        /// </summary>
        public static string GetReturnSceneAndClear(string defaultScene)
        { 
            var scene = ZalmeNo.Settings.GlobalModel.GetString("ReturnGameScene", defaultScene);
            ZalmeNo.Settings.GlobalModel.Set("ReturnGameScene", null);
            return scene;
        }
        
        /// <summary>
        /// True only for the five business statuses: InsufficientBalance, MoreOneBet, WrongState,
        /// WrongBetState and AuthError. Generic, OK, event and unknown values give false.
        /// </summary>
        public static bool IsSpecifiedError(this PPilotStatus error)
        {
            switch (error)
            {
                case PPilotStatus.Unspecified:
                    return false;
                case PPilotStatus.Ok:
                    return false;
                case PPilotStatus.Error:
                    return false;
                case PPilotStatus.InsufficientBalance:
                    return true;
                case PPilotStatus.MoreOneBet:
                    return true;
                case PPilotStatus.WrongState:
                    return true;
                case PPilotStatus.WrongBetState:
                    return true;
                case PPilotStatus.AuthError:
                    return true;
                case PPilotStatus.Event:
                    return false;
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// Example: Event(2, "Win") gives "OnP2Win".
        /// </summary>
        public static string Event(int index, string nameEvent)
        {
            return $"OnP{index}{nameEvent}";
        }

        /// <summary>
        /// Example: Field(2, "Bet") gives "P2Bet", the per-player field name to match Event.
        /// </summary>
        public static string Field(int index, string field)
        {
            return $"P{index}{field}";
        }
        
        /// <summary>
        /// Any game type not listed here also goes to "GAME_Rocket".
        /// </summary>
        private static string GetGameSceneName(this EGameType gameType)
        {
            switch (gameType)
            {
                case EGameType.FruitsSlot:
                    return "GAME_FruitsSlot";
                case EGameType.Rocket:
                    return "GAME_Rocket";
                case EGameType.MiniApps:
                    return "GAME_MiniApps";
                default:
                    return "GAME_Rocket";
            }
        }
    }
}
