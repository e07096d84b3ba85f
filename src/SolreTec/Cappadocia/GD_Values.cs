/*
 * Holds scroll speeds, a restart duration and string keys for the Cappadocia game.
 */
namespace SolreTec.Cappadocia
{
    public static class GD_Values
    {
        public const float NORMAL_SCROLL_SPEED = 80;
        /// <summary>
        /// This speed is 3.75 times the normal one: 300 / 80 = 3.75.
        /// </summary>
        public const float AFTERTAKE_SCROLL_SPEED = 300;
        public const float LOSE_RESTART_DURATION = 3f;

        public const string BetData = "CappaBetData";

        public const string TickInterval = "TickInterval";
        public const string Kf = "KfValue";
        public const string KfView = "KfView";

        /// <summary>
        /// The string matches the tower game's Height key.
        /// </summary>
        public const string Height = "BGHeight";
        public const string ScrollSpeed = "BGScrollSpeed";

        public const string KfToWinAmount = "KfToWinAmount";
    }
}
