/*
 * Holds one bet's result and drives one payout gate's visuals. DropData is filled by BetAwaitState
 * and read by DropState. A gate redraws itself on the RedrawGates event from the shared gate data
 * and plays its win animation and particles on request.
 */
using ZalmeNo.Base;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolreTec.Plinko
{
    public class DropData
    {
        /// <summary>
        /// WinAmount and TargetKF are set only for a winning result.
        /// </summary>
        public ulong WinAmount;
        public ulong TargetKF;
        public bool IsWin;
    }

    public class PlinkoGate : MonoBehaviourLight
    {
        public ulong DisplayKF;
        [Space(5)] public Nail RelatedNail;
        public int GateType;
        public Animator Anima;

        [Space(5)] public Image GateImage;
        public Image WinLabel;
        public TextMeshProUGUI WinText;

        [Space(5)] public Image WinEffect1;
        public Image WinEffect2;

        public ParticleSystem WinParticles;

        void Start()
        {
            // Subscribed in Start and removed in OnDestroy, so a destroyed gate stops receiving
            // redraws.
            Model.EventManager.AddAction("RedrawGates", Redraw);
        }

        private void OnDestroy()
        {
            Model.EventManager.RemoveAction("RedrawGates", Redraw);
        }

        public void SendWin()
        {
            Anima.SetTrigger("Win");
        }

        public void Redraw()
        {
            var gatesData = Model.Get<GatesData.Data[]>("GatesDataArray");
            // GateType indexes GatesDataArray directly and must be within its range.
            var data = gatesData[GateType];

            GateImage.sprite = data.GateSprite;
            WinLabel.sprite = data.LabelSprite;
            WinText.fontMaterial = data.LabelMaterial;

            // DisplayKF is stored in hundredths: 150 shows as 1.50.
            WinText.text = $"{DisplayKF / 100.0d:F2}";

            WinEffect1.sprite = data.WinEffect1;
            WinEffect2.sprite = data.WinEffect2;
        }

        public void PlayPS()
        {
            WinParticles.Play();
        }
    }
}
