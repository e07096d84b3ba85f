/*
 * Holds durations and string keys for the tower game.
 */
namespace SolreTec.Tower
{
    public static class GD_Values
    {
        /// <summary>
        /// The string matches the GameLogic key in the frog and Plinko games.
        /// </summary>
        public const string GameLogic = "GameLogicInstance";
        public const string Anchor = "TowerAnchor";

        public const float DROP_ANIMATION     = 1.5f;
        /// <summary>
        /// CASHOUT_DURATION is 3.3 here, while the frog and balloon games use 3.
        /// </summary>
        public const float CASHOUT_DURATION   = 3.3f;
        public const float LOSE_RESTART_DURATION  = 1f;
        public const float WIN_RESTART_DURATION   = 3f;

        public const string TowerFloorSize = "TowerFloorSize";
        public const string CurrentFloor = "CurrentFloor";
        public const string Height = "BGHeight";
        public const string LastPlacedBlock = "LastPlacedBlock";
        /// <summary>
        /// The string "TGameStatus" differs from the "JumpStatus" key that the frog and balloon
        /// games use.
        /// </summary>
        public const string GameStatus = "TGameStatus";
    }
}
