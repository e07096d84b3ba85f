/*
 * Sends an Info request for one player place straight through the shared GameClient. The request
 * carries the frog module and the player count read from the global settings model, and the reply
 * is mapped to its Frog part on the main thread. When the client is not connected it returns null
 * instead of an observable, so callers must check the result before subscribing.
 */
using System;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UniRx;

namespace SolreTec.Demo
{
    public class DemoClientWrapper : MonoBehaviourExt, IClientWrapper
    {
        /// <summary>
        /// Passed as the third argument of GameClient.Request. Because the field is static, one
        /// setting applies to every call from every caller.
        /// </summary>
        public static bool addConnection;

        public static IObservable<PFrogGameResponse> Request(int playerIndex, PFrogGameRequest req)
        {
            if (!SolreTec.Common.Internal.Client.GameClient.Instance.Connected)
            {
                Log.Error("Not connected");
                // Callers get null here, not an observable that fails, so subscribing without a
                // check throws.
                return null;
            }

            return Common.Internal.Client.GameClient.Instance
                .Request(new PClientRequest
                {
                    PlaceId = (uint) playerIndex,
                    Module = PModule.PGamesFrog,
                    PlayersCount = new PPlayersCount()
                    {
                        PlayerCount = (uint) ZalmeNo.Settings.GlobalModel.GetInt("PlayerCount", 1)
                    },
                    Frog = new PFrogGameRequest()
                    {
                        Info = true
                    }
                }, null, addConnection)
                .ObserveOnMainThread()
                .Select(response =>
                {
                    // This check only logs. For example, with playerIndex 3 and two balances, 2 <=
                    // 2 holds and the error is written, but the Frog part is still returned.
                    if (response.Balances.Count <= playerIndex - 1)
                    {
                        Log.Error($"response.Balances.Count ({response.Balances.Count}) <= PlayerIndex");
                    }

                    return response.Frog;
                });
        }
    }
}
