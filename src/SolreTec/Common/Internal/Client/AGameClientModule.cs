using ZalmeNo.Internal.Proto.QuadaNia;

namespace SolreTec.Common.Internal.Client
{
    /// <summary>
    /// A part of the client that keeps what it needs of each reply in the scene's model.
    /// </summary>
    public abstract class AGameClientModule
    {
        /// <summary>
        /// Keeps each reply's balances as "P{Place}Balance" and "P{Place}Currency".
        /// </summary>
        public virtual void OnResponseHandler(PClientResponse res)
        {
            foreach (var balance in res.Balances)
            {
                ZalmeNo.Settings.Model.Set($"P{balance.Place}Currency", balance.Currency);
                ZalmeNo.Settings.Model.Set($"P{balance.Place}Balance", (long)balance.Value);
            }
        }
    }
}
