/*
 * Animates the flight coefficient display. Between "StartFly" and "EndFly" it polls KfValue every
 * TickInterval milliseconds. When the value has changed, it eases the shown value linearly to the
 * new one over one tick. Each shown step is written to "KfView", which ViewWinSetter turns into
 * the win amount. Values are hundredths, so 100 shows as "01.00x".
 */
using System;
using UnityEngine;
using TMPro;
using ZalmeNo.Base;
using ZalmeNo.Path;


namespace SolreTec.Cappadocia
{
    public class ViewKF : MonoBehaviourLight
    {
        /// <summary>
        /// The last KfValue an ease was started for; it lets OnTick skip unchanged values.
        /// </summary>
        private UInt64 _currentTargetValue = 100;
        private UInt64 _currentValue = 100;

        /// <summary>
        /// The setter also publishes to "KfView", so every animated step reaches dependent views.
        /// </summary>
        UInt64 CurrentValue
        {
            get => _currentValue;
            set
            {
                _currentValue = value;
                Model.Set("KfView", value);
            }
        }

        public TMP_Text TargetText;

        private float _tickTime;
        private bool active;


        public void Start()
        {
            Model.EventManager.AddAction("StartFly", Activate);
            Model.EventManager.AddAction("EndFly", Deactivate);
            Model.EventManager.AddAction("OnTickIntervalChanged", TickSpeedChanged);
            // A game opened again finds TickInterval already set, with no change event to come.
            TickSpeedChanged();
        }

        public void OnDestroy()
        {
            Model.EventManager.RemoveAction("StartFly", Activate);
            Model.EventManager.RemoveAction("EndFly", Deactivate);
            Model.EventManager.RemoveAction("OnTickIntervalChanged", TickSpeedChanged);
        }

        public void Activate()
        {
            CancelInvoke("OnTick");
            active = true;
            
            SetViewText(100);
            _currentTargetValue = 100;
            // Reset through the field rather than CurrentValue, so starting a flight does not
            // publish 100 to KfView.
            _currentValue = 100;

            Show();
            InvokeRepeating("OnTick", 0, _tickTime);
        }

        public void Deactivate()
        {
            active = false;
            Hide();
            // With no name, CancelInvoke stops every pending invoke on this behaviour.
            CancelInvoke();
        }

        public void TickSpeedChanged()
        {
            // Milliseconds to seconds: 250 becomes 0.25.
            _tickTime = Model.Get<UInt64>("TickInterval") * 0.001f;
            if (active)
            {
                // The repeat is restarted only while flying, so a new interval takes effect at
                // once.
                CancelInvoke("OnTick");
                InvokeRepeating("OnTick", 0, _tickTime);
            }
        }

        void OnTick()
        {
            // A missing KfValue counts as 100.
            var targetValue = Model.Get<UInt64>("KfValue", 100UL);
            if (_currentTargetValue == targetValue)
                return;

            _currentTargetValue = targetValue;

            // Starts from the value on screen, so a new ease begins where the display is.
            var fromValue = Convert.ToDouble(CurrentValue);

            Path = EasingPath
                .EasingLinear(CPath.Create(), _tickTime, 0f, 1f, 
                    (float f) =>
                    {
                        // Linear blend floored at 100, rounded by Convert.ToUInt64: from 120 to
                        // 150 at f = 0.5 gives 135.
                        var newValue = fromValue + (targetValue - fromValue) * f;
                        CurrentValue = Convert.ToUInt64(Math.Max(newValue, 100));
                        SetViewText(CurrentValue);
                    })
                .Stop(() =>
                {
                    // When the path stops, the exact target is set, removing any rounding left by
                    // the blend.
                    CurrentValue = targetValue;
                    SetViewText(CurrentValue);
                });
        }

        void SetViewText(UInt64 value)
        {
            // Shows hundredths as a multiplier with two digits on each side of the point: 150
            // becomes "01.50x".
            TargetText.text = $"{value * 0.01:00.00}<size=75>x</size>";
        }
        
        void Hide()
        {
            TargetText.enabled = false;
        }

        void Show()
        {
            TargetText.enabled = true;
        }
    }
}
