/*
 * Base FSM state tied to one player: the model comes from that player's binder scope, and the
 * logger's name carries the player index.
 */
using log4net;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Model;

namespace SolreTec
{
    public abstract class FSMPlayerState : FSMState
    {
        IBinderScope _scope;
        protected int PlayerIndex { get; private set; }
        protected override DynamicModel Model => _scope.Model;

        public FSMPlayerState(int playerIndex, IBinderScope scope)
        {
            PlayerIndex = playerIndex;
            _scope = scope;
            // The index is wrapped in a green color tag so log lines for each player stand apart.
            _log = LogManager.GetLogger($"{GetType().Name}.<color=green>[{PlayerIndex}]</color>");
        }
    }
}
