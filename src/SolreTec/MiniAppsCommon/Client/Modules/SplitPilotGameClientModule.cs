/*
 * Saves each response that has a SplitPilot part in the model under P{PlaceId}SplitPilotResponse,
 * storing the whole response rather than just the game part. When that part has a state, it is
 * also stored under P{PlaceId}State.
 */
using SolreTec.Common.Internal.Client;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Settings;

namespace SolreTec.MiniAppsCommon.Client.Modules
{
    public class SplitPilotGameClientModule : AGameClientModule
    {
        public override void OnResponseHandler(PClientResponse res)
        {
            if (res.SplitPilot == null)
            {
                return;
            }
            Model.Set($"P{res.PlaceId}SplitPilotResponse", res);
            if (res.SplitPilot.State != null)
            {
                ZalmeNo.Settings.Model.Set(string.Format("P{0}State", res.PlaceId), res.SplitPilot.State);
            }
        }
    }
}
