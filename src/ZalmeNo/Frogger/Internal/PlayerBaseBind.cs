/*
 * Base for player components. On awake each one takes the next player index from the shared
 * PlayersCount counter, points every ISubModelBinder below it at that player's model key, and then
 * raises the counter. The player's FSM and model are written to and read from the shared model
 * under keys ending in that index.
 */
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Model;
using UnityEngine;

namespace ZalmeNo.Frogger.Internal
{
    public abstract class PlayerBaseBind : MonoBehaviourExt
    {
        protected int PlayerIndex { get; private set; }
        protected FSM.FSM Fsm => Model.Get<FSM.FSM>($"PlayerFsm{PlayerIndex}");
        protected DynamicModel PlayerModel => Model.Get<DynamicModel>($"PlayerModel{PlayerIndex}");

        [OnAwake]
        public void __Init()
        {
            int playersCount = Model.GetInt("PlayersCount");
            // Indices start at 1: with PlayersCount 0 the first player gets index 1 and keys
            // PlayerModel1 and PlayerFsm1. The count is raised only after the children are set.
            PlayerIndex = playersCount + 1;
            
            Debug.Log("__Init()");

            var bindersToSetName = GetComponentsInChildren<MonoBehaviour>();

            foreach (var binder in bindersToSetName)
            {
                if (binder is ISubModelBinder)
                {
                    (binder as ISubModelBinder).SetSubModelFieldName($"PlayerModel{PlayerIndex}");
                    Debug.Log($"Set sub model field name for {binder.name} to PlayerModel{PlayerIndex}");
                }
            }
            
            Model.Inc("PlayersCount");
        }

        /// <summary>
        /// SetFsm and SetModel use the index from __Init, so they belong after it; before it runs
        /// the index is 0.
        /// </summary>
        public void SetFsm(FSM.FSM fsm)
        {
            Model.Set($"PlayerFsm{PlayerIndex}", fsm);
        }

        public void SetModel(DynamicModel model)
        {
            Model.Set($"PlayerModel{PlayerIndex}", model);
        }
    }
}
