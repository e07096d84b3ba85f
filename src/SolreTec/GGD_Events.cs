/*
 * Holds event name strings in the root namespace, alongside the per-game GD_Events classes. Events
 * for the loading screen, game start and restart, money, win and loss, balance sync and UI
 * tooltips are grouped here.
 */
namespace SolreTec
{
    public static class GGD_Events
    {
        public const string LoadScreenIn = "LoadScreenIn";
        public const string LoadScreenOut = "LoadScreenOut";

        public const string InitGame = "InitGame";
        public const string RestartGame = "RestartGame";

        public const string TakeMoney = "TakeMoney";

        /// <summary>
        /// GameLost and GameWon are distinct strings from BetLose and BetWin, so matching one pair
        /// never matches the other.
        /// </summary>
        public const string GameLost = "GameLost";
        public const string GameWon = "GameWon";

        public const string BetWin = "BetWin";
        public const string BetLose = "BetLose";

        public const string SyncBalance = "SyncBalance";

        public const string UI_HideAllTooltips = "UI_HideAllTooltips";
        /// <summary>
        /// The string is "MidGameInputTooltip" and has no "UI_" prefix, unlike its neighbours.
        /// Match it through the constant.
        /// </summary>
        public const string UI_MidGameTooltip = "MidGameInputTooltip";
        /// <summary>
        /// The string adds "Show" to what the constant's name gives.
        /// </summary>
        public const string UI_StartTooltip = "UI_ShowStartTooltip";
        public const string UI_ShowWinSum = "UI_ShowWinSum";
    }
}
