/*
 * Gives a lobby button press feedback for one input code. On "OnPlayerInputEvent" with a matching
 * Type, Down shows the Pressed sprite and shrinks the button to 0.9. Any other mode except None
 * restores the Normal sprite and scale 1, each over 0.08 seconds.
 */
using SolreTec.Common.Device;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Model;
using UnityEngine;
using UnityEngine.UI;

namespace SolreTec
{
    public class LobbyButtonAnimation : MonoBehaviourLight
    {
        public ECustomInputCode Type;

        [Space(5)]
        public Image Target;

        public Sprite Normal;

        public Sprite Pressed;

        private void OnEnable()
        {
            Model.EventManager.AddAction<ECustomInputCode, EButtonMode>("OnPlayerInputEvent", OnPlayerInput);
        }

        private void OnDisable()
        {
            // Reset on disable so a button hidden mid-press doesn't come back stuck in the pressed
            // sprite or scale.
            Path?.StopPath();
            Target.sprite = Normal;
            transform.localScale = Vector3.one;

            Model.EventManager.RemoveAction<ECustomInputCode, EButtonMode>("OnPlayerInputEvent", OnPlayerInput);
        }

        private void OnPlayerInput(ECustomInputCode input, EButtonMode mode)
        {
            if (input == Type && mode != EButtonMode.None)
            {
                Path?.StopPath();

                if (mode == EButtonMode.Down)
                {
                    Target.sprite = Pressed;
                    // Each tween starts from the current scale, so a release during the press-down
                    // tween continues smoothly from where it was.
                    Path = ZalmeNo.Path.EasingPath.EasingCubicEaseOut(ZalmeNo.Path.CPath.Create(), 0.08f,
                        transform.localScale.x, 0.9f,
                        (s) => { transform.localScale = new Vector3(s, s, s); });

                    return;
                }

                Target.sprite = Normal;

                Path = ZalmeNo.Path.EasingPath.EasingCubicEaseIn(ZalmeNo.Path.CPath.Create(), 0.08f,
                    transform.localScale.x, 1f,
                    (s) => { transform.localScale = new Vector3(s, s, s); });
            }
        }
    }
}
