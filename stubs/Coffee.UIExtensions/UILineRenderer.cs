// Stands in for the UI line renderer component: it keeps the points set and draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    public class UILineRenderer : MaskableGraphic
    {
        public Vector2[] Points = new Vector2[0];
    }
}
