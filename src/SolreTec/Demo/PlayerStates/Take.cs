/*
 * Named FSM state with no behaviour of its own. Its constructor only forwards its arguments to the
 * player-state base.
 */
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Model;

namespace SolreTec.Demo.PlayerStates
{
    [State("Take")]
    public class Take : FSMBasePlayerState
    {
        public Take(int playerIndex, IBinderScope scope, IPlayerClientFrog client) : base(playerIndex, scope, client)
        {
        }
    }
}
