/*
 * Stores the Balloon state from any response that carries one in the model under P{PlaceId}State,
 * for example P2State for place 2; responses without a Balloon part are ignored.
 */
using SolreTec.Common.Internal.Client;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace SolreTec.MiniAppsCommon.Client.Modules
{
    public class BalloonGameClientModule : AGameClientModule
    {
        public override void OnResponseHandler(PClientResponse res)
        {
            if (res.Balloon == null)
            {
                return;
            }
            if (res.Balloon.State != null)
            {
                ZalmeNo.Settings.Model.Set(string.Format("P{0}State", res.PlaceId), res.Balloon.State);
            }
        }
    }
}
