/*
 * Drives a balloon game's Animator from model events: restart, bet win, bet loss, cash-out and big
 * win each pick a clip whose name is built from the "BalloonLVL" stage. Animation events call the
 * A_ methods. These retarget the tube's end point, drop the tube to the floor along an eased path,
 * or trigger the boom effect. A big win sets a flag that keeps a later TakeMoney from replaying
 * the cash-out clip until the next restart.
 */
using ZalmeNo.Base;
using ZalmeNo.Model;
using ZalmeNo.Path;
using UnityEngine;

namespace SolreTec.Balloon
{
    public class BalloonAnimations : MonoBehaviourExtBind
    {
        public BalloonTubePoints TubeSource;
        public Animator Anima;
        public BoomAnimation Boom;

        [Space(5.0f)]
        
        public RectTransform FloorPoint;
        public RectTransform TubeFailPoint;
        public RectTransform[] TubeEndPoints;

        /// <summary>
        /// Set by the big-win event so that a later TakeMoney skips the cash-out clip; cleared on
        /// restart.
        /// </summary>
        private bool win;
        
        [Bind("RestartGame")]
        void OnRestartGame()
        {
            win = false;
            
            // A negative level means no stage yet, so the initial clip plays; otherwise the win
            // clip of the stored stage plays again, putting the balloon back at that stage.
            if (Model.GetInt("BalloonLVL") < 0)
            {
                Anima.Play("Init");
            }
            else
            {
                PlayWin(Model.GetInt("BalloonLVL"));
            }
            // Reattaches the tube to the first end point, undoing any retarget to TubeFailPoint
            // from a previous loss.
            TubeSource.EndPoint = TubeEndPoints[0];

            var scale = 1f; 
            if (Model.TryGetValue("PlayerCamera", out object obj))
            {
                var cam = (obj as Camera);
                var width = cam.rect.width;
                // Shrinks the view for narrow camera viewports, because InverseLerp clamps: width
                // 0.14 or less gives 0.7, and 0.2 or more keeps 1; for example, 0.17 gives
                // progress 0.5 and scale 0.85.
                if(width < 0.2f)
                {
                    var progress = Mathf.InverseLerp(0.14f, 0.2f, width);
                    scale = Mathf.Lerp(0.7f, 1f, progress);
                }
            }
            
            transform.localScale = new Vector3(scale, scale, scale);
        }
         
        [Bind("BetWin")]
        void EventWin()
        {
            PlayWin(Model.GetInt("BalloonLVL"));
        }

        [Bind("BetLose")]
        void EventLose()
        {
            PlayLose(Model.GetInt("BalloonLVL"));
        }

        [Bind("TakeMoney")]
        void EventCashout()
        {
            if (win) return;
            PlayCashout(Model.GetInt("BalloonLVL"));
        }

        [Bind("BigWinBalloonEvent")]
        void EventLastWin()
        {
            win = true;
            PlayCashout(Model.GetInt("BalloonLVL"));
        }


        public void PlayWin(int stage)
        {
            // Clip names count from one: stage 0 plays "B1-2W" and stage 2 plays "B3-4W".
            Anima.Play($"B{stage+1}-{stage+2}W");
        }
        
        public void PlayLose(int stage)
        {
            Anima.Play($"B{stage+1}-{stage+2}L");
        }

        public void PlayCashout(int stage)
        {
            // The stage is capped at BalloonMaxLVL before the name is built; with max 5 and stage
            // 7 the clip is "B7C".
            if (stage > Model.GetInt("BalloonMaxLVL"))
                stage = Model.GetInt("BalloonMaxLVL");
            
            Anima.Play($"B{stage+2}C");
        }

        public void A_SwitchEndPoint(int pointID)
        {
            TubeSource.EndPoint = TubeEndPoints[pointID];
        }

        public void A_LoseTubeAnimation()
        {
            Path?.StopPath();
            
            // The position is captured before EndPoint is switched, so the fail point starts where
            // the tube ended and the tube does not jump.
            var startPos = TubeSource.EndPoint.position;
            TubeFailPoint.position = startPos;
            TubeSource.EndPoint = TubeFailPoint;
            
            // Eases the fail point from that start to FloorPoint over 0.4 seconds; the running
            // path was stopped first so two drops never compete.
            Path = EasingPath.EasingCircEaseIn(
                    CPath.Create(), 0.4f, 0f, 1f, (float t) =>
                    {
                        TubeFailPoint.position = Vector3.Lerp(startPos, FloorPoint.position, t);
                    });
        }

        public void A_LoseBoomAnimation(int pointID)
        {
            Boom.MakeBoom();
        }
    }
}
