/*
 * Scrolls the background rectangle downward at a speed kept in the model value "BGScrollSpeed" and
 * publishes the scrolled height as "BGHeight". Each event handler stops the current path and
 * starts a linear ramp of that speed. StartFly ramps from 0 to normal speed in 1 second, TakeMoney
 * ramps to the after-take speed in 2 seconds, and EndFly ramps to 0 in 2 seconds. Update applies
 * the current speed every frame.
 */
using ZalmeNo.Base;
using UnityEngine;
using ZalmeNo.Path;

namespace SolreTec.Cappadocia
{
    public class BGScroll : MonoBehaviourLight
    {
        public RectTransform BG;
        public float StartY = 100;

        /// <summary>
        /// The speed lives in the model rather than a field, so other components can read it and
        /// the ramps write it there each step.
        /// </summary>
        public float ScrollSpeed
        { 
            get => Model.GetFloat("BGScrollSpeed"); 
            set => Model.Set("BGScrollSpeed", value); 
        }

        public void Start()
        {
            Model.EventManager.AddAction("StartFly", OnStartScroll);
            Model.EventManager.AddAction("EndFly", OnEndScroll);
            Model.EventManager.AddAction("TakeMoney", OnTake);
            Model.EventManager.AddAction("RestartGame", OnRestart);
        }

        public void OnDestroy()
        {
            Model.EventManager.RemoveAction("StartFly", OnStartScroll);
            Model.EventManager.RemoveAction("EndFly", OnEndScroll);
            Model.EventManager.RemoveAction("TakeMoney", OnTake);
            Model.EventManager.RemoveAction("RestartGame", OnRestart);
        }

        public void OnRestart()
        {
            Path?.StopPath();
            ScrollSpeed = 0f;
            BG.anchoredPosition = new Vector2(this.BG.anchoredPosition.x, StartY);
        }
        public void OnStartScroll()
        {
            Path?.StopPath();
            Path = EasingPath.EasingLinear(CPath.Create(), 1f, 0f, GD_Values.NORMAL_SCROLL_SPEED, t =>
            {
                ScrollSpeed = t;
            });
        }

        public void OnTake()
        {
            Path?.StopPath();
            // Ramps from the current speed rather than a fixed start, so the change has no jump.
            Path = EasingPath.EasingLinear(CPath.Create(), 2f, ScrollSpeed, GD_Values.AFTERTAKE_SCROLL_SPEED, t =>
            {
                ScrollSpeed = t;
            });
        }

        public void OnEndScroll()
        {
            Path?.StopPath();
            Path = EasingPath.EasingLinear(CPath.Create(), 2f, ScrollSpeed, 0f, t =>
            {
                ScrollSpeed = t;
            });
        }


        protected override void Update()
        {
            base.Update();

            // While the speed is 0, "BGHeight" is not written, so after a restart it keeps its old
            // value until scrolling resumes.
            if (ScrollSpeed == 0f)
                return;

            // At speed 200 and a 0.016 second frame, the background moves down 3.2 units.
            BG.anchoredPosition = new Vector2(BG.anchoredPosition.x, BG.anchoredPosition.y - ScrollSpeed * Time.deltaTime);
            // The height is the negated y, so with StartY 100 it reads -100 at rest and grows as
            // the background moves down.
            Model.Set("BGHeight", -BG.anchoredPosition.y);
        }
    }
}
