/*
 * Holds event name strings for the Plinko game.
 */
namespace SolreTec.Plinko
{
    public static class GD_Events
    {
        public const string AwaitingBet = "AwaitingBet";

        public const string RedrawGates = "RedrawGates";

        /// <summary>
        /// OutL and OutR share their strings with the tower game's constants.
        /// </summary>
        public const string OutL = "OutL_UI";
        public const string OutR = "OutR_UI";
    }
}
