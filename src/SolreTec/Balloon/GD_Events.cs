/*
 * Holds string names of events for the balloon game.
 */
namespace SolreTec.Balloon
{
    public static class GD_Events
    {
        public const string AwaitingBet = "AwaitingBet";

        /// <summary>
        /// The constant's name differs from its string, so refer to it by the constant and not by
        /// the literal.
        /// </summary>
        public const string InflateAir = "InflateEvent";
        public const string BigWinBalloon = "BigWinBalloonEvent";
        public const string SetStartAnimationState = "SetStartAnimationState";
    }
}
