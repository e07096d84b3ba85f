using System;
using System.Collections.Generic;
using UnityEngine;
using ZalmeNo.Model;
using ZalmeNo.Path;

namespace ZalmeNo.Base
{
    /// <summary>
    /// A behaviour bound to the model and FSM of the nearest BinderScope above it (else the
    /// scene's), with timers and paths that run on game time and stop with it.
    /// </summary>
    public class MonoBehaviourLight : MonoBehaviour
    {
        private IBinderScope _scope;
        private CPath _path;

        private IBinderScope Scope => _scope ?? (_scope = GetComponentInParent<IBinderScope>(true));

        protected virtual DynamicModel Model => Scope?.Model ?? Settings.Model.Instance;

        protected virtual FSM.FSM Fsm => Scope?.Fsm ?? Settings.Fsm.Instance;

        /// <summary>
        /// The behaviour's main path; setting a new one stops the old one.
        /// </summary>
        public CPath Path
        {
            get => _path;
            set
            {
                if (_path != value)
                {
                    _path?.StopPath();
                }
                _path = value;
                if (value != null)
                {
                    value.Owner = this;
                }
            }
        }

        /// <summary>
        /// A new path that runs while this behaviour does; stopCurrent stops the main path first.
        /// </summary>
        public CPath CreateNewPath(bool stopCurrent = true)
        {
            if (stopCurrent)
            {
                Path?.StopPath();
            }
            var path = CPath.Create();
            path.Owner = this;
            return path;
        }

        /// <summary>
        /// Calls the action every period seconds, the first time after delay.
        /// </summary>
        public void OnRefresh(Action action, float period, float delay = 0)
        {
            CreateNewPath(false).Wait(delay).Action(() =>
            {
                var loop = CreateNewPath(false).Action(action).Wait(period);
                loop.Loop = true;
            });
        }

        public void OnDelay(Action action, float delay = 0)
        {
            CreateNewPath(false).Wait(delay).Action(action);
        }

        protected virtual void Update()
        {
        }
    }
}
