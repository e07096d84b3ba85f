using log4net;
using ZalmeNo.FSM;
using ZalmeNo.Base;
using ZalmeNo.Model;
using UnityEngine;
using ZalmeNo.Settings;
using SolreTec.Common.Device;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace SolreTec.Cappadocia.States
{
    /// <summary>
    /// Waits for this player's bet; leaving to the lobby is allowed only from here.
    /// </summary>
    [State("BetAwait", false)]
    public class BetAwaitState : FSMPlayerState
    {

        public BetAwaitState(int playerIndex, IBinderScope scope) : base(playerIndex, scope) { }
        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("AwaitingBet");
        }


        [Bind("ExitToLobbyEvent")]
        
        void ExitToLobby()
        {
            Parent.Change("ToLobby");
        }

        /// <summary>
        /// The state is switched before the updates so their handlers already see the Fly state.
        /// </summary>
        void uf(PClientResponse res)
        {
            Parent.Change("Fly");
            
            // Balances is indexed from zero while PlayerIndex starts at 1.
            ServerToClient.Upd_Balance(res.Balances[PlayerIndex-1], true);
            ServerToClient.Upd_PilotState(PlayerIndex, res);
        }
    }
}
