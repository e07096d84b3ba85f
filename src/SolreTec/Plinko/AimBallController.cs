/*
 * Sweeps an aim ball back and forth across this object's rect while varying its spin, and reports
 * which start nail a drop should begin from. Start builds a looping path of four steps: set the
 * direction flag and choose a random target spin, ease from the right corner to the left, then do
 * the same back to the right. Update turns BallObj by RotationSpeed every frame, so spin set by
 * the path shows even between sweeps. DropBall reads the toRight flag and the ball's current x, so
 * its answer depends on where the sweep is at the moment of the call.
 */
using ZalmeNo.Base;
using ZalmeNo.Path;
using UnityEngine;
using UnityEngine.UI;

namespace SolreTec.Plinko
{
    public class AimBallController : MonoBehaviourLight
    {
        public Nail[] StartNails;
        public Transform BallObj;
        public CanvasGroup Alpha;

        private CPath BallAnima;
        private bool toRight = false;

        [Space(5)] 
        public float RotationSpeed;
        private float targetRotationSpeed;
        private float startRotationSpeed;

        private RectTransform rect;

        /// <summary>
        /// Passed as the first argument of both sweep easings; it is read only in Start, so
        /// changing it later does not alter the running path.
        /// </summary>
        public float SideSpeed = 1.3f;

        public float rotationSpeedMax = 5f;
        public void Start()
        {
            //target position is based on rect
            Vector3[] v = new Vector3[4];
            rect = GetComponent<RectTransform>();
            // Unity orders world corners bottom-left, top-left, top-right, bottom-right, so the
            // ball travels the line between the bottom-left and top-right corners, which is
            // horizontal only for a flat rect.
            rect.GetWorldCorners(v);

            Vector3 leftPos = v[0];
            Vector3 rightPos = v[2];

            Path = CPath.Create()
                .Action(()=>
                {
                    toRight = false;
                    startRotationSpeed = RotationSpeed;
                    // Random.Range on floats can return either sign, so the spin can reverse
                    // during a sweep; the next easing blends from the current speed to this
                    // target.
                    targetRotationSpeed = Random.Range(-rotationSpeedMax, rotationSpeedMax);
                })
                //Movement
                .EasingLinear(SideSpeed, 0, 1f, t =>
                {
                    BallObj.transform.position = Vector3.Lerp(rightPos, leftPos, t);
                    
                    RotationSpeed = Mathf.Lerp(startRotationSpeed, targetRotationSpeed, t);
                }).Action(()=>
                {
                        toRight = true;
                        startRotationSpeed = RotationSpeed;
                        targetRotationSpeed = Random.Range(-rotationSpeedMax, rotationSpeedMax);
                })
                .EasingLinear(SideSpeed, 0, 1f, t =>
                {
                    BallObj.transform.position = Vector3.Lerp(leftPos, rightPos, t);
                    RotationSpeed = Mathf.Lerp(startRotationSpeed, targetRotationSpeed, t);
                });
            Path.Loop = true;
        }

        public Nail DropBall()
        {
            // Stops any earlier fade still running so two easings do not both write Alpha.alpha.
            BallAnima?.StopPath();
            BallAnima = CreateNewPath(false)
                .EasingCircEaseOut(0.8f, 0f, 1f, t => { Alpha.alpha = t; });
            
            Nail returnedNail = null;
            // Moving right, the scan takes the first nail whose x is past the ball; this is the
            // nearest one ahead only if StartNails is ordered by ascending x. With nails at x 0,
            // 10, 20 and the ball at 12, moving right gives 20 and moving left gives 10.
            if (toRight)
            {
                for (int i = 0; i < StartNails.Length; i++)
                {
                    if (StartNails[i].transform.position.x > BallObj.transform.position.x)
                    {
                        returnedNail = StartNails[i];
                        break;
                    }
                }
            }
            else
            {
                for (int i = StartNails.Length - 1; i >= 0; i--)
                {
                    if (StartNails[i].transform.position.x < BallObj.transform.position.x)
                    {
                        returnedNail = StartNails[i];
                        break;
                    }
                }
            }

            // The ball has passed the last nail in its direction of travel, so a random nail is
            // used; StartNails must not be empty, since this indexes into it.
            if (returnedNail == null)
            {
                returnedNail = StartNails[Random.Range(0, StartNails.Length)];
            }

            return returnedNail;
        }

        protected override void Update()
        {
            base.Update();
            if (RotationSpeed != 0)
            {
                // RotationSpeed is scaled by 100 degrees per second, so a speed of 5 turns the
                // ball 500 degrees each second.
                BallObj.rotation = Quaternion.Euler(0, 0, BallObj.eulerAngles.z + (RotationSpeed * 100 * Time.deltaTime));
            }
        }
    }
}
