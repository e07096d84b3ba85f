/*
 * Drives one lobby carousel slot. The carousel sets ElementIndex, which wraps the value into the
 * MiniGamesController game list and shows that game's lobby logo. SetElementFloatIndex passes the
 * slot's float offset from the centre to ShowFaider, which shades the slot by that distance. Click
 * raises a StartNewGame event carrying the game at the stored index.
 */
using ZalmeNo.Carousel;
using ZalmeNo.Settings;
using ZalmeNo.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace SolreTec.LobbyCarousel
{
    public class CarouselItemLobby : CarouselItem
    {
        [SerializeField]
        private Image gameLogo;
        [SerializeField]
        private Image border;
        [SerializeField]
        private Image faider;

        [SerializeField]
        private float faderAlpha;
        [SerializeField]
        private float borderAlpha;

        /// <summary>
        /// When element is shown (f equal 1) or hided (f equal 0)
        /// </summary>
        /// <param name="f"></param>
        public void ShowFaider(float f)
        {
            // Only the distance from the centre matters. Offsets beyond one slot take the end
            // values; otherwise both alphas are interpolated. For example, f = -0.5 with
            // faderAlpha 0.6 gives a fader alpha of 0.3, and with borderAlpha 0 gives a border
            // alpha of 0.5.
            f = Mathf.Abs(f);
            if (f > 1)
            {
                faider.color = faider.color.SetA(faderAlpha);
                border.color = border.color.SetA(borderAlpha);
                return;
            }
            faider.color = faider.color.SetA(Mathf.Lerp(0, faderAlpha, f));
            border.color = border.color.SetA(Mathf.Lerp(1, borderAlpha, f));
        }
        private int _index = 0;

        public override int ElementIndex
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
                // Wraps any index into the game list. For example, with 5 games, -7 % 5 = -2,
                // which gives 3. With zero games this throws.
                _index = (value % ElementCount + ElementCount) % ElementCount;
                gameLogo.sprite = MiniGamesController.main.Games[_index].LobbyLogo;
                // When a game has no lobby logo, the logo image is made fully transparent, so a
                // plain rectangle is not drawn in its place.
                gameLogo.color = gameLogo.color.SetA(MiniGamesController.main.Games[_index].LobbyLogo == null ? 0 : 1);
            }
        }

        public override int ElementCount
        {
            get
            {
                return MiniGamesController.main.Games.Length;
            }
        }

        public override void SetElementFloatIndex(float f)
        {
            ShowFaider(f);
        }

        public override void Click()
        {
            base.Click();
            // Sent after the base click handling, using _index as last wrapped by ElementIndex, or
            // 0 if it was never set.
            Model.EventManager.Invoke("StartNewGame", MiniGamesController.main.Games[_index]);
        }
    }
}
