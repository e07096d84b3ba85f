using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalmeNo.Path
{
    /// <summary>
    /// A timeline of steps run in order over game time: actions, waits and eased values. A path
    /// runs from its creation, advanced each frame by a hidden runner from the next frame on,
    /// until its steps are done (unless it loops) or it is stopped.
    /// </summary>
    public class CPath
    {
        private struct Step
        {
            public float Duration;
            public Action<float> Tick; // gets the step's progress, 0 to 1
        }

        private readonly List<Step> steps = new List<Step>();
        private Action onStop;
        private int index;
        private float elapsed;

        internal readonly int StartFrame = Time.frameCount;

        /// <summary>
        /// Replays the steps from the start when done.
        /// </summary>
        public bool Loop { get; set; }

        /// <summary>
        /// True until the path is done or stopped.
        /// </summary>
        public bool IsRunning { get; private set; } = true;

        /// <summary>
        /// The behaviour the path belongs to: the path waits while it is inactive or disabled and
        /// stops when it is destroyed.
        /// </summary>
        public MonoBehaviour Owner { get; set; }

        public CPath()
        {
            CPathRunner.Add(this);
        }

        public static CPath Create()
        {
            return new CPath();
        }

        /// <summary>
        /// Runs the action once.
        /// </summary>
        public CPath Action(Action action)
        {
            return Add(0f, p => action());
        }

        public CPath Wait(float seconds)
        {
            return Add(seconds, null);
        }

        /// <summary>
        /// Runs the action once when the path ends: when its steps are done or when it is stopped.
        /// </summary>
        public CPath Stop(Action action)
        {
            onStop += action;
            return this;
        }

        /// <summary>
        /// Calls setter each frame for time seconds with a value eased from from to to, ending on to.
        /// </summary>
        internal CPath Ease(float time, float from, float to, Action<float> setter, Func<float, float> ease)
        {
            return Add(time, p => setter?.Invoke(p >= 1f ? to : from + (to - from) * ease(p)));
        }

        private CPath Add(float duration, Action<float> tick)
        {
            steps.Add(new Step { Duration = duration, Tick = tick });
            return this;
        }

        /// <summary>
        /// Advances the path by deltaTime seconds. A step that throws is logged and stops the path.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (!IsRunning)
            {
                return;
            }
            if (!ReferenceEquals(Owner, null))
            {
                if (Owner == null)
                {
                    StopPath();
                    return;
                }
                if (!Owner.isActiveAndEnabled)
                {
                    return;
                }
            }
            elapsed += deltaTime;
            bool wrapped = false;
            try
            {
                while (IsRunning)
                {
                    if (index == steps.Count)
                    {
                        if (!Loop)
                        {
                            StopPath();
                            return;
                        }
                        // At most one replay a frame, so a loop of instant steps cannot hang.
                        if (wrapped || steps.Count == 0)
                        {
                            elapsed = 0f;
                            return;
                        }
                        wrapped = true;
                        index = 0;
                    }
                    var step = steps[index];
                    float progress = step.Duration > 0f ? Math.Min(elapsed / step.Duration, 1f) : 1f;
                    step.Tick?.Invoke(progress);
                    if (progress < 1f)
                    {
                        return;
                    }
                    elapsed -= step.Duration;
                    index++;
                }
            }
            catch (Exception e)
            {
                Log.Error("CPath step failed", e);
                StopPath();
            }
        }

        /// <summary>
        /// Stops the path and runs its Stop actions; does nothing if it already ended.
        /// </summary>
        public void StopPath()
        {
            if (!IsRunning)
            {
                return;
            }
            IsRunning = false;
            var stop = onStop;
            onStop = null;
            try
            {
                stop?.Invoke();
            }
            catch (Exception e)
            {
                Log.Error("CPath stop action failed", e);
            }
        }
    }
}
