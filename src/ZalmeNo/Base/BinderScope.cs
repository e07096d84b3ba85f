/*
 * Defines a scope component that owns a model and a state machine, and a binder that reads its
 * Model and Fsm through a selector module for the chosen scope type. Each read first gives the
 * module this component's transform.
 */
using ZalmeNo.Model;
using UnityEngine;

namespace ZalmeNo.Base
{
    public class BinderScope : MonoBehaviour, IBinderScope
    {
        public DynamicModel Model { get; set; } = new SimpleModel();
        public FSM.FSM Fsm { get; set; } = new FSM.FSM();
    }
    
    public class Binder : MonoBehaviourExt
    {
        [Tooltip("Model Scope")]
        public BinderScopeType scope;

        protected override DynamicModel Model
        {
            get
            {
                InitSelectorScopeModule();
                return _selectorScopeModule.GetModel(scope);
            }
        }

        protected virtual FSM.FSM Fsm
        {
            get
            {
                InitSelectorScopeModule();
                return _selectorScopeModule.GetFsm(scope);
            }
        }

        /// <summary>
        /// The transform is stored only while the cached one is null. The first Model or Fsm access
        /// supplies it, and later accesses reuse it.
        /// </summary>
        private void InitSelectorScopeModule()
        {
            if (_selectorScopeModule.TransformCached == null)
            {
                _selectorScopeModule.TransformCached = transform;
            }
        }
        
        private SelectorScopeModule _selectorScopeModule = new SelectorScopeModule();
    }
}
