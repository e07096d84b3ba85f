// Stands in for UnityEngine.EventSystems and UnityEngine.UI: components keep what the code sets and draw nothing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnRectTransformDimensionsChange()
        {
        }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class PointerEventData
    {
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : UIBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        /// <summary>
        /// A plain field in this stub, so setting it moves no content; in Unity, setting it scrolls
        /// the content to that position.
        /// </summary>
        public float verticalNormalizedPosition;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        public virtual void OnScroll(PointerEventData data)
        {
        }
    }

    public interface ILayoutSelfController
    {
        void SetLayoutHorizontal();

        void SetLayoutVertical();
    }

    // No layout pass runs headless: a rebuild request is accepted and nothing moves.
    public static class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }

    public static class LayoutUtility
    {
        // Headless: the preferred size is the current size.
        public static float GetPreferredSize(RectTransform rect, int axis) => rect.rect.size[axis];
    }
}
