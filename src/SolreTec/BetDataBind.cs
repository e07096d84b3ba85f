/*
 * Shows the current bet as formatted text on a TMP_Text. While the component is enabled, it
 * listens on the model's event manager for two events: "OnBetValueChanged" supplies the new value,
 * and "BetNull" replaces the text with a placeholder.
 */
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Model;
using TMPro;

namespace SolreTec
{
    public class BetDataBind : MonoBehaviourLight
    {
        public TMP_Text TargetText;
        ulong oldValue;

        void OnEnable()
        {
            // Without an assigned target, the TMP_Text on the same GameObject is used.
            if (!TargetText)
            {
                TargetText = GetComponent<TMP_Text>();
            }

            Model.EventManager.AddAction<ulong>("OnBetValueChanged", OnValueChanged);
            Model.EventManager.AddAction("BetNull", ClearBet);
        }

        void OnDisable()
        {
            Model.EventManager.RemoveAction<ulong>("OnBetValueChanged", OnValueChanged);
            Model.EventManager.RemoveAction("BetNull", ClearBet);
        }

        public void ClearBet()
        {
            TargetText.text = "---";
        }

        public void OnValueChanged(ulong newValue)
        {
            TargetText.text = GameUtils.FormatValue(newValue);
            oldValue = newValue;
        }
    }
}
