/*
 * Pool of RoadPassAnimation instances made from several prefabs. InitPool must run before GetItem
 * or the other methods, because it creates the list. It builds sizeStart instances, cycling
 * through Prefabs in order, and deactivates them all. GetItem shuffles the list and returns a
 * random inactive item. When every item is active, it instantiates a random prefab, so the pool
 * only grows. An item counts as free exactly when its GameObject is inactive.
 */
using System.Collections.Generic;
using System.Linq;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Model;
using UnityEngine;

namespace SolreTec.Frogger.Components
{
    public class RoadObjsPool:MonoBehaviour {
        private static System.Random rng = new System.Random();

        /// <summary>
        /// In-place Fisher–Yates shuffle using the shared rng. For example, with 3 items, index 2
        /// is swapped with a random index from 0 to 2, then index 1 with a random index from 0 to
        /// 1.
        /// </summary>
        public static void Shuffle<T>(IList<T> list)
        {  
            int n = list.Count;  
            while (n > 1) {  
                n--;  
                int k = rng.Next(n + 1);  
                T value = list[k];  
                list[k] = list[n];  
                list[n] = value;  
            }  
        }

 
        public RoadPassAnimation[] Prefabs;
        public int sizeStart;
        public Transform parent;
 
        private List<RoadPassAnimation> _items;
     
        public void InitPool()
        {
            _items = new List<RoadPassAnimation>();
            int i=0;
            for (int j = 0; j < sizeStart; j ++)
            {
                CreateNewItem(i);
                i++;
                // Prefab ids cycle in order. For example, 3 prefabs and sizeStart 5 give ids
                // 0,1,2,0,1.
                if (i >= Prefabs.Length) {
                    i=0;
                }
            }
 
            _items.ForEach(t => {
                    t.gameObject.SetActive(false);
                });
 
        }
 
        private RoadPassAnimation CreateNewItem(int withID = -1) {
            // With no id, the prefab is picked by UnityEngine's Random.Range, whose upper bound is
            // exclusive for ints.
            RoadPassAnimation newGo = withID>-1 ? Instantiate(Prefabs[withID], parent) : Instantiate(Prefabs[Random.Range(0,Prefabs.Length)], parent);
            // Items start active. InitPool deactivates them afterwards, while GetItem hands them
            // out active.
            newGo.gameObject.SetActive(true);
            _items.Add(newGo);
            return newGo;
        }
     
        public RoadPassAnimation GetItem()
        {
            // Shuffling first makes the choice among several free items random.
            Shuffle(_items);
            var item = _items.FirstOrDefault(i => !i.gameObject.activeSelf);
            if (item == null)
            {
                item = CreateNewItem();
            }
 
            item.gameObject.SetActive(true);
            return item;
        }

        public int CountActive()
        {
            return _items.Count(t => t.gameObject.activeSelf);
        }
     
        /// <summary>
        /// Deactivates every item but keeps all instances for reuse.
        /// </summary>
        public void ResetPool() {
            _items.ForEach(t => {
                t.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Returns the pool's own list, not a copy, so changes a caller makes to it change the
        /// pool.
        /// </summary>
        public List<RoadPassAnimation> GetListAll()
        {
            return _items;
        }
    }
}
