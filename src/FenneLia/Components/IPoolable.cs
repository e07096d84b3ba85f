/*
 * Declares the contract for a poolable object, with a used flag and hooks for reuse and release.
 */
using UnityEngine;

namespace FenneLia.Components
{ 
    public interface IPoolable
    {
        bool IsUsed { get; }

        void Reused();
        void Released();
    }
}
