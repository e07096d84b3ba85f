/*
 * Named FSM state with no behaviour of its own. Its constructor only forwards its arguments to the
 * player-state base.
 */
using ZalmeNo.Base;
using ZalmeNo.FSM;

namespace SolreTec.Demo.PlayerStates
{
    [State("JumpReady")]
    public class JumpReady : FSMBasePlayerState
    {
        public JumpReady(int playerIndex, IBinderScope scope, IPlayerClientFrog client) : base(playerIndex, scope, client)
        {
        }
    }
}
