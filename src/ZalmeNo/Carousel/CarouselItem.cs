using UnityEngine;
using ZalmeNo.Base;

namespace ZalmeNo.Carousel
{
    /// <summary>
    /// A carousel cell showing element ElementIndex of ElementCount.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class CarouselItem : MonoBehaviourLight
    {
        public RectTransform RectTransformThis => (RectTransform)transform;

        public virtual int ElementIndex { get; set; }

        public abstract int ElementCount { get; }

        /// <summary>
        /// The cell's place from the centre, fractional while the carousel moves.
        /// </summary>
        public virtual void SetElementFloatIndex(float f)
        {
        }

        /// <summary>
        /// The carousel was clicked with this cell in the centre.
        /// </summary>
        public virtual void Click()
        {
        }
    }
}
