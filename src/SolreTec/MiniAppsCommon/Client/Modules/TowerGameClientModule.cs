/*
 * Stores the Tower state from any response that carries one in the model under P{PlaceId}State,
 * for example P0State for place 0; responses without a Tower part are ignored.
 */
using SolreTec.Common.Internal.Client;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace SolreTec.MiniAppsCommon.Client.Modules
{
    public class TowerGameClientModule : AGameClientModule
    {
        public override void OnResponseHandler(PClientResponse res)
        {
            if (res.Tower == null)
            {
                return;
            }
            if (res.Tower.State != null)
            {
                ZalmeNo.Settings.Model.Set(string.Format("P{0}State", res.PlaceId), res.Tower.State);
            }
        }
    }
}
