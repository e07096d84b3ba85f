/*
 * Default model for one player's scope. The constructor seeds the bet list, bet index, value
 * format and both display texts. Bound methods then rebuild the bet and balance texts with
 * SmartFormat whenever those keys change. Both texts use the ValueFormat template, with Value and
 * Cur as placeholders.
 */
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using ZalmeNo;
using SmartFormat;

namespace SolreTec.Demo
{
    public class DemoPlayerModel : SimpleModel
    {
        public DemoPlayerModel()
        {
            Set("BetList", new uint[] {1} );
            Set("BetIndex", 0);
            Set("ValueFormat", "{Value}");
            Set("Balance", 0ul);
            Set("BalanceText", "0 FUN");
            Set("BetText", "0");
        }

        string ValueFormat()
        {
            return GetString("ValueFormat", "{Value}");
        }
        
        [Bind("OnBetListChanged")]
        [Bind("OnBetIndexChanged")]
        [Bind("OnValueFormatChanged")]
        public void ChangeBets()
        {
            var vals = GetArrayOfUInt("BetList", new uint[] {1});
            var idx = GetInt("BetIndex", 0);
            // An index past the end of the list is reset to 0, and nothing else is updated in this
            // call. For example, with list {1,5} and index 2, BetIndex becomes 0.
            if (idx >= vals.Length)
            {
                Set("BetIndex", 0);
                return;
            }

            // Bet is stored as a long, and JumpRequest reads it back with GetLong for the jump
            // request.
            Set("Bet", (long) vals[idx]);
            Set("BetText", Smart.Format(ValueFormat(), new { Value = (long) vals[idx], Cur = this.Get<PBalance>("Balance", new PBalance()).Currency }));
        }
        
        [Bind]
        [Bind("OnValueFormatChanged")]
        public void OnBalanceChanged()
        {
            // When no PBalance is stored, a new PBalance is formatted instead, so the text still
            // gets a value.
            var b = this.Get<PBalance>("Balance", new PBalance());
            var val = Smart.Format(ValueFormat(), new { Value = (long) b.Value, Cur = b.Currency });
            Set("BalanceText", val);
        }
    }

}
