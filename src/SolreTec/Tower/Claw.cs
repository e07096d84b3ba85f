/*
 * Drives the claw that carries each new block. On AwaitingBet it picks and hangs a block, lowers
 * the claw and starts an endless swing. On TowerDrop it raises the claw and gives the block a
 * landing animation chosen from the swing angle, the swing direction and the win flag. Landing
 * targets come from the GameLogic instance stored in the model, which reads LastPlacedBlock, so
 * the block lands relative to the tower's current top. TakeMoney only raises the claw, and
 * RestartGame destroys a block still held; the Path field holds the swing and UpDownPath the
 * vertical move, each stopped before being replaced.
 */
using ZalmeNo.Model;
using System;
using UnityEngine;
using ZalmeNo.Path;

namespace SolreTec.Tower
{
    public class Claw : ZalmeNo.Base.MonoBehaviourLight
    {
        [System.NonSerialized] RectTransform m_tr;
        public RectTransform rectTransform { get { if (m_tr == null) m_tr = GetComponent<RectTransform>(); return m_tr; } }

        public Vector2 UpPos, DownPos;
        [Space(5)]
        public float SwingTime = 3;
        public float AngleMax = 45;
        [Space(5)]
        public Transform WireObj;
        public Transform RoofWireObj;
        [Space(5)]
        public HouseBlock Block;
        [Space(5)]
        public bool ToRight;
        [Space(5)]
        public AnimationCurve StraightFallCurve;
        [Space(5)]
        public AnimationCurve SlightSlipX;
        public AnimationCurve SlightSlipY;
        [Space(5)]
        public AnimationCurve SwingWinX;
        public AnimationCurve SwingWinY;

        CPath UpDownPath;

        public void Start()
        {
            Model.EventManager.AddAction("RestartGame", OnRestart);
            Model.EventManager.AddAction("TakeMoney", OnTake);
            Model.EventManager.AddAction<bool>("TowerDrop", OnDrop);
            Model.EventManager.AddAction("AwaitingBet", OnBetAwait);
        }
        void OnDestroy()
        {
            Model.EventManager.RemoveAction("RestartGame", OnRestart);
            Model.EventManager.RemoveAction("TakeMoney", OnTake);
            Model.EventManager.RemoveAction<bool>("TowerDrop", OnDrop);
            Model.EventManager.RemoveAction("AwaitingBet", OnBetAwait);
        }

        void OnRestart()
        {
            if (Block != null)
                Destroy(Block.gameObject);
        }
        void OnTake()
        {
            ClawUp();
        }

