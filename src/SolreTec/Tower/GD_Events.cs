/*
 * Holds event name strings for the tower game.
 */
namespace SolreTec.Tower
{
    public static class GD_Events
    {
        public const string AwaitingBet = "AwaitingBet";
        public const string TowerDrop = "TowerDrop";
        /// <summary>
        /// The string is "ScrollScreenEvent", which differs from the constant's name.
        /// </summary>
        public const string ScrollScreen = "ScrollScreenEvent";
        public const string ScrollReset = "ScrollReset";

        /// <summary>
        /// These strings are the same as the Plinko game's OutL and OutR.
        /// </summary>
        public const string OutL = "OutL_UI";
        public const string OutR = "OutR_UI";
        public const string AwaitDrop = "AwaitDrop";
    }
}
