/*
 * Stores the Frog state from any response that carries one in the model under P{PlaceId}State, the
 * same key the other game modules write; responses without a Frog part are ignored.
 */
using SolreTec.Common.Internal.Client;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace SolreTec.MiniAppsCommon.Client.Modules
{
    public class FrogGameClientModule : AGameClientModule
    {
        public override void OnResponseHandler(PClientResponse res)
        {
            if (res.Frog == null)
            {
                return;
            }
            if (res.Frog.State != null)
            {
                ZalmeNo.Settings.Model.Set(string.Format("P{0}State", res.PlaceId), res.Frog.State);
            }
        }
    }
}
