using UnityEngine;
using ZalmeNo.Model;

namespace ZalmeNo.Base
{
    /// <summary>
    /// The model and FSM for a BinderScopeType: the scene's, the global one, or the nearest
    /// scope's above TransformCached.
    /// </summary>
    public class SelectorScopeModule
    {
        public Transform TransformCached { get; set; }

        private IBinderScope Scope => TransformCached.GetComponentInParent<IBinderScope>(true);

        public DynamicModel GetModel(BinderScopeType type)
        {
            switch (type)
            {
                case BinderScopeType.GlobalModel:
                    return Settings.GlobalModel.Instance;
                case BinderScopeType.ScopeModel:
                    return Scope?.Model ?? Settings.Model.Instance;
                default:
                    return Settings.Model.Instance;
            }
        }

        public FSM.FSM GetFsm(BinderScopeType type)
        {
            return type == BinderScopeType.ScopeModel ? Scope?.Fsm ?? Settings.Fsm.Instance : Settings.Fsm.Instance;
        }
    }
}
