/*
 * Holds string keys for the Plinko game.
 */
namespace SolreTec.Plinko
{
    public static class GD_Values
    {
        /// <summary>
        /// The string matches the GameLogic key in the frog and tower games.
        /// </summary>
        public const string GameLogic = "GameLogicInstance";

        public const string BallDropData      = "PlinkoBallDropData";
        public const string AllNails          = "NailDictionary";
        public const string ActiveBallsCount  = "ActiveBallsCount";
        public const string GatesData         = "GatesDataArray";
    }
}
