/*
 * Scrolls a rect to offsets from its starting position when ScrollScreenEvent fires, and snaps
 * back on ScrollReset. Offsets don't accumulate: each scroll eases from the current position to
 * initPos plus offset times DistanceMultiplier, so multiplier 0.5 with offset y -2 ends 1 unit
 * below the start. In OnlyY mode it also publishes BGHeight, which the background spawner reads.
 */
using UnityEngine;
using ZalmeNo.Model;
using System;
using ZalmeNo.Path;

namespace SolreTec.Tower
{
    public class GameplayScroll : ZalmeNo.Base.MonoBehaviourLight
    {
        [System.NonSerialized] RectTransform m_tr;
        public RectTransform rectTransform { get { if (m_tr == null) m_tr = GetComponent<RectTransform>(); return m_tr; } }

        public bool OnlyY;
        public float DistanceMultiplier = 1f;
        public float ScrollTime = 1f;

        Vector3 initPos;
        void Start()
        {
            // Captured once; every later scroll target is relative to this.
            initPos = rectTransform.position;
            Model.EventManager.AddAction("ScrollReset", Reset);
            Model.EventManager.AddAction<Vector3>("ScrollScreenEvent", OnScroll);
        }
        void OnDestroy()
        {
            Model.EventManager.RemoveAction("ScrollReset", Reset);
            Model.EventManager.RemoveAction<Vector3>("ScrollScreenEvent", OnScroll);
        }

        public void Reset()
        {
            Path?.StopPath();
            rectTransform.position = initPos;
        }

        public void OnScroll(Vector3 offset)
        {
            // Stopping the running path lets a new scroll take over mid-motion from the current
            // position.
            Path?.StopPath();
            Vector3 startPos = rectTransform.position;
            var endPos = initPos + offset * DistanceMultiplier;

            if (OnlyY)
            {
                Path = CPath.Create().EasingCircEaseOut(ScrollTime, 0, 1, (t) =>
                {
                    // BGHeight is written before the move in each step, so it trails the position
                    // by one step, and it is only updated in OnlyY mode.
                    Model.Set("BGHeight", -rectTransform.anchoredPosition.y);
                    rectTransform.position = new Vector3(initPos.x, Mathf.Lerp(startPos.y, endPos.y, t), initPos.z);
                });
            }
            else Path = CPath.Create().EasingCircEaseOut(ScrollTime, 0, 1, (t) => rectTransform.position = Vector3.Lerp(startPos, endPos, t));
        }
    }
}
