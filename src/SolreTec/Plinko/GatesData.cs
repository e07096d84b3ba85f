/*
 * Publishes the per-gate visuals set in the inspector to the Model under "GatesDataArray" at Start
 * so other components can read them.
 */
using ZalmeNo.Base;
using UnityEngine;
using UnityEngine.UI;

namespace SolreTec.Plinko
{
    public class GatesData : MonoBehaviourLight
    {
        public Data[] StartData;

        public void Start()
        {
            Model.Set("GatesDataArray", StartData);
        }

        /// <summary>
        /// Serializable so the array can be edited in the inspector; an entry holds a gate sprite,
        /// a label sprite and material, and two win effect sprites.
        /// </summary>
        [System.Serializable]
        public struct Data
        {
            public Sprite GateSprite;
            public Sprite LabelSprite;
            public Material LabelMaterial;
            [Space(5)] 
            public Sprite WinEffect1, WinEffect2;
        }
    }
}
