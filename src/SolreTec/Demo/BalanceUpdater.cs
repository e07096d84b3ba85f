/*
 * Asks the server for game info through the model's PlayerClient on a 1.0 refresh interval. The
 * reply is only logged here, because PlayerClient.Request already copies the balance and game info
 * into the player's model.
 */
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UniRx;

namespace SolreTec.Demo
{
    public class BalanceUpdater : MonoBehaviourExtBind
    {
        private PlayerClient _client;
        
        [Bind]
        [OnRefresh(1.0f)]
        public void OnUpdateBalance()
        {
            // The client is looked up once and then cached. It stays null, and the refresh does
            // nothing, until a PlayerClient has been stored under the "PlayerClient" key.
            if (_client == null) _client = Model.Get("PlayerClient", (PlayerClient) null);
            if (_client != null)
            {
                _client.Request(new PFrogGameRequest { Info = true })
                    .Subscribe((resp) => Log.Debug("Balance Updated"),
                        (err) => Log.Error("Error updating balance"));
            }
        }
    }
}
