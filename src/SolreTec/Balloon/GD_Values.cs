/*
 * Holds float durations and string keys for the balloon game.
 */
namespace SolreTec.Balloon
{
    public static class GD_Values
    {
        public const float INFLATION_DURATION = 1f;
        public const float CASHOUT_DURATION = 3f;
        public const float LOSE_RESTART_DURATION = 1.5f;
        public const float WIN_RESTART_DURATION = 3f;

        public const string BalloonLevel = "BalloonLVL";
        public const string BalloonMaxLevel = "BalloonMaxLVL";
        /// <summary>
        /// The string equals the frog game's GameStatus key, so two lookups by value would not tell
        /// them apart.
        /// </summary>
        public const string GameStatus = "JumpStatus";
    }
}
