/*
 * Spawns decorative background objects from pools along chosen edges of a target rect as the
 * background scrolls upward. Start subscribes ResetPool to RestartGame and hands CheckForSpawn to
 * OnRefresh. Nothing spawns until the first reset sets canSpawn, fills the side list and measures
 * MaxDistance. Each check compares the shared BGHeight model value with the next threshold, spawns
 * one object and raises the threshold by a jittered step. Each object gets random drift, spin,
 * depth multiplier and optional size, and BGScrollObjectT later reads TargetParent and MaxDistance
 * through its Layer to decide when to deactivate.
 */
using ZalmeNo.Model;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace SolreTec.Tower
{
    public class BGObjectsLayerT : ZalmeNo.Base.MonoBehaviourLight
    {
        /// <summary>
        /// Codes stored in the sides list and switched on in GetSpawnPos.
        /// </summary>
        const byte SideLeft = 0;
        const byte SideTop = 1;
        const byte SideRight = 2;
        const byte SideBottom = 3;

        public RectTransform TargetParent;
        [Space(5)]
        public BGScrollObjectPoolT[] Pools;
        public SpawnSide SpawnSides;
        [Space(5)]
        public float StartSpawnHeight;
        public float StopSpawnHeight;
        public float ObjectYDistanceRandom = 100f;
        [Space(5)]
        public float ObjectDistanceY;
        [Space(5)]
        public RandomData Rand;

        private RectTransform rt;
        private bool canSpawn;
        private float nextSpawnHeight;

        [Serializable]
        public struct SpawnSide
        {
            public bool Top, Right, Left, Bottom;
        }
        [Serializable]
        public struct RandomData
        {
            public float RotationSpeedMin, RotationSpeedMax;
            [Space(5)]
            public Vector2 SelfSpeedMin;
            public Vector2 SelfSpeedMax;
            [Space(5)]
            public float DistanceMin, DistanceMax;
            [Space(5)]
            public bool ModifyScale;
        }

        void Start()
        {
            Model.EventManager.AddAction("RestartGame", ResetPool);
            OnRefresh(CheckForSpawn, 0.2f);
        }
        void OnDestroy()
        {
            Model.EventManager.RemoveAction("RestartGame", ResetPool);
        }

        public void ResetPool()
        {
            //recalculate max distance
            rt = GetComponent<RectTransform>();
            MaxDistance = GetMaxDistanceForObjects();
            // The first threshold is jittered: StartSpawnHeight 500 with ObjectYDistanceRandom 100
            // gives a value in 400..600.
            nextSpawnHeight = StartSpawnHeight + Random.Range(-ObjectYDistanceRandom, ObjectYDistanceRandom);

            // Rebuilt on every reset from the SpawnSides flags; at least one flag must be set,
            // because GetSpawnPos indexes this list directly.
            sides.Clear();
            if (SpawnSides.Left) sides.Add(SideLeft);
            if (SpawnSides.Top) sides.Add(SideTop);
            if (SpawnSides.Right) sides.Add(SideRight);
            if (SpawnSides.Bottom) sides.Add(SideBottom);
            foreach (var p in Pools) p.ResetPool();
            canSpawn = true;
        }

        public void CheckForSpawn()
        {
            // Once the stop height is reached, spawning stays off until the next ResetPool, even
            // if BGHeight drops again.
            if (Model.GetFloat("BGHeight") >= StopSpawnHeight) canSpawn = false;
            if (!canSpawn) return;

            // At most one spawn per check, so a large height jump is only caught up over several
            // checks. With ObjectDistanceY 300 and jitter 100, each step adds 200..400.
            if (Model.GetFloat("BGHeight") >= nextSpawnHeight)
            {
                Spawn();
                nextSpawnHeight += ObjectDistanceY + Random.Range(-ObjectYDistanceRandom, ObjectYDistanceRandom);
            }
        }

        public BGScrollObjectT GetItem() //select randomly from pool
        {
            // The int overload of Random.Range excludes its upper bound, so every pool index can
            // be picked; Layer is set so the object can find its bounds.
            var o = Pools[Random.Range(0, Pools.Length)].GetItem();
            o.Layer = this;
            return o;
        }

        public void Spawn()
        {
            var o = GetItem();
            o.transform.localPosition = GetSpawnPos();

            float rotationSpeed = Random.Range(Rand.RotationSpeedMin, Rand.RotationSpeedMax);
            float distanceMulti = Random.Range(Rand.DistanceMin, Rand.DistanceMax);
            // Horizontal speed is made non-negative, then flipped for objects spawned right of the
            // local origin, so objects from either side drift toward x = 0.
            float selfX = Mathf.Abs(Random.Range(Rand.SelfSpeedMin.x, Rand.SelfSpeedMax.x));
            if (o.transform.localPosition.x > 0) selfX *= -1; // opposite direction
            var selfSpeed = new Vector2(selfX, Random.Range(Rand.SelfSpeedMin.y, Rand.SelfSpeedMax.y));

            o.SelfSpeed = selfSpeed;
            o.RotationSpeed = rotationSpeed;
            o.DistanceMultiplier = distanceMulti;
            if (Rand.ModifyScale)
            {
                // Follows this object's distanceMulti, so nearer (faster) objects are larger. With
                // DistanceMax 2 an object rolled at 1 gets scale 0.75.
                float s = Mathf.Lerp(0.5f, 1f, distanceMulti / Rand.DistanceMax);
                o.SetScale(s);
            }
        }

        Vector3 GetSpawnPos()
        {
            Vector3[] corners = new Vector3[4];
            TargetParent.GetLocalCorners(corners);

            // Local corners come in Unity's order: 0 bottom-left, 1 top-left, 2 top-right, 3
            // bottom-right. The left and right sides run only between a point at
            // TargetParent.position.y and the top corners, while top and bottom span whole edges.
            byte side = sides[Random.Range(0, sides.Count)];
            Vector3 pos;
            switch (side)
            {
                case SideLeft: pos = Vector3.Lerp(new Vector3(corners[0].x, TargetParent.position.y), corners[1], Random.Range(0, 1f)); break;
                case SideTop: pos = Vector3.Lerp(corners[1], corners[2], Random.Range(0, 1f)); break;
                case SideRight: pos = Vector3.Lerp(corners[2], new Vector3(corners[3].x, TargetParent.position.y), Random.Range(0, 1f)); break;
                case SideBottom: pos = Vector3.Lerp(corners[3], corners[0], Random.Range(0, 1f)); break;
                default: pos = Vector3.Lerp(corners[1], corners[2], Random.Range(0, 1f)); break;
            }              
            return pos;
        }

        /// <summary>
        /// Side codes enabled in SpawnSides, filled by ResetPool.
        /// </summary>
        List<byte> sides = new List<byte>(4);

        [HideInInspector]
        public float MaxDistance;
        /// <summary>
        /// Distance from TargetParent's world position to this layer's bottom-left world corner;
        /// BGScrollObjectT turns off objects farther than this from TargetParent.
        /// </summary>
        float GetMaxDistanceForObjects()
        {
            Vector3[] corners = new Vector3[4];
            this.rt.GetWorldCorners(corners);
            // get the distance between the world targetParent and an object corner
            return Vector3.Distance(this.TargetParent.position, corners[0]);
        }
    }

    public class BGScrollObjectPoolT : ObjectPool<BGScrollObjectT>
    {
    }
}
