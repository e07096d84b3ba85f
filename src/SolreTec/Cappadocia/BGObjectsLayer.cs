/*
 * Spawns pooled background objects along chosen edges of this layer's rectangle as the scrolled
 * height in the model value "BGHeight" rises. The RestartGame handler must run first, because it
 * fetches the RectTransform, builds the side list and resets every pool. StartFly turns spawning
 * on, and CheckForSpawn polls every 0.2 seconds, spawning one object each time the height passes
 * the next threshold. Spawning stops once the height reaches StopSpawnHeight or EndFly fires.
 */
using System.Collections.Generic;
using ZalmeNo.Base;
using ZalmeNo.Model;
using UnityEngine;


namespace SolreTec.Cappadocia
{


    public class BGObjectsLayer : MonoBehaviourExtBind
    {
        public BGScrollObjectPool[] Pools;
        public SpawnSide SpawnSides;

        [Space(5f)]
        public float StartSpawnHeight;
        public float StopSpawnHeight;

        [Space(5f)]
        public float ObjectDistanceY;
        public float ObjectYDistanceRandom = 100f;

        [Space(5f)]
        public RandomData Rand;

        private RectTransform rt;
        private bool canSpawn;
        private bool checkForSpawn;
        private float nextSpawnHeight;
        [HideInInspector]
        public float MaxDistance;
        /// <summary>
        /// Side codes 0 left, 1 top, 2 right and 3 bottom match the cases in GetSpawnPos.
        /// </summary>
        private List<byte> sides = new List<byte>(4);

        [Bind("RestartGame")]
        public void ResetPool()
        {
            rt = GetComponent<RectTransform>();

            MaxDistance = GetMaxDistanceForObjects();
            // The first threshold is jittered; with StartSpawnHeight 500 and ObjectYDistanceRandom
            // 100 it falls between 400 and 600.
            nextSpawnHeight = StartSpawnHeight + Random.Range(-ObjectYDistanceRandom, ObjectYDistanceRandom);

            sides.Clear();

            // At least one side flag must be set before spawning, because GetSpawnPos picks an
            // index from this list.
            if (SpawnSides.Left)
                sides.Add(0);
            if (SpawnSides.Top)
                sides.Add(1);
            if (SpawnSides.Right)
                sides.Add(2);
            if (SpawnSides.Bottom)
                sides.Add(3);

            foreach (var pool in Pools)
            {
                pool.ResetPool();
            }
        }

        [Bind("StartFly")]
        public void StartSpawning()
        {
            checkForSpawn = true;
            canSpawn = true;
        }

        [OnRefresh(0.2f)]
        public void CheckForSpawn()
        {
            if (!checkForSpawn)
                return;

            // This check runs before the canSpawn check, so reaching StopSpawnHeight ends polling
            // until StartFly enables it again.
            if (Model.GetFloat("BGHeight") >= StopSpawnHeight)
            {
                canSpawn = false;
                checkForSpawn = false;
            }

            if (!canSpawn)
                return;

            // At most one object spawns per poll, so if the height jumps past several intervals,
            // the missing spawns catch up one per 0.2 seconds.
            if (Model.GetFloat("BGHeight") >= nextSpawnHeight)
            {
                Spawn();
                // The step is added to the old threshold, not to the current height; with
                // ObjectDistanceY 300 and a random range of 100, the next threshold lies 200 to
                // 400 above the last one.
                nextSpawnHeight += ObjectDistanceY + Random.Range(-ObjectYDistanceRandom, ObjectYDistanceRandom);
            }
        }

        [Bind("EndFly")]
        public void StopSpawning()
        {
            checkForSpawn = false;
            canSpawn = false;
        }

        public BGScrollObject GetItem()
        {
            // The integer Random.Range excludes its upper bound, so any pool can be chosen with
            // equal odds; the item keeps a back-reference to this layer.
            var item = Pools[Random.Range(0, Pools.Length)].GetItem();
            item.Layer = this;

            return item;
        }

        public void Spawn()
        {
            var item = GetItem();
            item.transform.localPosition = GetSpawnPos();
            float rotationSpeed = Random.Range(Rand.RotationSpeedMin, Rand.RotationSpeedMax);
            float distance = Random.Range(Rand.DistanceMin, Rand.DistanceMax);
            // Each axis is interpolated with its own random factor, so the x and y speeds vary
            // independently within their ranges.
            var selfSpeed = new Vector2(
                Mathf.Lerp(Rand.SelfSpeedMin.x, Rand.SelfSpeedMax.x, Random.Range(0f, 1f)),
                Mathf.Lerp(Rand.SelfSpeedMin.y, Rand.SelfSpeedMax.y, Random.Range(0f, 1f)));

            item.SelfSpeed = selfSpeed;
            item.RotationSpeed = rotationSpeed;
            item.DistanceMultiplier = distance;

            if (Rand.ModifyScale)
            {
                // Scale follows the rolled distance, so nearer (faster) items are larger.
                var scale = Mathf.Lerp(0.5f, 1f, distance / Rand.DistanceMax);
                // For example, with DistanceMax 2 and a rolled distance of 1, the scale is
                // Lerp(0.5, 1, 0.5) = 0.75.
                item.SetScale(scale);

            }
        }

        private Vector3 GetSpawnPos()
        {
            Vector3[] corners = new Vector3[4];
            // Unity returns the corners as bottom-left, top-left, top-right, bottom-right, so each
            // case below lerps along one edge in order: left, top, right, bottom.
            rt.GetLocalCorners(corners);

            var side = sides[Random.Range(0, sides.Count)];

            switch (side)
            {
                case 0: return Vector3.Lerp(corners[0], corners[1], Random.Range(0f, 1f));
                case 1: return Vector3.Lerp(corners[1], corners[2], Random.Range(0f, 1f));
                case 2: return Vector3.Lerp(corners[2], corners[3], Random.Range(0f, 1f));
                case 3: return Vector3.Lerp(corners[3], corners[0], Random.Range(0f, 1f));
            }

            // This is only reached for a side code outside 0 to 3, and returns a point on the top
            // edge.
            return Vector3.Lerp(corners[1], corners[2], Random.Range(0f, 1f));
        }

        private float GetMaxDistanceForObjects()
        {
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            return Vector3.Distance(rt.transform.position, corners[0]);
        }

        [System.Serializable]
        public struct RandomData
        {
            public float RotationSpeedMin;
            public float RotationSpeedMax;

            [Space(5f)]
            public Vector2 SelfSpeedMin;
            public Vector2 SelfSpeedMax;

            [Space(5f)]
            public float DistanceMin;
            public float DistanceMax;

            [Space(5f)]
            public bool ModifyScale;
        }

        [System.Serializable]
        public struct SpawnSide
        {
            public bool Top;
            public bool Right;
            public bool Left;
            public bool Bottom;
        }
    }
}
