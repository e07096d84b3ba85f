/*
 * Per-player gateway to the shared GameClient. Every request is stamped with this player's place,
 * the frog module and the current global player count, and replies are observed on the main
 * thread. The Frog overload wraps its request in a PClientRequest. When the reply has a Frog part,
 * it copies bets, state, info, status and value format into the scope's model. The general
 * overload stores this place's balance. DemoPlayerModel's bindings and the Init state's readiness
 * check read these model keys.
 */
using System;
using Google.Protobuf;
using SolreTec.Common.Internal.Client;
using ZalmeNo.Base;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using ZalmeNo.Settings;
using UniRx;
using System.Linq;

namespace SolreTec.Demo
{
    public class PlayerClient : IPlayerClient, IPlayerClientFrog
    {
        public int PlayerIndex { get; private set; }
        public BinderScope Scope { get; private set; }
        /// <summary>
        /// Passed through unchanged as the third argument of GameClient.Request on every call from
        /// this client.
        /// </summary>
        public bool addConnection=false;
        
        public PlayerClient(int playerIndex, BinderScope scope)
        {
            PlayerIndex = playerIndex;
            Scope = scope;
        }

        public IObservable<PFrogGameResponse> Request(PFrogGameRequest req, ByteString trx = null)
        {
            return Request(new PClientRequest{Frog = req}, trx)
                .Select(res =>
                {
                    // A reply without a Frog part leaves the model untouched, and subscribers
                    // receive null.
                    if (res.Frog != null)
                    {
                        // These keys are the ones DemoPlayerModel binds to, so the bet and display
                        // texts are rebuilt from the server's values.
                        Scope.Model.Set("BetList", res.Frog.Info.Bets.ToArray());
                        Scope.Model.Set("State", res.Frog.State);
                        Scope.Model.Set("Info", res.Frog.Info);
                        Scope.Model.Set("Status", res.Frog.Status);
                        Scope.Model.Set("ValueFormat", res.Frog.Info.ValueFormat);
                    }

                    return res.Frog;
                });
        }

        public IObservable<PClientResponse> Request(PClientRequest req, ByteString trx = null)
        {
            // Any module, place or count the caller set is overwritten, so every request goes out
            // for this player's place.
            req.Module = PModule.PGamesFrog;
            req.PlaceId = (uint) PlayerIndex;
            req.PlayersCount = new PPlayersCount()
            {
                PlayerCount = (uint) ZalmeNo.Settings.Model.GetInt("PlayerCount", 1)
            };
            
            return Common.Internal.Client.GameClient.Instance
                .Request(req, trx, addConnection)
                .ObserveOnMainThread()
                .Select(res =>
                {
                    if (res.Balances != null)
                    {    
                        // Only the balance whose Place equals PlayerIndex is stored. If none
                        // matches, the previously stored Balance is kept.
                        var balance = res.Balances.FirstOrDefault(b => b.Place == PlayerIndex);
                        if (balance != null)
                        {
                            Scope.Model.Set("Balance", balance);
                        }
                    }
                    return res; 
                });
        }
    }
}
