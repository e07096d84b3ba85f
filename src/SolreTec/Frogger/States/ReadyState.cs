/*
 * Starts a new round and moves on to BetAwait at once. It marks the game ready, hides the load
 * screen, sets the road to 10 lanes, and clears the moped flag and win amount. It then fires
 * "SyncBalance" and "RestartGame" so that components rebuild the board before input is accepted.
 */
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using Model = ZalmeNo.Settings.Model;

namespace SolreTec.Frogger.States
{
    [State("Ready")]
    public class ReadyState : FSMPlayerState
    {
        public ReadyState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        public void Enter()
        {
            Model.Set("IsReady", true);
            
            Model.EventManager.Invoke("LoadScreenOut");
            Model.Set("NeedToSpawnMoped", false);
            // Must be set before "RestartGame", whose handlers use it to show lanes and place the
            // frog and camera.
            Model.Set("RoadPartCount", 10);
            Model.Set("WinAmount", 0ul);
            
            Model.EventManager.Invoke("SyncBalance");
            Model.EventManager.Invoke("RestartGame");

            Parent.Change("BetAwait");
        }
    }
}
