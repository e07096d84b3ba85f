/*
 * A registered response module whose handler does nothing, so Plinko responses write nothing to
 * the model here.
 */
using SolreTec.Common.Internal.Client;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace SolreTec.MiniAppsCommon.Client.Modules
{
    public class PlinkoGameClientModule : AGameClientModule
    {
        public override void OnResponseHandler(PClientResponse res)
        {
        }
    }
}
