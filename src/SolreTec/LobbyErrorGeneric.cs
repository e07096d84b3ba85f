/*
 * Shows a timed or manual error banner with an optional icon, driven through the Animator's
 * "Showing" bool. It subscribes in Start and unsubscribes in OnDestroy, not on enable/disable.
 * While a banner is showing, any Down press except DoubleButton dismisses it.
 */
using SolreTec.Common.Device;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolreTec
{
    public class LobbyErrorGeneric : MonoBehaviourLight
    {
        public TextMeshProUGUI
            Message;

        public Image Icon;
        public Animator Anima;

        public Sprite
            BalanceZero,
            Mouse;

        private bool showing;

        private void Start()
        {
            Model.EventManager.AddAction<ECustomInputCode, EButtonMode>("OnPlayerInputEvent", OnPlayerInput);
        }

        private void OnDestroy()
        {
            Model.EventManager.RemoveAction<ECustomInputCode, EButtonMode>("OnPlayerInputEvent", OnPlayerInput);
        }

        private void OnPlayerInput(ECustomInputCode input, EButtonMode mode)
        {
            // Only a Down press dismisses, and DoubleButton is ignored, so releases and that
            // combined input leave the banner up.
            if (!showing || input == ECustomInputCode.DoubleButton || mode != EButtonMode.Down)
            {
                return;
            }

            Hide();
        }

        public void NegativeBalance()
        {
            // Shown for 2 seconds with the balance error text and the BalanceZero icon.
            ShowTimed(2, ZalmeNo.Text.Text.Get("app.errors.balance"), BalanceZero);
        }

        public void ShowTimed(float sec, string message, Sprite icon = null)
        {
            // Cancels an earlier pending Hide so it can't close this new message early.
            CancelInvoke();
            Show(message, icon);
            Invoke(nameof(Hide), sec);
        }
        public void Show(string message, Sprite icon = null)
        {
            gameObject.SetActive(true);
            showing = true;

            // With no icon the Image is disabled rather than showing an empty sprite.
            Icon.enabled = icon != null;
            Icon.sprite = icon;
            Message.text = message;

            Anima.SetBool("Showing", true);
        }

        public void Hide()
        {
            // Clears the scheduled Hide so a manual dismissal isn't followed by a second one.
            CancelInvoke();
            Anima.SetBool("Showing", false);
            showing = false;
        }

        public void GameObjOff()
        {
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            // A disabled object drops any pending Hide.
            CancelInvoke();
        }
    }
}
