/*
 * Holds durations and string keys for the frog game.
 */
namespace SolreTec.Frogger
{
    public static class GD_Values
    {
        /// <summary>
        /// The same string is used as the GameLogic key in the Plinko and tower games.
        /// </summary>
        public const string GameLogic = "GameLogicInstance";
        
        public const float JUMP_DURATION      = 0.6f;
        public const float CASHOUT_DURATION   = 3f;
        public const float LOSE_RESTART_DURATION = 3f;
        public const float WIN_RESTART_DURATION  = 3f;

        public const string RoadPartCount = "RoadPartCount";
        public const string FrogJumpPosition = "FrogJumpPosition";
        /// <summary>
        /// The string matches the balloon game's GameStatus key.
        /// </summary>
        public const string GameStatus = "JumpStatus";
        public const string NeedToSpawnMoped = "NeedToSpawnMoped";
        /// <summary>
        /// PrizeSum and PrizeSumDelta are separate keys with distinct strings.
        /// </summary>
        public const string PrizeSum = "PrizeSum";
        public const string PrizeSumDelta = "PrizeSumDelta";
    }
}
