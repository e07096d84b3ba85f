/*
 * Keeps a UI line renderer's points in step with two RectTransforms every frame, in edit mode as
 * well as play mode. The start and end are converted from world space into screen pixels measured
 * from the screen centre. The fixed MidPoints sit between them unchanged.
 */
using Coffee.UIExtensions;
using ZalmeNo.Base;
using ZalmeNo.Model;
using ZalmeNo.Settings;
using UnityEngine;

namespace SolreTec.Balloon
{
    [RequireComponent(typeof(UILineRenderer)), ExecuteAlways]
    public class BalloonTubePoints : MonoBehaviourLight
    {

        public UILineRenderer target;

        public RectTransform StartPoint;
        public RectTransform EndPoint;

        /// <summary>
        /// Used as given, already in centre-relative pixels; they are not converted.
        /// </summary>
        public Vector2[] MidPoints = new Vector2[0];

        Vector2[] pos = new Vector2[0];

        Camera _cam;
        Camera cam
        {
            get
            {
                // Prefers MiniGamesController's camera and falls back to Camera.main; Unity's bool
                // check treats a destroyed camera as missing, so it is looked up again.
                if(!_cam) _cam = MiniGamesController.MainCamera;
                if (!_cam) _cam = Camera.main;
                return _cam;
            }
        }

        protected override void Update()
        {
            base.Update();

            if(!target || !EndPoint || !StartPoint)
                return;

            // Needs MidPoints.Length + 2 entries: 3 mid points give 5, with the start at 0 and the
            // end at 4.
            pos = new Vector2[MidPoints.Length + 2]; 

            pos[0] = WorldPosToTubePoint(StartPoint.position);
            pos[pos.Length-1] = WorldPosToTubePoint(EndPoint.position);
            
            for (int i = 0; i < MidPoints.Length; i++)
            {
                pos[i+1] = MidPoints[i];
            }

            target.Points = pos;
        }

        public Vector2 WorldPosToTubePoint(Vector2 Position)
        {

            var screenPos = (Vector2)cam.WorldToScreenPoint(Position);
            // Subtracts half the scaled pixel size; on a 1920x1080 camera a point at screen
            // (960,540) becomes (0,0).
            return new Vector2(
                screenPos.x - (cam.scaledPixelWidth *  0.5f),
                screenPos.y - (cam.scaledPixelHeight * 0.5f)
                );
        }
    }
}
