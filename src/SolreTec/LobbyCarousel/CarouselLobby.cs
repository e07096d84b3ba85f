using System.Linq;
using UnityEngine;
using ZalmeNo.Carousel;
using System.Collections.Generic;
using ZalmeNo.Model;
using SolreTec.Common.Device;

namespace SolreTec.LobbyCarousel
{
    /// <summary>
    /// Lobby carousel that also drives the background and reacts to the terminal's buttons.
    /// </summary>
    public class CarouselLobby : Carousel
    {
        public bool blockClick = false;
        public CarouselBgGame BG;
        List<CarouselItemLobby> _itemsLobby = new List<CarouselItemLobby>();

        public override void Init()
        {
            base.Init();
            // The first background is set without animation from the centered item.
            SetBgAnim(true, false);
        }

        /// <summary>
        /// Refres carousel anim and transform
        /// </summary>
        /// <param name="delta"></param>
        public override void Refresh(float delta = 0)
        {
            // The items array holds 2*count+1 cells, and cell count is the center.
            for (int i = -count; i <= count; i++)
            {
                int index = i + count;
                var item = items[index];

                // Cells shrink linearly with distance and are clamped at 0. For example, a
                // scaleFactor of 0.2 gives a scale of 0.6 at distance 2.
                var scale = Vector3.one * Mathf.Max(1f - Mathf.Abs(i + delta) * scaleFactor, 0);
                // Cells nearer the center are drawn on top. For example, with count 2 the center
                // gets sibling index 2 and the edges get 0.
                item.RectTransformThis.SetSiblingIndex(count - Mathf.Abs((int)(i + delta)));
                // X grows with distance on both sides, while Y keeps the sign and is scaled by
                // positionFactor.y to the power of the distance.
                var pos = new Vector3(Mathf.Abs(i + delta) * positionFactor.x * positionOffset.x, (i + delta) * Mathf.Pow(positionFactor.y, Mathf.Abs(i + delta)) * positionOffset.y, 1);
                item.transform.localPosition = pos;
                item.transform.localScale = scale;
                item.SetElementFloatIndex(i + delta);
            }
        }
        private void OnEnable() {
            blockClick = false;
            Model?.EventManager.AddAction<ECustomInputCode, EButtonMode>("OnPlayerInputEvent", InputReceived);
        }

        private void OnDisable() {
            Model?.EventManager.RemoveAction<ECustomInputCode, EButtonMode>("OnPlayerInputEvent", InputReceived);
        }

        private void InputReceived(ECustomInputCode input, EButtonMode mode) {
            // The scanner key moves to the next game and the second button opens it, both acting
            // on release.
            if(input == ECustomInputCode.QrCodeScanner && mode == EButtonMode.Up) {
                Next();
            } else if(input == ECustomInputCode.SecondButton && mode == EButtonMode.Up) {
                Click();
            }
        }
        protected override void InstantiateProtoInit(CarouselItem item)
        {
            base.InstantiateProtoInit(item);
            var itemLobby = item as CarouselItemLobby;
            if (itemLobby == null)
            {
                return;
            }
            _itemsLobby.Add(itemLobby);
        }

        /// <summary>
        /// Apply bg animation for element
        /// </summary>
        /// <param name="hard"></param>
        /// <param name="next"></param>
        public void SetBgAnim(bool hard, bool next)
        {
            // With next set, the item to the right of the center is used, since base.Next has just
            // moved the carousel.
            var item = items[count + (next ? 1 : 0)] as CarouselItemLobby;
            if (item == null) return;
            var iconNext = MiniGamesController.main.Games[item.ElementIndex].LobbyBG;
            if (hard)
                BG.ShowHard(iconNext);
            else
                BG.ShowAnim(iconNext);
        }

        /// <summary>
        /// Use carousel native NEXT to move to next element
        /// Inside this block activate animation for bg
        /// </summary>
        public override void Next()
        {
            base.Next();
            SetBgAnim(false, true);
        }

        public override void Click()
        {
            // While blockClick is set, clicks from both input and UI are ignored; a click sets it
            // until the lobby shows again, so the game is built once.
            if (blockClick) return;
            blockClick = true;
            base.Click();
        }
    }
}
