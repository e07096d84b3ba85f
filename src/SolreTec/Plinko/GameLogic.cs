/*
 * Turns bet results into falling balls. BetWin and BetLose events pick an end nail, ask the aim
 * ball for the start nail, run the pathfinder between them and launch a pooled ball from the aim
 * ball's current position, rotation and spin. A win ends at the gate showing the target
 * multiplier, found through KfToGate, so SetNewKFs must run before any win. A loss ends at a
 * random lower nail that has a downward exit leading out. AddWinAmount adds wins into the Model's
 * running total and clears it two seconds after the last one.
 */
using System.Collections.Generic;
using System.Linq;
using ZalmeNo;
using ZalmeNo.Base;
using UnityEngine;

namespace SolreTec.Plinko
{
    public class GameLogic : MonoBehaviourLight
    {
        public Transform BallsParent;
        public NailPathfinder Pathfinder;
        public BallsPool BallPool;
        public AimBallController AimBall;
        public PlinkoGate[] Gates;
        /// <summary>
        /// Maps each displayed multiplier to its gate; keys must be distinct, because
        /// Dictionary.Add throws on a repeated key.
        /// </summary>
        public Dictionary<ulong, PlinkoGate> KfToGate = new Dictionary<ulong, PlinkoGate>();
        
        public void Start()
        {
            Model.EventManager.AddAction("BetWin", NewWin);
            Model.EventManager.AddAction("BetLose", NewLose);
        }

        private void OnDestroy()
        {
            Model.EventManager.RemoveAction("BetWin", NewWin);
            Model.EventManager.RemoveAction("BetLose", NewLose);
        }

        public void SetNewKFs(IList<int> kfs)
        {
            if (kfs.Count != Gates.Length)
            {
                Log.Error("Amount of input KFs not equal to gates. This should not happen.");
            }
            // Values are sorted ascending, so Gates[0] gets the smallest; kfs [5, 1, 3] label the
            // gates 1, 3, 5. Extra values are dropped, and fewer values than gates makes
            // sortedKF[i] run past its end.
            var sortedKF = kfs.OrderBy(x => x).Take(Gates.Length).ToArray();
            
            KfToGate.Clear();
            for (int i = 0; i < Gates.Length; i++)
            {
                Gates[i].DisplayKF = (ulong) sortedKF[i];
                KfToGate.Add((ulong)sortedKF[i], Gates[i]);
            }
        }
        
        public void NewWin()
        {
            PlinkoGate gate;
            if (!KfToGate.TryGetValue(Model.Get<DropData>("PlinkoBallDropData").TargetKF, out gate))
            {
                // If no gate shows that multiplier, a random gate is relabelled so the ball still
                // lands on the matching value, and the map follows its new value.
                Log.Error("NO GATE with target kf FOUND! Forced to change one of the gate's values.");
                gate = Gates[Random.Range(0, Gates.Length)];
                // The old key is removed first so no entry still points this gate at its previous
                // value.
                KfToGate.Remove(gate.DisplayKF);
                gate.DisplayKF = Model.Get<DropData>("PlinkoBallDropData").TargetKF;
                KfToGate[gate.DisplayKF] = gate;
                gate.Redraw();
            }
            
            // DropBall is called before SendNewBall reads the aim ball's pose, so the ball starts
            // from where the aim ball is right now.
            var correctNail = AimBall.DropBall();
            SendNewBall(correctNail, gate.RelatedNail, true);
        }
        
        public void NewLose()
        {
            var nailsDict = Model.Get<Dictionary<Vector2Int, Nail>>("NailDictionary");

            var BottomLoseNails = new List<Nail>();
            foreach (var nail in nailsDict.Values)
            {
                // Only nails in row 2 or beyond are candidates, and only those with an Out
                // neighbour below-left or below-right; if none qualify, the random pick at the end
                // has nothing to index.
                if (nail.Position.y >= 2)
                {
                    if (System.Array.Exists(nail.Near, x => 
                        x.Type == PathItem.Types.Out && 
                        (x.Dir == PathItem.Dirs.BottomRight || x.Dir == PathItem.Dirs.BottomLeft)))
                    {
                        BottomLoseNails.Add(nail);
                    }
                }
            }
            Nail nailForLose = BottomLoseNails[Random.Range(0, BottomLoseNails.Count)];
            
            var correctNail = AimBall.DropBall();
            SendNewBall(correctNail, nailForLose, false);
        }

        private void SendNewBall(Nail start, Nail end, bool win)
        {
            var newBall = BallPool.GetItem();
            
            // The stored amount comes from the same drop data for wins and losses.
            newBall.StoredWinAmount = Model.Get<DropData>("PlinkoBallDropData").WinAmount;
            // If no path exists the pathfinder returns an empty array, which the ball receives
            // unchanged.
            newBall.path = Pathfinder.FindPath(start, end);
            
            newBall.BeginDrop(
                AimBall.BallObj.transform.position,
                AimBall.BallObj.transform.rotation,
                AimBall.RotationSpeed);
        }

        public void AddWinAmount(ulong win)
        {
            if (win == 0)
            {
                return;
            }
            
            // Restarting the timer makes wins within two seconds of each other add up; wins at 0 s
            // and 1.5 s both count, and the total clears at 3.5 s.
            CancelInvoke("ClearWin");
            Invoke("ClearWin", 2f);

            Model.Set("WinAmount", Model.Get<ulong>("WinAmount") + win);
            Model.EventManager.Invoke("UI_ShowWinSum", Model.Get<ulong>("WinAmount"),2f,.25f);
        }
        
        private void ClearWin()
        {
            Model.Set("WinAmount", 0ul);
        }
    }
}
