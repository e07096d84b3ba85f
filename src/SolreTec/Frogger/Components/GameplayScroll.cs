/*
 * Takes away all player control of the view. It subclasses ScrollRect and overrides the drag and
 * scroll-wheel handlers with empty bodies. As a result the view moves only when code sets
 * verticalNormalizedPosition, as GameLogic does.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolreTec.Frogger.Components
{
    public class GameplayScroll : ScrollRect
    {
        public override void OnDrag(PointerEventData eventData)
        {
            return;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            return;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            return;
        }

        public override void OnScroll(PointerEventData data)
        {
            return;
        }
    }
}
