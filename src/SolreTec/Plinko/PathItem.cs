/*
 * Defines a serializable path step with a direction, a grid position, a step type and Nail and
 * PlinkoGate fields.
 */
using UnityEngine;

namespace SolreTec.Plinko
{
    /// <summary>
    /// Serializable lets Unity save and show the struct when it is a field of a serialized object.
    /// </summary>
    [System.Serializable]
    public struct PathItem
    {
        /// <summary>
        /// Six directions, with Right at 0 as the default.
        /// </summary>
        public enum Dirs
        {
            Right,
            BottomRight,
            BottomLeft,
            Left,
            TopLeft,
            TopRight
        }

        public enum Types
        {
            NextPin,
            CantMove,
            Out,
            Win
        }

        /// <summary>
        /// Being a struct, a PathItem is copied on assignment, so changing a copy leaves the stored
        /// item as it was.
        /// </summary>
        public Dirs Dir;

        public Vector2Int GridPos;

        /// <summary>
        /// Space adds 5 pixels of gap above this field in the Inspector.
        /// </summary>
        [Space(5)]
        public Types Type;

        public Nail        Nail;
        public PlinkoGate Gate;
    }
}
