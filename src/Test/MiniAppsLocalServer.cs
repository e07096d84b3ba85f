/*
 * Routes each client request through every registered mini-game module and returns the single
 * response they fill together. Start builds the module list and hands each module the shared
 * balances and the receive callback. Update forwards the frame time to each module.
 */
using System.Collections.Generic;
using Google.Protobuf.Collections;
using SolreTec.Common.Internal.LocalServer;
using ZalmeNo;
using ZalmeNo.Internal;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Settings;
using UnityEngine;

namespace Test
{
    public class MiniAppsLocalServer : AGameLocalServer
    {
        private List<IMiniAppsLocalModule> _handlers;
        
        private void Start()
        {
            _handlers = new List<IMiniAppsLocalModule>()
            {
                new MiniAppsFrogLocalModule(),
                new MiniAppsBalloonLocalModule(),
                new GameServer.TowerLocalModule(),
                new GameServer.PlinkoLocalModule(),
                new MiniAppsSplitPilotLocalModule()
            };
            _handlers.ForEach(h => h.Init(Balances, OnReceiveEvent));
        }

        public override PClientResponse RequestHandle(PClientRequest request)
        {
            bool unhandled = true;
            PClientResponse response = new PClientResponse();
            // Every module sees every request, even after another has claimed it, and all of them
            // write into the same response. A module claims the request by returning true.
            foreach (var handler in _handlers)
            {
                if (handler.RequestHandle(request, response))
                    unhandled = false;
            }

            if(unhandled)
                throw new System.NullReferenceException("Request is havent game body");
            
            // A non-null PlayersCount adds every stored balance to the response, after the game
            // modules have run.
            if (request.PlayersCount != null)
            {
                response.Balances.AddRange(Balances.Balances.LoadAllData().Values);
            }
            return response;
        }

        private void Update()
        {
            _handlers.ForEach(h => h.Update(Time.deltaTime));
        }
    }
}
