/*
 * Animates one ball down a precomputed route of pegs as a chain of steps queued on a single Path
 * object. BeginDrop resets the ball, queues the arc to the first peg, then calls QueueNextPart
 * once for each pair of neighbouring route entries. Each step is a deferred action that hits the
 * peg it leaves and picks fresh arc points, followed by a tween along a quadratic Bezier curve; a
 * step may instead be a two-arc side bounce built by AddBouncePart. The fields startPos, midPoint,
 * endPos and rotationSpeed are shared by all queued steps and rewritten when each step starts. The
 * route ends in a win gate or in SendOut, and Update spins the sprite from rotationSpeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalmeNo;
using UnityEngine;

namespace SolreTec.Plinko
{
    public class PlinkoBall : ZalmeNo.Base.MonoBehaviourLight
    {
        /// <summary>
        /// Timing and curve-shape ranges for one arc. The midpoint X is a 0..1 fraction of the way
        /// from the start X to the end X. The midpoint Y is an offset added to the start Y.
        /// </summary>
        [Serializable]
        public struct AnimationPart
        {
            public float Duration;
            [Space(5)] public float MidpointYMin;
            public float MidpointYMax;
            [Space(5)] public float MidpointX_NormalizedMin;
            public float MidpointX_NormalizedMax;

            /// <summary>
            /// Each read draws a new random value, so two reads of the same part give different
            /// arcs.
            /// </summary>
            public readonly float MidpointY => UnityEngine.Random.Range(MidpointYMin, MidpointYMax);

            public readonly float MidpointX_Normalized =>
                UnityEngine.Random.Range(MidpointX_NormalizedMin, MidpointX_NormalizedMax);
        }

        /// <summary>
        /// Route of pegs; entry i+1's Dir is the move from entry i to entry i+1, and the last entry
        /// is either a win gate or the peg the ball falls out from.
        /// </summary>
        public PathItem[] path;
        public int currentPathID;
        public Transform BallRotation;

        public AnimationPart[] DownParts;
        public AnimationPart[] SideParts;
        public AnimationPart BouncePart;
        public AnimationPart StartPart;

        /// <summary>
        /// Added to the game logic's win total when the ball reaches a win gate.
        /// </summary>
        public ulong StoredWinAmount;

        /// <summary>
        /// The ActiveBallsCount counter is what BetAwaitState checks before it lets the player
        /// leave to the lobby.
        /// </summary>
        private void OnEnable()
        {
            Model.Inc("ActiveBallsCount", 1);
        }

        private void OnDisable()
        {
            Model.Dec("ActiveBallsCount", 1);
        }

        /// <summary>
        /// Shared by all queued steps: each step's start action overwrites them and its tween reads
        /// them, so only one step may be tweening at a time.
        /// </summary>
        private Vector3 startPos;
        private Vector3 midPoint;
        private Vector3 endPos;
        private float rotationSpeed = 0;
        public float MinRotation = 5;
        public float MaxRotation = 35;

        /// <summary>
        /// Requires a non-empty path, because path[0] is read without a check.
        /// </summary>
        public void BeginDrop(Vector3 startPos, Quaternion startRot, float startRotationSpeed)
        {
            currentPathID = -1;
            this.transform.position = startPos;
            this.transform.rotation = startRot;

            this.rotationSpeed = startRotationSpeed;

            // Stops any chain left from an earlier drop before a new one is built; durationList is
            // cleared because the queued steps index it by route position.
            Path?.StopPath();
            durationList.Clear();
            Path = global::ZalmeNo.Path.CPath.Create();
            // The first arc ends on the side of the first peg that faces the second move, or on
            // its top if the route has only one entry.
            var nowNail = path[0].Nail;
            var endPos = nowNail.GetTopHitPos();
            if (path.Length > 1)
            {
                var nextDir = path[1].Dir;
                endPos = nextDir switch
                {
                    PathItem.Dirs.Right => nowNail.GetRandomRightHitPos(),
                    PathItem.Dirs.BottomRight => nowNail.GetRandomRightHitPos(),
                    PathItem.Dirs.BottomLeft => nowNail.GetRandomLeftHitPos(),
                    PathItem.Dirs.Left => nowNail.GetRandomLeftHitPos(),
                    _ => nowNail.GetTopHitPos()
                };
            }

            // Example: start X 0, end X 10 and a normalized value of 0.3 put the control point at
            // X 3, raised by MidpointY above the start.
            midPoint = new Vector3(Mathf.Lerp(startPos.x, endPos.x, StartPart.MidpointX_Normalized),
                startPos.y + StartPart.MidpointY, 0);

            float dur;
            // The opening arc is shorter when the first peg sits in the top grid row (GridPos.y
            // 0).
            if (path[0].GridPos.y < 1)
                dur = 0.16f;
            else
                dur = 0.24f;
            global::ZalmeNo.Path.EasingPath.EasingLinear(Path, dur, 0, 1, (t) =>
            {
                this.transform.position = QuadraticBezierLerp(startPos, midPoint, endPos, t);
            });

            // Step i animates from entry i to entry i+1, so a route of n entries queues n-1 steps;
            // they must be queued in order from 0 so durationList stays aligned.
            for (int i = 0; i < path.Length - 1; i++)
            {
                QueueNextPart(i);
            }

            var last = path[^1];
            // A win route ends with the gate animation, the payout and deactivation of the ball;
            // any other route ends with SendOut.
            if (last.Type == PathItem.Types.Win)
            {
                Path.Action(() =>
                {
                    last.Gate.SendWin();
                    Model.Get<GameLogic>("GameLogicInstance").AddWinAmount(StoredWinAmount);
                    this.gameObject.SetActive(false);
                });
            }
            else
            {
                // Enumerable.First throws if the last peg has no Out neighbour facing bottom-left
                // or bottom-right.
                var nearToSend = last.Nail.Near.First(x =>
                                        x.Type == PathItem.Types.Out &&
                                        (x.Dir == PathItem.Dirs.BottomRight || x.Dir == PathItem.Dirs.BottomLeft)).Dir;
                SendOut(last.Nail, nearToSend);
            }
        }

        /// <summary>
        /// Appends the step from path[currentPathID] to path[currentPathID+1]; the parameter hides
        /// the field of the same name.
        /// </summary>
        public void QueueNextPart(int currentPathID)
        {
            // A bounce needs two more moves: a diagonal step whose side peg exists, followed by a
            // move back the other way.
            if (path.Length > (currentPathID + 2))
            {
                if ((path[currentPathID + 1].Dir == PathItem.Dirs.BottomRight &&
                     path[currentPathID].Nail.Near
                         .First(x => x.Dir == PathItem.Dirs.Right).Nail != null &&
                     (path[currentPathID + 2].Dir == PathItem.Dirs.BottomLeft ||
                      path[currentPathID + 2].Dir == PathItem.Dirs.Left)) ||
                    (path[currentPathID + 1].Dir == PathItem.Dirs.BottomLeft &&
                     path[currentPathID].Nail.Near
                         .First(x => x.Dir == PathItem.Dirs.Left).Nail != null &&
                     (path[currentPathID + 2].Dir == PathItem.Dirs.BottomRight ||
                      path[currentPathID + 2].Dir == PathItem.Dirs.Right)))
                {
                    // Random.Range with int bounds excludes the maximum, giving 0, 1 or 2, so the
                    // bounce is chosen in two of three qualifying cases.
                    int rndBounce = UnityEngine.Random.Range(0, 3);
                    if (rndBounce > 0) //Если выпало горизонтальный бонус, ТО делаем бонусную анимку
                    {
                        AddBouncePart(currentPathID);
                        return;
                    }
                }
            }

            Nail from = path[currentPathID].Nail;
            Nail to = path[currentPathID + 1].Nail;
            var dir = path[currentPathID + 1].Dir;
            // Sideways moves draw from SideParts and every other direction from DownParts; an
            // empty array would make the index out of range.
            AnimationPart srcPart = dir switch
            {
                PathItem.Dirs.Right => SideParts[UnityEngine.Random.Range(0, SideParts.Length)],
                PathItem.Dirs.Left => SideParts[UnityEngine.Random.Range(0, SideParts.Length)],
                _ => DownParts[UnityEngine.Random.Range(0, DownParts.Length)]
            };
            // Jitters the duration by ±10%, for example 0.3 becomes 0.27 to 0.33, and stores it at
            // this step's index for the tween below.
            durationList.Add(srcPart.Duration * UnityEngine.Random.Range(0.9f, 1.1f));
            global::ZalmeNo.Path.EasingPath.EasingLinear(Path.Action(() =>
            {
                from.Hit();
                startPos = this.transform.position;
                // The landing point is read when the step starts, so a random hit position is
                // drawn anew each time the step runs.
                endPos = to.GetTopHitPos();
                if (path.Length > (currentPathID + 2))
                {
                    var nextDir = path[currentPathID + 2].Dir;
                    endPos = nextDir switch
                    {
                        PathItem.Dirs.Right => to.GetRandomRightHitPos(),
                        PathItem.Dirs.BottomRight => to.GetRandomRightHitPos(),
                        PathItem.Dirs.BottomLeft => to.GetRandomLeftHitPos(),
                        PathItem.Dirs.Left => to.GetRandomLeftHitPos(),
                        _ => to.GetTopHitPos()
                    };
                }

                midPoint = new Vector3(Mathf.Lerp(startPos.x, endPos.x, srcPart.MidpointX_Normalized),
                    startPos.y + srcPart.MidpointY, 0);

                // Negative speed for rightward moves turns the ball one way, positive speed for
                // leftward moves the other way.
                rotationSpeed = UnityEngine.Random.Range(MinRotation, MaxRotation);
                if (dir == PathItem.Dirs.Right || dir == PathItem.Dirs.BottomRight ||
                    dir == PathItem.Dirs.TopRight)
                {
                    this.rotationSpeed *= -1;
                }
            }), durationList[currentPathID],
                0, 1, (t) =>
                {
                    this.transform.position = QuadraticBezierLerp(startPos, midPoint, endPos, t);
                });
        }

        /// <summary>
        /// Replaces one diagonal step with two arcs: first onto the side of the neighbouring peg,
        /// then back to the peg that is the real target.
        /// </summary>
        public void AddBouncePart(int currentPathID)
        {
            Nail from = path[currentPathID].Nail;
            Nail to = path[currentPathID + 1].Nail;
            var dir = path[currentPathID + 1].Dir;
            Nail bounceTarget;
            // Any direction other than BottomRight is treated as the left-hand case; QueueNextPart
            // only calls this with BottomRight or BottomLeft.
            if (dir == PathItem.Dirs.BottomRight)
            {
                bounceTarget = path[currentPathID].Nail.Near
                    .First(x => x.Dir == PathItem.Dirs.Right).Nail;
            }
            else
                bounceTarget = path[currentPathID].Nail.Near
                    .First(x => x.Dir == PathItem.Dirs.Left).Nail;

            var srcPart = BouncePart;
            // The stored duration is split 55% for the arc to the side peg and 45% for the
            // rebound, for example 0.4 gives 0.22 and 0.18.
            durationList.Add(srcPart.Duration * UnityEngine.Random.Range(0.9f, 1.1f));
            global::ZalmeNo.Path.EasingPath.EasingLinear(global::ZalmeNo.Path.EasingPath.EasingLinear(Path.Action(() =>
            {
                from.Hit();
                startPos = this.transform.position;
                // Moving to the lower right strikes the left side of the right neighbour, and the
                // mirror case strikes the right side of the left neighbour.
                endPos = dir == PathItem.Dirs.BottomRight
                    ? bounceTarget.GetLeftSideBouncePos()
                    : bounceTarget.GetRightSideBouncePos();
                midPoint = new Vector3(Mathf.Lerp(startPos.x, endPos.x, srcPart.MidpointX_Normalized),
                    startPos.y + srcPart.MidpointY, 0);

                rotationSpeed = UnityEngine.Random.Range(MinRotation, MaxRotation);
                if (dir == PathItem.Dirs.Right || dir == PathItem.Dirs.BottomRight ||
                    dir == PathItem.Dirs.TopRight)
                {
                    this.rotationSpeed *= -1;
                }
            }), durationList[currentPathID] * 0.55f,
                0, 1, (t) =>
                {
                    this.transform.position = QuadraticBezierLerp(startPos, midPoint, endPos, t);
                }).Action(() =>
            {
                // The second arc starts where the first one stopped and lands like a plain step,
                // including the random side chosen from the following move.
                bounceTarget.Hit();
                startPos = this.transform.position;
                endPos = to.GetTopHitPos();
                if (path.Length > (currentPathID + 2))
                {
                    var nextDir = path[currentPathID + 2].Dir;
                    endPos = nextDir switch
                    {
                        PathItem.Dirs.Right => to.GetRandomRightHitPos(),
                        PathItem.Dirs.BottomRight => to.GetRandomRightHitPos(),
                        PathItem.Dirs.BottomLeft => to.GetRandomLeftHitPos(),
                        PathItem.Dirs.Left => to.GetRandomLeftHitPos(),
                        _ => to.GetTopHitPos()
                    };
                }

                midPoint = new Vector3(Mathf.Lerp(startPos.x, endPos.x, srcPart.MidpointX_Normalized),
                    startPos.y + srcPart.MidpointY, 0);

                rotationSpeed = UnityEngine.Random.Range(MinRotation, MaxRotation);
                if (dir == PathItem.Dirs.Right || dir == PathItem.Dirs.BottomRight ||
                    dir == PathItem.Dirs.TopRight)
                {
                    this.rotationSpeed *= -1;
                }
                // Reverses spin at the side peg so the rebound visibly turns the other way.
                rotationSpeed *= -1;
            }), durationList[currentPathID] * 0.45f,
                0, 1, (t) =>
                {
                    this.transform.position = QuadraticBezierLerp(startPos, midPoint, endPos, t);
                });
        }

        /// <summary>
        /// Final fall off the board: hits the last peg, then flies 3 units sideways and 50 units
        /// down before the ball is deactivated.
        /// </summary>
        public void SendOut(Nail from, PathItem.Dirs outDir)
        {
            AnimationPart srcPart = DownParts[UnityEngine.Random.Range(0, DownParts.Length)];
            bool outSent = false;
            // Unlike the regular steps, this arc's duration is drawn directly from 1.5 to 1.8
            // seconds.
            global::ZalmeNo.Path.EasingPath.EasingLinear(Path.Action(() =>
            {
                from.Hit();
                startPos = transform.position;
                float dirX = 3, dirY = 50;
                endPos = outDir switch
                {
                    PathItem.Dirs.BottomLeft => new Vector3(startPos.x - dirX, startPos.y - dirY, 0),
                    PathItem.Dirs.Left => new Vector3(startPos.x - dirX, startPos.y - dirY, 0),
                    PathItem.Dirs.TopLeft => new Vector3(startPos.x - dirX, startPos.y - dirY, 0),
                    _ => new Vector3(startPos.x + dirX, startPos.y - dirY, 0),
                };

                midPoint = new Vector3(Mathf.Lerp(startPos.x, endPos.x, srcPart.MidpointX_Normalized),
                    startPos.y + srcPart.MidpointY, 0);

                rotationSpeed = UnityEngine.Random.Range(MinRotation, MaxRotation);
                if (outDir == PathItem.Dirs.Right || outDir == PathItem.Dirs.BottomRight ||
                    outDir == PathItem.Dirs.TopRight)
                    this.rotationSpeed *= -1;
            }), UnityEngine.Random.Range(1.5f, 1.8f), 0, 1, (t) =>
            {
                // outSent is captured per call, so the out event fires once, on the first frame
                // past 10% of the fall.
                if (!outSent && t > 0.1f)
                {
                    outSent = true;
                    // Needs a RectTransform on the ball; an anchored X of zero or less counts as
                    // the left side.
                    if (transform.GetComponent<RectTransform>().anchoredPosition.x > 0)
                    {
                        Model.EventManager.Invoke("OutR_UI", this.transform.position);
                    }
                    else
                    {
                        Model.EventManager.Invoke("OutL_UI", this.transform.position);
                    }
                }

                this.transform.position = QuadraticBezierLerp(startPos, midPoint, endPos, t);
            }).Action(() => { this.gameObject.SetActive(false); });
        }

        /// <summary>
        /// Uses the currentPathID field, which BeginDrop sets to -1 and nothing shown here
        /// advances.
        /// </summary>
        public void HitR()
        {
            var from = path[currentPathID].Nail;
            from.Near.First(x => x.Dir == PathItem.Dirs.Right).Nail.Hit();
            rotationSpeed *= -1;
        }

        public void HitL()
        {
            var from = path[currentPathID].Nail;
            from.Near.First(x => x.Dir == PathItem.Dirs.Left).Nail.Hit();
            rotationSpeed *= -1;
        }

        /// <summary>
        /// One duration per queued step, indexed by route position; it is filled by QueueNextPart
        /// and AddBouncePart.
        /// </summary>
        private List<float> durationList = new List<float>();

        /// <summary>
        /// Spins only the child BallRotation transform, so the spin never disturbs the position
        /// driven by the tweens.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (rotationSpeed != 0)
            {
                // Speed is scaled to degrees per second by 100; a speed of -10 at about 60 frames
                // per second turns roughly -16.7 degrees per frame.
                this.BallRotation.rotation = Quaternion.Euler(0, 0,
                    this.BallRotation.eulerAngles.z + (this.rotationSpeed * 100f * Time.deltaTime));
            }
        }

        /// <summary>
        /// Nested linear interpolation gives the quadratic Bezier curve: start (0,0), control (1,2)
        /// and end (2,0) at t 0.5 give (0.5,1) and (1.5,1), which blend to (1,1).
        /// </summary>
        public Vector3 QuadraticBezierLerp(Vector3 start, Vector3 mid, Vector3 end, float t)
        {
            return Vector3.Lerp(Vector3.Lerp(start, mid, t), Vector3.Lerp(mid, end, t), t);
        }
    }
}
