/*
 * Binds one ulong model field to a text label, animating the number from the last value shown to
 * each new one. OnEnable subscribes to the field's change event and to the settings model's format
 * change. Start asks the model to refresh the field, which lets the first value arrive through
 * OnValueChanged. The easing path writes each intermediate value, and its Stop callback writes the
 * final value and records it in oldValue, which the next animation or a format change starts from.
 */
using System;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Model;
using ZalmeNo.Path;
using TMPro;
using UnityEngine;

namespace SolreTec
{
    public class CurrencyDataBindAnimatedPro : MonoBehaviourLight
    {
        /// <summary>
        /// Имя поля в модели
        /// </summary>
        public string fieldName;

        /// <summary>
        /// Целевой текст, куда будет записываться значение
        /// </summary>
        public TMP_Text TargetText;

        /// <summary>
        /// When false, a zero value clears the text instead of printing a formatted zero.
        /// </summary>
        public bool ShowZero;

        /// <summary>
        /// Seconds the counter takes to reach a new value; zero or less writes the value at once.
        /// </summary>
        public float AnimTime = 0.6f;

        /// <summary>
        /// Last value fully shown; it is updated when an animation ends or in the immediate
        /// branches, not on each frame.
        /// </summary>
        private ulong oldValue;


        private void OnEnable()
        {
            if (!TargetText)
            {
                TargetText = GetComponent<TMP_Text>();
            }

            // The event name is built from fieldName; for example, "Balance" listens to
            // "OnBalanceChanged".
            Model.EventManager.AddAction<ulong>($"On{fieldName}Changed", OnValueChanged);
            Settings.Model.EventManager.AddAction<string>("OnValueFormatChanged", OnFormatChanged);
        }

        private void OnDisable()
        {
            Model.EventManager.RemoveAction<ulong>($"On{fieldName}Changed", OnValueChanged);
            Settings.Model.EventManager.RemoveAction<string>("OnValueFormatChanged", OnFormatChanged);
        }

        /// <summary>
        /// A value shown before the server's format arrived is shown again in that format.
        /// </summary>
        private void OnFormatChanged(string format)
        {
            if (oldValue != 0 || ShowZero)
            {
                TargetText.text = GameUtils.FormatValue(oldValue);
            }
        }

        public void Start()
        {
            // Without a field name there is nothing to refresh, so no request is made.
            if (!string.IsNullOrWhiteSpace(fieldName))
            {
                Refresh();
            }
        }

        public void Refresh()
        {
            Model.Refresh(fieldName);
        }

        public void OnValueChanged(ulong newValue)
        {
            // Stops a running counter so two paths never write the text at once.
            Path?.StopPath();

            if (newValue == 0 && !ShowZero)
            {
                TargetText.text = string.Empty;
                oldValue = 0;
                return;
            }

            if (AnimTime <= 0f)
            {
                TargetText.text = GameUtils.FormatValue(newValue);
                oldValue = newValue;
                return;
            }

            // Because oldValue is set only in the Stop callback, a value that interrupts an
            // animation restarts the counter from the last completed value, not from the number
            // currently on screen.
            Path = EasingPath.EasingLinear(CreateNewPath(), AnimTime, oldValue, newValue,
                (t) =>
                {
                    TargetText.text = GameUtils.FormatValue(Convert.ToUInt64(t));
                }).Stop(()=>
            {
                TargetText.text = GameUtils.FormatValue(newValue);
                oldValue = newValue;
            });
        }
    }
}
