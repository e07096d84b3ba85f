using UnityEngine;
using ZalmeNo.Base;
using ZalmeNo.Model;
using ZalmeNo.Path;

namespace ZalmeNo.Carousel
{
    /// <summary>
    /// An endless carousel: 2*count+1 cells cloned from proto, cell count in the centre. Next slides
    /// every cell one place towards the start, Click clicks the centred cell; the model's
    /// "CarouselNext" and "CarouselClick" events do the same.
    /// </summary>
    public abstract class Carousel : MonoBehaviourExtBind
    {
        public CarouselItem proto;
        public int count = 2;
        public float scaleFactor = 0.2f;
        public Vector2 positionFactor = new Vector2(1, 1);
        public Vector2 positionOffset = new Vector2(100, 100);
        public float moveTime = 0.3f;

        protected CarouselItem[] items;
        private int _index;

        [OnAwake]
        private void InitOnAwake() => Init();

        [Bind("CarouselNext")]
        private void OnCarouselNext() => Next();

        [Bind("CarouselClick")]
        private void OnCarouselClick() => Click();

        public virtual void Init()
        {
            items = new CarouselItem[count * 2 + 1];
            for (var i = 0; i < items.Length; i++)
            {
                items[i] = Instantiate(proto, transform);
                InstantiateProtoInit(items[i]);
            }
            SetIndexes();
        }

        /// <summary>
        /// Sets up a new cell; the proto itself stays inactive.
        /// </summary>
        protected virtual void InstantiateProtoInit(CarouselItem item)
        {
            item.gameObject.SetActive(true);
        }

        /// <summary>
        /// Places the cells, shifted by delta places (0 to -1 while moving on).
        /// </summary>
        public abstract void Refresh(float delta = 0);

        /// <summary>
        /// Slides to the next element; the cells take their new elements when the slide ends, or at
        /// once when another move or a click stops it.
        /// </summary>
        public virtual void Next()
        {
            Path = CPath.Create().EasingCubicEaseOut(moveTime, 0, -1, f => Refresh(f)).Stop(() =>
            {
                _index++;
                SetIndexes();
            });
        }

        public virtual void Click()
        {
            Path?.StopPath();
            items[count].Click();
        }

        private void SetIndexes()
        {
            for (var i = -count; i <= count; i++)
            {
                var n = items[i + count].ElementCount;
                items[i + count].ElementIndex = ((_index + i) % n + n) % n;
            }
            Refresh();
        }
    }
}
