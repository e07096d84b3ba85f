/*
 * A response module with no behaviour of its own: it receives each dispatched response and only
 * forwards it to the base handler.
 */
using SolreTec.Common.Internal.Client;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Settings;

namespace SolreTec.MiniAppsCommon.Client.Modules
{
    public class MiniAppsGameClientModule : AGameClientModule
    {
        public override void OnResponseHandler(PClientResponse res)
        {
            base.OnResponseHandler(res);
        }
    }
}
