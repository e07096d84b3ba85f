/*
 * Moves a UI balloon up and down and sets its animator triggers in response to game events. Start
 * subscribes four handlers and OnDestroy removes the same four. On StartFly the balloon eases from
 * GroundY to StartY over one second, and OnMidFly then starts an endless drift between FlyYMin and
 * FlyYMax. Restart and loss stop both the inherited Path and every coroutine first, so only one
 * mover writes the y position at a time.
 */
using System.Collections;
using ZalmeNo.Base;
using ZalmeNo.Path;
using UnityEngine;


namespace SolreTec.Cappadocia
{
    public class AerostatAnimations : MonoBehaviourLight
    {
        public RectTransform tr;
        public Animator Anima;

        [Space(5f)]
        public float GroundY;
        public float StartY;

        [Space(5f)]
        public float FlyYMin;
        public float FlyYMax;
        public float FlyYSpeed;

        [Space(5f)]
        public WinFlag WinFlag;
        public GameObject FlagObj;

        private Coroutine midfly;
    
        public void Start()
        {
            Model.EventManager.AddAction("StartFly", OnStartFly);
            Model.EventManager.AddAction("RestartGame", OnRestart);
            Model.EventManager.AddAction("TakeMoney", OnCashout);
            Model.EventManager.AddAction("GameLost", OnLost);
        }

        public void OnDestroy()
        {
            Model.EventManager.RemoveAction("StartFly", OnStartFly);
            Model.EventManager.RemoveAction("RestartGame", OnRestart);
            Model.EventManager.RemoveAction("TakeMoney", OnCashout);
            Model.EventManager.RemoveAction("GameLost", OnLost);
        }

        public void OnRestart()
        {
            Anima.SetTrigger("Reset");
            StopAllCoroutines();
            Path?.StopPath();
            // Puts the balloon back at x 0 and GroundY, undoing any drift or fall left from the
            // previous round.
            tr.anchoredPosition = new Vector2(0, GroundY);
            FlagObj.SetActive(true);
            WinFlag.gameObject.SetActive(false);
        }

        public void OnStartFly()
        {
            Anima.SetTrigger("Start");
            Path?.StopPath();
            // OnMidFly is attached to this climb path as its follow-up action, which hands control
            // to the drift coroutine.
            Path = EasingPath.EasingLinear(CPath.Create(), 1f, GroundY, StartY, y =>
            {
                tr.anchoredPosition = new Vector2(tr.anchoredPosition.x, y);
            }).Action(OnMidFly);
        }

        public void OnCashout()
        {
            FlagObj.SetActive(false);
            WinFlag.gameObject.SetActive(true);
            WinFlag.Animate();
            Anima.SetTrigger("Cashout");
        }

        public void OnLost()
        {
            Anima.SetTrigger("Lost");
            StopAllCoroutines();
            Path?.StopPath();
            // Starts from the current y, so the 0.2 second drop to 0 begins wherever the drift
            // left the balloon.
            Path = EasingPath.EasingLinear(CPath.Create(), 0.2f, tr.anchoredPosition.y, 0f, y =>
            {
                tr.anchoredPosition = new Vector2(tr.anchoredPosition.x, y);
            });
        }


        public void OnMidFly()
        {
            // Stops the climb path and any earlier drift coroutine before starting a new one.
            Path?.StopPath();
            StopAllCoroutines();
            midfly = StartCoroutine(MidFlyCoroutine());
        }

        private IEnumerator MidFlyCoroutine()
        {
            while(true)
            {
                float from = tr.anchoredPosition.y;
                float to = Random.Range(FlyYMin, FlyYMax);
                // Duration is distance over speed, so drift speed stays constant whatever the leg
                // length; for example, going from 200 to 350 at FlyYSpeed 50 takes 3 seconds.
                float time = Mathf.Abs(to - from) / FlyYSpeed;

                float t = 0f;
                // t can pass 1 on the last frame, but Mathf.Lerp clamps its factor, so the leg
                // ends exactly at the target.
                while (t <= 1f)
                {
                    t += Time.deltaTime / time;
                    // Smootherstep 6t^5 - 15t^4 + 10t^3 gives zero speed at both ends of each leg;
                    // at t = 0.5 it gives 0.5.
                    float y = t * t * t * (t * (6f * t - 15f) + 10f);
                    tr.anchoredPosition = new Vector2(tr.anchoredPosition.x, Mathf.Lerp(from, to, y));
                    yield return null;
                }
            }
        }

    }
}
