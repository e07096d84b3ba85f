/*
 * Sets up one player on a GameObject. On awake it gives the required BinderScope a
 * DemoPlayerModel. On start it counts the player in the global PlayerCount, creates the
 * PlayerClient, stores player data in the model and starts the state machine in Init. On every
 * frame it advances the machine by the frame time. StartFsm writes to the model, so InitScope must
 * have run first.
 */
using System;
using SolreTec.Demo.PlayerStates;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Model;
using UnityEngine;

namespace SolreTec.Demo
{
    [RequireComponent(typeof(BinderScope))]
    public class PlayerScope : MonoBehaviourExt
    {
        private BinderScope scope;
        public int playerIndex = 1;
        public PlayerClient client;
        
        [OnAwake]
        void InitScope()
        {
            scope = this.GetComponent<BinderScope>();
            scope.Model = new DemoPlayerModel();
        }

        [OnStart]
        void StartFsm()
        {
            Log.Info($"Start demo-frogger {playerIndex}");
            // Incremented here and decremented in DestroyScope. PlayerClient sends this count with
            // each request, so it follows the number of live player scopes.
            ZalmeNo.Settings.Model.Inc("PlayerCount", 1);
            scope.Model.Set("PlayerIndex", playerIndex);
            client = new PlayerClient(playerIndex, scope);
            scope.Model.Set("PlayerClient", client);
            // Each start stores a freshly generated id for this player.
            scope.Model.Set("PlayerUUID", Guid.NewGuid().ToString());

            scope.Fsm.Add(new Init(playerIndex, scope, client));
            scope.Fsm.Add(new Ready(playerIndex, scope, client));
            scope.Fsm.Add(new JumpRequest(playerIndex, scope, client));
            scope.Fsm.Start("Init");
        }

        [OnDestroy]
        void DestroyScope()
        {
            ZalmeNo.Settings.Model.Dec("PlayerCount", 1);
        }

        [OnUpdate]
        void UpdateFsm()
        {
            // The null checks make a frame that arrives before the scope or its machine exists do
            // nothing.
            scope?.Fsm?.Update(Time.deltaTime);
        }
    }
}
