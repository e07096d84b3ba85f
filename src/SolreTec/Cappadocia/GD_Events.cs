/*
 * Holds three event name strings for the Cappadocia game.
 */
namespace SolreTec.Cappadocia
{
    public static class GD_Events
    {
        public const string AwaitingBet = "AwaitingBet";
        public const string StartFly = "StartFly";
        public const string EndFly = "EndFly";
    }
}
