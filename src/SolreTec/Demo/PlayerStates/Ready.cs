using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Model;
using ZalmeNo.Internal.Proto.QuadaNia;
using UniRx;

namespace SolreTec.Demo.PlayerStates
{
    [State("Ready")]
    public class Ready : FSMBasePlayerState
    {
        [Enter]
        public void Enter()
        {
            UnityEngine.Debug.Log("<color=red>READY</color>");
        }

        /// <summary>
        /// The Bet button moves to the next bet; ChangeBets wraps the index back to 0 past the end
        /// of the list. The Jump button moves to JumpRequest, which sends the jump.
        /// </summary>
        [Bind]
        public void OnBtn(string btn)
        {
            Log.Debug($"Button {PlayerIndex}:{btn} pressed");
            if (btn == "Bet")
            {
                Model.Inc("BetIndex", 1);
            }
            else if (btn == "Jump")
            {
                Parent.Change("JumpRequest");
                Parent.Invoke("OnBtn", btn);
            }
        }

        public Ready(int playerIndex, IBinderScope scope, IPlayerClientFrog client) : base(playerIndex, scope, client)
        {
        }
    }
}
