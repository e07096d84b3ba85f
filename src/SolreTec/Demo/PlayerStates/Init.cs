/*
 * Defines the base class that gives each player state its index, its scope's model, its client and
 * a per-player logger. It also defines the Init state, which polls the server until a balance is
 * present. While connected, CheckState sends an Info request on each loop tick. PlayerClient
 * stores any returned balance in the model, and CheckReady switches the parent machine to Ready
 * once a PBalance can be read. The replies themselves are only logged here.
 */
using log4net;
using SolreTec.Common.Internal.Client;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UniRx;
using UnityEngine;

namespace SolreTec.Demo.PlayerStates
{
    public abstract class FSMBasePlayerState: FSMState
    {
        protected int PlayerIndex { get; private set; }
        private IBinderScope _scope;
        protected IPlayerClientFrog Client { get; private set; }

        /// <summary>
        /// Resolved through the scope on every access, so states always work on the scope's current
        /// model.
        /// </summary>
        protected override DynamicModel Model => _scope.Model;
        public FSMBasePlayerState(int playerIndex, IBinderScope scope, IPlayerClientFrog client)
        {
            this.PlayerIndex = playerIndex;
            this._scope = scope;
            // The logger name combines the state's type name and the player index, so each
            // player's log lines can be told apart.
            _log = LogManager.GetLogger($"{this.GetType().Name}.<color=green>[{PlayerIndex}]</color>");
            this.Client = client;
        }
    }
    
    [State("Init")]
    public class Init : FSMBasePlayerState
    {
        [Enter]
        public void Enter()
        {
            Log.Info("<color=green>Init state enter</color>");
            Model.Set("Balance", 0);
            Model.Set("PlayerIndex", PlayerIndex);
        }

        [Loop(1.0f)]
        public void CheckState()
        {
            // While disconnected, the tick only logs and returns, and the request is tried again
            // on the next tick.
            if (!GameClient.Instance.Connected)
            {
                Log.Info("<color=red>Not connected</color>");
                return;
            }
            // A new request is sent on each tick spent in Init, whether or not an earlier one has
            // answered.
            var pipe = Client.Request(new PFrogGameRequest()
                {
                    Info = true
                })
                .ObserveOnMainThread();

            pipe.Subscribe(response =>
            {
                Debug.Log("Response!!!");

                // Exceptions raised while logging the reply are caught and logged here, so they do
                // not reach the subscription's error handler.
                try
                {
                    if (response != null)
                    {
                        Debug.Log($"Status: {response.Status} / {response.State} / {response.Info}");
                    }
                    else
                    {
                        Debug.Log("response.Frog is NULL");
                    }
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("Fail to set model player " + ex.Message + "\t" + ex.StackTrace);
                }
            }, 
            err =>
            {
                // Errors are only logged. The next tick sends another request.
                Debug.LogError("Fail to init player " + err.Message + "\t" + err.StackTrace);
            });

        }        
        
        [Loop(0.5f)]
        public void CheckReady()
        {
            var balance = Model.Get<PBalance>("Balance",null);
            Log.Debug($"balance is null {balance == null}");
            // The switch happens only once a PBalance-typed Balance can be read from the model.
            if (balance != null)
            {
                Parent.Change("Ready");
            }
        }

        public Init(int playerIndex, IBinderScope scope, IPlayerClientFrog client)
            : base(playerIndex, scope, client)
        {
        }
    }
}
