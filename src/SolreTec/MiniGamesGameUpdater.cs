/*
 * Runs the game's polling round trip. Each request carries a ping timestamp and the player count.
 * On the first response that has balances, the loading window closes and the game is marked
 * loaded. From then on, every response with balances is passed on as a normal update.
 */
using System;
using SolreTec.Common.Device;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UnityEngine;

namespace SolreTec
{
    public class MiniGamesGameUpdater : Common.GameUpdater
    {
        [OnStart]
        private void OnStart()
        {
            // Resets the loaded flag on start, so the first balances after a restart count as
            // initial again.
            Settings.Model.Set("GameLoaded", false);
            Settings.Model.Set("LoadingWindow", true);
        }

        public override void ApplyResponse(PClientResponse res)
        {
            if (res.Balances != null)
            {
                if (!Settings.Model.GetBool("GameLoaded", false))
                {
                    // The first balances go through with true and then again with false below, so
                    // that response is applied twice.
                    ServerToClient.Upd_Balances(res.Balances, true);
                    Model.Set("LoadingWindow", false);
                    Settings.Model.Set("GameLoaded", true);
                }

                ServerToClient.Upd_Balances(res.Balances, false);
            }
        }

        public override IObservable<PClientResponse> Request()
        {
            var req = new PClientRequest
            {
                Ping = new PPing {Time = (ulong) DateTime.Now.ToFileTime()},
                PlayersCount = Common.Internal.Client.GameClient.Instance.GetPlayerCount()
            };

            return Common.Internal.Client.GameClient.Instance.Request(req, null, false);
        }
    }
}
