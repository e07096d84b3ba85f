/*
 * Lists three resolution modes, with None as the default value 0.
 */
using Coffee.UIExtensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolreTec.Balloon.UIExtensions
{
    public enum ResolutionMode
    {
        None,
        PerSegment,
        PerLine,
    }
}
