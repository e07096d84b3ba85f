/*
 * Runs a hold-to-exit countdown: StartHold resets the timer and starts a looping text pulse,
 * OnUpdate advances the timer each frame while holding, and reaching HoldTime fires the FSM's
 * "ExitToLobbyEvent". StopHold cancels both the countdown and the pulse.
 */
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Model;
using ZalmeNo.Path;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolreTec
{
    public class ExitingTooltip : MonoBehaviourExtBind
    {
        [Space(5)]
        public float
            HoldTime;

        [Space(5)]
        public float
            TextScaleMax = 1;

        public float
            TextScaleMin = 0.6f;

        public TextMeshProUGUI
            CounterText;

        public Image
            ProgressFill;

        private bool holding;
        private float timer;

        [OnUpdate]
        private void OnUpdate()
        {
            if (!holding)
            {
                return;
            }

            timer += Time.deltaTime;
            // Whole seconds left, rounded up: with HoldTime 3 and timer 0.4 it shows
            // CeilToInt(2.6) = 3.
            CounterText.text = Mathf.CeilToInt(HoldTime - timer).ToString();
            // The fill grows from 0 to 1 over the hold; at timer 0.4 of 3 it is about 0.13.
            ProgressFill.fillAmount = timer / HoldTime;
            if (timer >= HoldTime)
            {
                FinishHold();
            }
        }

        public void StartHold()
        {
            holding = true;
            timer = 0;

            Path?.StopPath();
            Path = EasingPath.EasingCubicEaseOut(CPath.Create(), 1f,
                    TextScaleMax, TextScaleMin,
                    (s) => { CounterText.transform.localScale = new Vector3(s, s, s); });
            // The pulse shrinks the counter from TextScaleMax to TextScaleMin over one second and
            // repeats.
            Path.Loop = true;
        }

        public void StopHold()
        {
            Path?.StopPath();
            holding = false;
            timer = 0;
        }

        private void FinishHold()
        {
            // Clearing holding first makes OnUpdate return early from now on, so the exit event is
            // sent once per hold.
            holding = false;
            Fsm.Invoke("ExitToLobbyEvent");
        }
    }
}
