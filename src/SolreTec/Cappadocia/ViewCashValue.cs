/*
 * Shows the win amount as formatted text, refreshed on each "OnWinAmountChanged" and once on Start
 * for the current value.
 */
using System;
using UnityEngine;
using TMPro;
using ZalmeNo.Base;


namespace SolreTec.Cappadocia
{
    public class ViewCashValue : MonoBehaviourLight
    {
        public TMP_Text TargetText;

        public void Start()
        {
            Model.EventManager.AddAction<UInt64>("OnWinAmountChanged", OnValueChanged);
            OnValueChanged(Model.Get<UInt64>("WinAmount"));
        }

        public void OnDestroy()
        {
            Model.EventManager.RemoveAction<UInt64>("OnWinAmountChanged", OnValueChanged);
        }

        public void OnValueChanged(UInt64 newVal)
        {
            // Never shows less than the bet: with a bet of 500 and a win of 0, the text shows 500.
            newVal = Math.Max(newVal, Model.Get<UInt64>("BetValue"));
            TargetText.text =GameUtils.FormatValue(newVal);
        }
    }
}
