/*
 * Holds string keys in the root namespace for the bet list, bet index, readiness, win amount,
 * balance and coefficient values.
 */
namespace SolreTec
{
    public static class GGD_Values
    {
        public const string BetArray = "BetArray";
        public const string BetArrayIndex = "BetArrayIndex";
        public const string MaxBetIndex = "MaxBetIndex";
        public const string IsReady = "IsReady";
        public const string WinAmount = "WinAmount";
        /// <summary>
        /// Balance and ViewBalance are separate keys, as are Bet's "BetValue" and BetArray.
        /// </summary>
        public const string Balance = "BalanceValue";
        public const string ViewBalance = "ViewBalance";
        public const string Bet = "BetValue";
        public const string KfValues = "KfValues";
    }
}
