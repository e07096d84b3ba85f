/*
 * A component that exposes only a marker transform, used for the start and end points of the
 * frog's road.
 */
using ZalmeNo.Base;
using UnityEngine;

namespace SolreTec.Frogger.Components
{
    public class JumpPartSimple : MonoBehaviourExt
    {
        public RectTransform marker;
    }
}
