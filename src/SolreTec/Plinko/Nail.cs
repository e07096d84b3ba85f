/*
 * A peg on the board grid. It holds its grid position and its neighbour links in Near, flashes
 * HitImage when a ball strikes it, and gives world points on a circle of radius BallHitDistance
 * around it where a ball touches it. Angles turn about Z, counter-clockwise for positive values,
 * starting from straight up.
 */
using System.Collections;
using ZalmeNo.Path;
using UnityEngine;
using UnityEngine.UI;

namespace SolreTec.Plinko
{
    public class Nail : MonoBehaviour
    {
        public const float BallHitDistance = 20.6f; 
        public Vector2Int Position;
        public PathItem[] Near;
        public Image HitImage;

        private Coroutine HitCoroutine;

        public void Init(Vector2Int pos)
        {
            Position = pos;
        }

        public void Hit()
        {
            if (HitCoroutine != null)
            {
                StopCoroutine(HitCoroutine);
            }
            // Stops the fade in progress so a quick second hit restarts the flash from full
            // opacity.
            HitCoroutine = StartCoroutine(HitAnima(0.8f));
        }

        private IEnumerator HitAnima(float duration)
        {
            float t = 0;
            while (t <= 1f)
            {
                t += Time.deltaTime/duration;
                // Cubic ease-out; at t = 0.5 the easing value is 0.875, so alpha is already down
                // to 0.125.
                float easingValue = 1 - Mathf.Pow(1 - t, 3);

                HitImage.color = new Color(1, 1, 1, 1 - easingValue);
                yield return null;
            }

            // The last loop step can push t past 1, so alpha is set to exactly 0 at the end.
            HitImage.color = new Color(1, 1, 1, 0);
        }

        public Vector3 GetHitPos(float angle)
        {
            // The offset is taken in HitImage's local space, so that transform's scale and
            // rotation also apply; a positive angle moves the point to the left of the top, which
            // is why left positions use 0 to 35 and right positions use -35 to 0.
            Vector3 positionOffset = new Vector3(0, BallHitDistance, 0);
            return HitImage.transform.TransformPoint(
                Quaternion.AngleAxis(angle, Vector3.forward) * positionOffset);
        }

        public Vector3 GetTopHitPos()
        {
            return GetHitPos(0);
        }

        public Vector3 GetRandomRightHitPos()
        {
            return GetHitPos(UnityEngine.Random.Range(-35f, 0f));
        }

        public Vector3 GetRandomLeftHitPos()
        {
            return GetHitPos(UnityEngine.Random.Range(0f, 35f));
        }
        
        public Vector3 GetRightSideBouncePos()
        {
            return GetHitPos(UnityEngine.Random.Range(-165f, -80f));
        }

        public Vector3 GetLeftSideBouncePos()
        {
            return GetHitPos(UnityEngine.Random.Range(80f, 165f));
        }
    }
}
