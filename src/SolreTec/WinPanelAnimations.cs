/*
 * Shows a win amount with a counting-up number and hides it on a timer. ShowTimed calls Show,
 * which builds one path: the counter easing, then a wait of addDelay, then a Stop callback that
 * writes the exact value. Hide is scheduled after sec. lastVal carries the last counted value, so
 * a second Show while visible counts on from the previous amount; GameObjOff and OnDisable reset
 * it to 0.
 */
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Model;
using ZalmeNo.Path;
using TMPro;
using UnityEngine;

namespace SolreTec
{
    public class WinPanelAnimations : MonoBehaviourLight
    {
        public float CounterAnimTime = 1.5f;
        public TextMeshProUGUI AmountText;
        public Animator Anima;

        bool hidden = true;
        ulong lastVal;

        public void ShowTimed(float sec, ulong value, float counterMultiplier = 1)
        {
            CancelInvoke();
            // The delay is what remains of sec after the counter; for example, sec 4 and
            // CounterAnimTime 1.5 give a wait of 2.5 before the final value is written, and Hide
            // runs at 4.
            Show(value, sec - CounterAnimTime, counterMultiplier);
            Invoke(nameof(Hide), sec);
        }

        public void Show(ulong value, float addDelay = 0, float counterMultiplier = 1)
        {
            float animCounterTime = CounterAnimTime * counterMultiplier;

            gameObject.SetActive(true);
            // The final amount is written first, so it is on screen even when no counter runs.
            AmountText.text = GameUtils.FormatValue(value);
            Path?.StopPath();
            float oldValue = lastVal;

            Path = CPath.Create();

            if (animCounterTime <= 0)
            {
                lastVal = value;
                AmountText.text = GameUtils.FormatValue(value);
            }
            else
            {
                EasingPath.EasingLinear(Path, CounterAnimTime * counterMultiplier, oldValue, value,
                    (t) =>
                    {
                        lastVal = System.Convert.ToUInt64(t);
                        AmountText.text = GameUtils.FormatValue(lastVal);
                    });
            }
            

            Path.Wait(addDelay).Stop(() =>
            {
                AmountText.text = GameUtils.FormatValue(value);
                lastVal = value;
            });

            // The entry animation plays only when coming from hidden, so a repeated Show updates
            // the number without replaying it.
            if (hidden)
            {
                Anima.Play("Start");
            }

            hidden = false;
        }

        public void Hide()
        {
            CancelInvoke();
            Path?.StopPath();

            // Only a visible panel syncs the balance and plays "Out", so repeated Hide calls don't
            // repeat them.
            if (!hidden)
            {
                Model.EventManager.Invoke("SyncBalance");
                Anima.Play("Out");
            }

            hidden = true;
        }

        public void GameObjOff()
        {
            lastVal = 0;
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            Path?.StopPath();
            lastVal = 0;
            hidden = true;
            CancelInvoke();
        }
    }
}
