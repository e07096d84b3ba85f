/*
 * Animates the border image's color to a target color, which is enable by default. With
 * disableStart, it first fades to disable, waits, then fades from disable to the target. Otherwise
 * it waits and then blends straight from the current color to the target. Each call replaces the
 * inherited Path with a fresh chain.
 */
using ZalmeNo.Base;
using ZalmeNo.Path;
using UnityEngine;
using UnityEngine.UI;

namespace SolreTec.LobbyCarousel
{
    public class ImageColorizeAnim : MonoBehaviourLight
    {
        public Image border;

        public float timeClose = 0.1f;
        public float timeOpen = 0.3f;
        public float timeWait = 0.1f;

        public Color enable = new Color(1, 1, 1, 1);
        public Color disable = new Color(1, 1, 1, 0);

        public void Show(Color? colorNext = null, bool disableStart = true)
        {
            var current = Color.white;
            var next = Color.white;
            Path = new CPath();
            Path.Action(() => {
                current = border.color;
                // Both colors are taken when the chain runs, so the fades start from the border's
                // color at that time; a null colorNext falls back to enable.
                next = colorNext??enable;
            });

            if (disableStart)
            {
                EasingPath.EasingLinear(
                EasingPath.EasingLinear(Path,
                    timeClose, 0, 1, (f) => {
                        border.color = Color.Lerp(current, disable, f);
                    }).
                    Wait(timeWait),
                    timeOpen,
                    0, 1, (f) => {
                        border.color = Color.Lerp(disable, next, f);
                    }
                    );
            }
            else
            {
                // Without the fade-out the wait still comes first, so the color holds for timeWait
                // before the single timeOpen blend.
                EasingPath.EasingLinear(
                Path.Wait(timeWait),
                    timeOpen,
                    0, 1, (f) => {
                        border.color = Color.Lerp(current, next, f);
                    }
                );
            }

        }
    }
}
