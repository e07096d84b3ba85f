/*
 * Lists eight bet statuses, with Bet at 0 as the default.
 */
namespace SolreTec.Common.GameComponents.Stats
{
    public enum BetStatus
    {
        Bet,
        CancelBet,
        Win,
        Lose,
        FinalBonus,
        Jackpot,
        CashIn,
        CashOut
    }
}
