/*
 * Runs the road board. It spawns passing cars on lanes ahead of the frog, maps lane indices to
 * marker transforms, scrolls the view to follow the frog, and marks lanes as won, cashed out or
 * lost. Its state comes from the model keys "FrogJumpPosition" (-1 before the first jump) and
 * "RoadPartCount". Only the first RoadPartCount entries of jumpParts are active. On restart it
 * writes the lane coefficients, re-marks the passed lanes and scrolls to the frog. On AwaitJump it
 * holds the state machine until the lane the frog is about to jump onto is free of traffic.
 */
using ZalmeNo.Model;
using ZalmeNo.Path;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace SolreTec.Frogger.Components
{
    public class GameLogic : ZalmeNo.Base.MonoBehaviourExtBind
    {
        [Bind("InitGame")]
        private void OnInit()
        {
            RoadPassObjects.InitPool();
        }
        
        /// <summary>
        /// Runs every 0.25 s. About 35% of ticks try to spawn a car, and only after the Ready state
        /// has set "IsReady".
        /// </summary>
        [ZalmeNo.Base.OnRefresh(0.25f)]
        private void TrySpawnCar()
        {
            if (!Model.GetBool("IsReady"))
            {
                return;
            }
            
            if(Random.Range(0f, 1f) < 0.65f)
            {
                return;
            }
            
            int pos = Model.GetInt("FrogJumpPosition");
            
            // The integer Random.Range excludes its upper bound, so next is one to four lanes
            // ahead. With the frog at -1 that means lanes 0 to 3.
            int next = Random.Range(pos + 1, pos + 5);

            // Lanes past the road, or lanes already holding a car, are skipped, so a tick never
            // puts a second car on one lane.
            if (next >= Model.GetInt("RoadPartCount") || jumpParts[next].Busy)
            {
                return;
            }

            RoadPassObjects.GetItem().Ride(jumpParts[next]);
        }

        /// <summary>
        /// Index -1 (before the first jump) maps to the start marker, and any index at or past
        /// RoadPartCount maps to the end marker. GameWinState sets the position to RoadPartCount,
        /// so the final jump lands on EndPart.
        /// </summary>
        public RectTransform GetMarkerOfPart(int index)
        {
            if (index < 0)
            {
                return StartPart.marker;
            }

            if (index >= Model.GetInt("RoadPartCount"))
            {
                return EndPart.marker;
            }

            return jumpParts[index].marker;
        }
        
        [Bind("RestartGame")]
        private void OnGameRestart()
        {
            for (var i = 0; i < jumpParts.Length; i++)
            {
                // Entries beyond RoadPartCount are hidden for this round.
                jumpParts[i].gameObject.SetActive(i < Model.GetInt("RoadPartCount"));
            }            
            
            Path?.StopPath();

            SetKfs();
            JumpReset();
            ScrollScreenToPos();
        }

        [Bind("SpawnMoped")]
        private void OnSpawnMoped(ulong value)
        {
            BonusMoped.Reset();
            // The moped rides on the lane just ahead of the frog and carries the prize increase
            // that JumpState passes in as value.
            BonusMoped.BonusRide(jumpParts[Model.GetInt("FrogJumpPosition") + 1], value);
        }

        [Bind("AwaitJump")]
        private void OnAwaitJump()
        {
            // BetAwait has already advanced the position, so pos is the lane the frog is about to
            // jump onto.
            int pos = Model.GetInt("FrogJumpPosition");

            // Past the last lane the target is the end marker, which has no traffic, so the jump
            // is released at once.
            if (pos >= Model.GetInt("RoadPartCount"))
            {
                Fsm.Invoke("SendJumpEvent");
                return;
            }
            
            var part = jumpParts[pos];
            
            if (!part.Busy)
            {
                Fsm.Invoke("SendJumpEvent");
                return;
            }

            // While a car occupies the target lane, Busy is watched every frame. The first false
            // value releases the jump and clears the subscription, so the jump is released only
            // once.
            part.ObserveEveryValueChanged(x => x.Busy).Subscribe(x =>
            {
                if (!x)
                {
                    Fsm.Invoke("SendJumpEvent");
                    disposables.Clear();
                }
            }).AddTo(disposables);
        }

        [Bind("FrogJump")]
        private void ScrollScreenToPos()
        {
            var startScroll = Rect.verticalNormalizedPosition;
            // Normalized scroll target. With RoadPartCount 10 and position 3, it is (3 + 0.5) / 10
            // = 0.35. Position -1 gives -0.05.
            var endScroll = (Model.GetFloat("FrogJumpPosition") + 0.5f) / Model.GetFloat("RoadPartCount");
            
            Path?.StopPath();
            Path = EasingPath.EasingCircEaseOut(CPath.Create(), 0.6f, 0, 1, t =>
            {
                Rect.verticalNormalizedPosition = Mathf.Lerp(startScroll, endScroll, t);
            });
        }

        [Bind("BetWin")]
        private void OnBetWin()
        {
            // After the final jump the position equals RoadPartCount, which may be past the array,
            // so the highlight is skipped in that case.
            if (Model.GetInt("FrogJumpPosition") < jumpParts.Length)
                jumpParts[Model.GetInt("FrogJumpPosition")].OnWin();
        }

        [Bind("GameLost")]
        private void OnFail()
        {
            // On a loss a car is sent down the frog's current lane with true passed to Ride,
            // unlike the random spawns.
            RoadPassObjects.GetItem().Ride(jumpParts[Model.GetInt("FrogJumpPosition")], true);
        }

        [Bind("TakeMoney")]
        private void OnTake()
        {
            int pos = Model.GetInt("FrogJumpPosition");
            
            // No lane highlight or coin burst while the frog is still at the start (-1) or on the
            // end marker.
            if(pos < 0 || pos >= Model.GetInt("RoadPartCount"))
                return;
            
            jumpParts[pos].OnCashout();
            WinCoins.transform.position = jumpParts[pos].marker.position;
            WinCoins.Play();
        }

        [Bind("GameWon")]
        private void OnGameWon()
        {
            foreach (var sys in BigWinCoins)
            {
                sys.Play(); 
            }
        }

        public void JumpReset()
        {
            foreach (var part in jumpParts)
            {
                part.Reset();
            }

            // Re-marks lanes 0 through the current position, inclusive, as won. At -1 the loop
            // runs zero times; at 2 it marks lanes 0, 1 and 2.
            for(int i = 0; i < Model.GetInt("FrogJumpPosition") + 1; i++)
            {
                jumpParts[i].OnWin();
            }
        }

        public void SetKfs()
        {
            // Without "KfValues" in the model the lanes keep their existing values. Otherwise lane
            // i receives kfs[i] for each active lane.
            if (Model.TryGetValue("KfValues", out var obj))
            {
                ulong[] kfs = obj as ulong[];
                
                for (int i = 0; i < Model.GetInt("RoadPartCount"); i++)
                {
                    jumpParts[i].SetValue(kfs[i]);
                }
            }
        }

        public JumpPartSimple StartPart;
        public JumpPartSimple EndPart;
        public RectTransform WorldObj;
        [Space(5f)] public GameplayScroll Rect;
        public RoadPart[] jumpParts;
        
        [Space(5f)]
        public RoadObjsPool RoadPassObjects;
        
        [Space(5f)]
        public RoadPassAnimation BonusMoped;
        
        public ParticleSystem WinCoins;
        public ParticleSystem[] BigWinCoins;

        /// <summary>
        /// Holds the Busy subscription made in OnAwaitJump. Clear disposes it once the lane is
        /// free.
        /// </summary>
        private CompositeDisposable disposables = new CompositeDisposable();
    }
}