        public void OnBetAwait()
        {
            var gameLogic = Model.Get<GameLogic>("GameLogicInstance");
            // Gold roof for the last floors: with TowerFloorSize 10, CurrentFloor 8 gives 10 >=
            // 10, while CurrentFloor 7 gives 9 and a random house block.
            if (Model.GetInt("CurrentFloor") + 2 >= Model.GetInt("TowerFloorSize"))
                Block = Instantiate(gameLogic.GoldRoofPref);
            else Block = Instantiate(gameLogic.HouseBlocksPref[UnityEngine.Random.Range(0, gameLogic.HouseBlocksPref.Length)]);

            // Roof pieces hang from RoofWireObj; the unused wire is hidden by zero scale.
            if (Block.RoofObj)
            {
                Block.transform.SetParent(this.RoofWireObj);
                this.WireObj.localScale = Vector3.zero;
                this.RoofWireObj.localScale = Vector3.one;
            }
            else
            {
                Block.transform.SetParent(this.WireObj);
                this.WireObj.localScale = Vector3.one;
                this.RoofWireObj.localScale = Vector3.zero;
            }
            // Placement is reset after reparenting so the block hangs at its own wire offset,
            // whatever the prefab's transform was.
            Block.rectTransform.anchoredPosition = Block.WireAnchoredPos;
            Block.rectTransform.localScale = Vector3.one;
            Block.rectTransform.localRotation = Quaternion.identity;

            ClawDown();
            // Stopping the old swing keeps a single looping path driving the rotation.
            Path?.StopPath();

            // One loop lasts SwingTime: half from -AngleMax to AngleMax with ToRight true, half
            // back with ToRight false, so ToRight tells OnDrop which way the claw is moving.
            Path = CPath.Create().Action(() => { ToRight = true; })
                        .EasingCubicEaseInOut(SwingTime * 0.5f, 0, 1, Swing)
                        .Action(() => ToRight = false)
                        .EasingCubicEaseInOut(SwingTime * 0.5f, 1, 0, Swing);
            Path.Loop = true;
        }
        public void Swing(float t)
        {
            // With AngleMax 45, t 0.5 gives 0 degrees and t 1 gives 45.
            transform.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(-AngleMax, AngleMax, t));
            //initial lags behind, after spring returns to target smoothly
            var rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, 0.7f);
            // The wires keep about 30% of the claw's tilt, so a claw at 45 degrees leaves them
            // near 13.5.
            WireObj.rotation = rotation;
            RoofWireObj.rotation = rotation;
        }
        public void OnDrop(bool win)
        {
            ClawUp();

            // Tilt magnitude from vertical, 0 to 180 degrees; it selects the straight (up to
            // 12.5), angled (up to 40) or heavy case.
            float angleAbs = Vector2.Angle(Vector2.down, -transform.up);
            // True when the claw's positive z rotation puts the hanging block right of the pivot.
            bool blockOnRight = Vector2.Dot(Vector2.down, transform.right) < 0;
            var endpos = Vector3.zero;
            AnimationCurve seqx, seqy;
            var gameLogic = Model.Get<GameLogic>("GameLogicInstance");

            if (win)
            {
                if (angleAbs <= 12.5f) //straight down
                {
                    endpos = gameLogic.GetDirectWinPos(Block.transform.position.x);
                    seqx = StraightFallCurve;
                    seqy = StraightFallCurve;
                    Block.DropAnimation(endpos, seqx, seqy, blockOnRight, false);
                }
                else if (angleAbs <= 40f) //angle
                {
                    // A block on the side it is swinging toward is moving outward and lands toward
                    // that side; otherwise it is swinging back and slips to the opposite side.
                    if (blockOnRight == ToRight) //swing win
                    {
                        seqx = this.SwingWinX;
                        seqy = this.SwingWinY;
                        endpos = gameLogic.GetEdgeWinPos(blockOnRight);
                        Block.DropAnimation(endpos, seqx, seqy, blockOnRight, false);
                    }
                    else //slip win
                    {
                        seqx = SlightSlipX;
                        seqy = SlightSlipY;
                        endpos = gameLogic.GetEdgeWinPos(!blockOnRight);
                        Block.DropAnimationSlip(endpos, seqx, seqy, !blockOnRight, false);
                    }
                }
                else //heavy angle / swing
                {
                    seqx = this.SwingWinX;
                    seqy = this.SwingWinY;
                    endpos = gameLogic.GetEdgeWinPos(blockOnRight);
                    Block.DropAnimation(endpos, seqx, seqy, blockOnRight, false);
                }
            }
            else
            {
                // A near-vertical losing drop still slips off, toward the side the swing was
                // heading.
                if (angleAbs <= 12.5f) //straight down
                {
                    endpos = gameLogic.GetEdgeLosePos(ToRight);
                    seqx = SlightSlipX;
                    seqy = SlightSlipY;
                    Block.DropAnimationSlip(endpos, seqx, seqy, ToRight, true);
                }
                else if (angleAbs <= 40f)
                {
                    // Same outward/inward split as the win case, but the targets lie just past the
                    // tower edge.
                    if (blockOnRight == ToRight) //swing lose
                    {
                        seqx = SwingWinX;
                        seqy = SwingWinY;
                        endpos = gameLogic.GetEdgeLosePos(blockOnRight);
                        Block.DropAnimation(endpos, seqx, seqy, blockOnRight, true);
                    }
                    else //slip lose
                    {
                        seqx = SlightSlipX;
                        seqy = SlightSlipY;
                        endpos = gameLogic.GetEdgeLosePos(!blockOnRight);
                        Block.DropAnimationSlip(endpos, seqx, seqy, !blockOnRight, true);
                    }
                }
                else
                {
                    seqx = SwingWinX;
                    seqy = SwingWinY;
                    endpos = gameLogic.GetEdgeLosePos(blockOnRight);
                    Block.DropAnimation(endpos, seqx, seqy, blockOnRight, true);
                }
            }

            // Clearing the reference keeps OnRestart from destroying the block that was just
            // dropped.
            Block = null;
        }

        void ClawUp()
        {
            UpDownPath?.StopPath();
            // Skipped when already up. startPos is captured so an interrupted move continues from
            // where it stopped, easing in over 0.2 seconds.
            if (rectTransform.anchoredPosition != UpPos)
            {
                var startPos = rectTransform.anchoredPosition;
                UpDownPath = CreateNewPath(false).EasingCircEaseIn(0.2f, 0, 1, (t) => rectTransform.anchoredPosition = Vector3.Lerp(startPos, UpPos, t));
            }
        }

        void ClawDown()
        {
            UpDownPath?.StopPath();
            // Same as ClawUp, but it eases out over 0.3 seconds toward DownPos.
            if (rectTransform.anchoredPosition != DownPos)
            {
                var startPos = rectTransform.anchoredPosition;
                UpDownPath = CreateNewPath(false).EasingCircEaseOut(0.3f, 0, 1, (t) => rectTransform.anchoredPosition = Vector3.Lerp(startPos, DownPos, t));
            }
        }
    }
}
