/*
 * Moves an object across a road part along a path with two legs. The first leg goes from beyond
 * the part's left side to its marker, and the second from the marker to beyond the right side,
 * after which the object hides itself. At the midpoint, Ride can raise KillFrogEvent, while
 * BonusRide raises RoadPresent with its current position and value, which PresentBonus handles.
 * The road part is marked Busy during the first leg and freed when the pass ends. A RestartGame
 * event stops the path and parks the object off-screen.
 */
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Model;
using ZalmeNo.Path;
using UnityEngine;

namespace SolreTec.Frogger.Components
{
    public class RoadPassAnimation : MonoBehaviourLight
    {
        private RoadPart _targetRoad;

        void Start()
        {
            Model.EventManager.AddAction("RestartGame", Reset);
        }

        void OnDestroy()
        {
            Model.EventManager.RemoveAction("RestartGame", Reset);
        }

        public void Ride(RoadPart targetRoad, bool Kill = false)
        {
            _targetRoad = targetRoad;
            // A random factor between 0.8 and 1.1 is halved and passed to both legs, so passes
            // differ from one another.
            var speed = Random.Range(0.8f, 1.1f);
            var RoadCenter = targetRoad.marker;
            // Start and end lie 200 units beyond the part's right edge, mirrored. For example,
            // with xMax 400 and the marker at local x 0, the first leg runs from -600 to 0 and the
            // second from 0 to 600, before the marker's TransformPoint is applied.
            var Offset_X = targetRoad.GetComponent<RectTransform>().rect.xMax+200f;
            gameObject.SetActive(true);
            // Stopping the previous path stops its callbacks from moving this object, so a reused
            // item does not run two paths at once.
            Path?.StopPath();
            Path = EasingPath.EasingLinear(EasingPath.EasingLinear(CPath.Create(), speed*0.5f, 0f, 1f, (t) =>
                    {
                        // Busy is set on each step of the first leg and cleared only in the final
                        // action.
                        targetRoad.Busy = true;
                        transform.position = RoadCenter.TransformPoint(new Vector3(Mathf.Lerp(-Offset_X, RoadCenter.localPosition.x, t), RoadCenter.localPosition.y, RoadCenter.localPosition.z));
                    })
                    .Action(() =>
                    {
                        // This runs once, between the two legs, when the object reaches the
                        // marker.
                        if (Kill)
                        {
                            Model.EventManager.Invoke("KillFrogEvent");
                        }
                    }), 
                speed*0.5f, 0f, 1f,
                (t) =>
                {
                    transform.position = RoadCenter.TransformPoint(new Vector3(Mathf.Lerp(RoadCenter.localPosition.x, Offset_X, t), RoadCenter.localPosition.y, RoadCenter.localPosition.z));
                }).Action(() =>
                {
                    // At the end the road is freed and the object deactivated, which returns it to
                    // RoadObjsPool as free.
                    targetRoad.Busy=false;
                    gameObject.SetActive(false);
                });
        }
        
        public void BonusRide(RoadPart targetRoad, ulong value)
        {
            _targetRoad = targetRoad;
            var speed = Random.Range(0.8f, 1.1f);
            var RoadCenter = targetRoad.marker;
            var Offset_X = targetRoad.GetComponent<RectTransform>().rect.xMax+200f;
            gameObject.SetActive(true);
            Path?.StopPath();
            Path = EasingPath.EasingLinear(EasingPath.EasingLinear(CPath.Create(), speed*0.5f, 0f, 1f, (t) =>
                    {
                        targetRoad.Busy = true;
                        transform.position = RoadCenter.TransformPoint(new Vector3(Mathf.Lerp(-Offset_X, RoadCenter.localPosition.x, t), RoadCenter.localPosition.y, RoadCenter.localPosition.z));
                    })
                    .Action(() =>
                    {
                       // Raised once, at the marker, with the object's position at that moment and
                       // the bonus value.
                       Model.EventManager.Invoke("RoadPresent", transform.position, value);
                    }), 
                speed*0.5f, 0f, 1f,
                (t) =>
                {
                    transform.position = RoadCenter.TransformPoint(new Vector3(Mathf.Lerp(RoadCenter.localPosition.x, Offset_X, t), RoadCenter.localPosition.y, RoadCenter.localPosition.z));
                }).Action(() =>
                {
                    targetRoad.Busy=false;
                    gameObject.SetActive(false);
                });
        }
        

        public void Reset()
        {
            Path?.StopPath();
            // The object is parked far to the left before being hidden, so it never shows at its
            // old position.
            transform.position=new Vector3(-5000f,0f,0f);
            gameObject.SetActive(false);
        }
    }
}
