/*
 * Lists four game event types, starting at CashIn as 0.
 */
namespace SolreTec.Common.GameComponents.GameEvent
{
    public enum EGameEventType
    {
        CashIn,
        Jackpot,
        FinalBonus,
        CashOut
    }
}
