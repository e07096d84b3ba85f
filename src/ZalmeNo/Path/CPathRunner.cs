using System.Collections.Generic;
using UnityEngine;

namespace ZalmeNo.Path
{
    /// <summary>
    /// Advances the running paths each frame by Time.deltaTime; made on first use.
    /// </summary>
    internal class CPathRunner : MonoBehaviour
    {
        private static CPathRunner instance;
        private readonly List<CPath> paths = new List<CPath>();

        public static void Add(CPath path)
        {
            if (instance == null)
            {
                var go = new GameObject("CPathRunner");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<CPathRunner>();
            }
            instance.paths.Add(path);
        }

        private void Update()
        {
            // Paths made during this loop, or earlier in this frame, start next frame.
            int count = paths.Count;
            for (int i = 0; i < count; i++)
            {
                if (paths[i].StartFrame != Time.frameCount)
                {
                    paths[i].Update(Time.deltaTime);
                }
            }
            paths.RemoveAll(p => !p.IsRunning);
        }
    }
}
