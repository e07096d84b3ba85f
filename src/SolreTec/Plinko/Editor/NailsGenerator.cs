/*
 * Empty component flagged so Unity also runs its callbacks in edit mode.
 */
using UnityEngine;

namespace SolreTec.Plinko.Editor
{
    [ExecuteInEditMode]
    public class NailsGenerator : UnityEngine.MonoBehaviour
    {
    }
}
