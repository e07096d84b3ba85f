/*
 * Gives a tooltip's button icon press feedback for one input code. Down shrinks it to 0.9 with an
 * ease-out, and any other non-None mode grows it back to 1 with an ease-in, both over 0.08 seconds
 * and starting from the current scale.
 */
using SolreTec.Common.Device;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Model;
using UnityEngine;

namespace SolreTec
{
    public class PlayerInputToolTipButton : MonoBehaviourLight
    {
        public ECustomInputCode Type;

        private void OnEnable()
        {
            Model.EventManager.AddAction<ECustomInputCode, EButtonMode>("OnPlayerInputEvent", OnPlayerInput);
        }

        private void OnDisable()
        {
            // Stops the tween and resets the scale so the icon is at full size when shown again.
            Path?.StopPath();
            transform.localScale = Vector3.one;

            Model.EventManager.RemoveAction<ECustomInputCode, EButtonMode>("OnPlayerInputEvent", OnPlayerInput);
        }

        private void OnPlayerInput(ECustomInputCode input, EButtonMode mode)
        {
            if (input == Type && mode != EButtonMode.None)
            {
                // A new press or release replaces the running tween instead of fighting it.
                Path?.StopPath();

                if (mode == EButtonMode.Down)
                {
                    Path = ZalmeNo.Path.EasingPath.EasingCubicEaseOut(ZalmeNo.Path.CPath.Create(), 0.08f,
                        transform.localScale.x, 0.9f,
                        (s) => { transform.localScale = new Vector3(s, s, s); });

                    return;
                }

                Path = ZalmeNo.Path.EasingPath.EasingCubicEaseIn(ZalmeNo.Path.CPath.Create(), 0.08f,
                    transform.localScale.x, 1f,
                    (s) => { transform.localScale = new Vector3(s, s, s); });
            }
        }
    }
}
