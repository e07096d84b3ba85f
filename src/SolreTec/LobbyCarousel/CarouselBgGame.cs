/*
 * Swaps the background sprite of a lobby image, either at once or through a timed fade: the color
 * fades to disable, the sprite changes, a pause follows, then the color fades from disable to
 * enable. ShowHard only swaps the sprite and leaves the color as it is. The fade runs as a chain
 * stored in the inherited Path field.
 */
using ZalmeNo.Base;
using UnityEngine;
using UnityEngine.UI;

using ZalmeNo.Path;



namespace SolreTec.LobbyCarousel
{
    public class CarouselBgGame : MonoBehaviourLight
    {
        /// <summary>
        /// Image for bg
        /// </summary>
        public Image bg;

        public float timeClose = 0.1f;
        public float timeOpen = 0.3f;
        public float timeWait = 0.1f;

        public Color enable = new Color(1, 1, 1, 0.2f);
        public Color disable = new Color(1, 1, 1, 0);

        /// <summary>
        /// Animated update
        /// </summary>
        /// <param name="iconNext"></param>
        public void ShowAnim(Sprite iconNext)
        {
            var current = Color.white;
            Path = new CPath();
            EasingPath.EasingLinear(
                EasingPath.EasingLinear(
                    Path.Action(() => {
                        // This is read when the chain reaches this step, not when ShowAnim is
                        // called, so the fade-out starts from whatever color bg has then.
                        current = bg.color;
                    }),
                timeClose, 0, 1, (f) => {
                    bg.color = Color.Lerp(current, disable, f);
                }).Action(() => {
                    // The sprite changes between the two fades, so with the default disable alpha
                    // of 0 the swap is not seen.
                    bg.sprite = iconNext;
                }).Wait(timeWait),
                timeOpen, 0, 1, (f) => {
                    bg.color = Color.Lerp(disable, enable, f);
                }
            );
        }

        /// <summary>
        /// Hard update
        /// </summary>
        /// <param name="iconNext"></param>
        public void ShowHard(Sprite iconNext)
        {
            bg.sprite = iconNext;
        }
    }
}
