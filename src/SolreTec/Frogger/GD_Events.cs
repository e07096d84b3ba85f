/*
 * Holds event name strings for the frog game.
 */
namespace SolreTec.Frogger
{
    public static class GD_Events
    {
        public const string AwaitingBet = "AwaitingBet";

        public const string FrogJump     = "FrogJump";
        /// <summary>
        /// The string is "KillFrogEvent" and not the constant's name, so refer to it by the
        /// constant.
        /// </summary>
        public const string KillFrog     = "KillFrogEvent";
        public const string SpawnMoped   = "SpawnMoped";
        public const string RoadPresent  = "RoadPresent";
        public const string AwaitJump    = "AwaitJump";
    }
}
