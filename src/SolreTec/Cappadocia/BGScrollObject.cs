/*
 * Moves one background item each frame by its own speed plus a scroll speed read from the model,
 * both scaled by DistanceMultiplier. It also spins the item around Z. Once the item is farther
 * than the layer's MaxDistance from the layer's centre, it is deactivated.
 */
using ZalmeNo.Base;
using SolreTec.Cappadocia.States;
using UnityEngine;
using UnityEngine.UI;

namespace SolreTec.Cappadocia
{
    public class BGScrollObject : MonoBehaviourLight
    {
        public Vector2      InitRect;
        public BGObjectsLayer     Layer;
        public Vector2      SelfSpeed;
        public float        RotationSpeed;
        public float DistanceMultiplier = 1f;
        
        protected override void Update()
        {
            base.Update();
            
            // BGScrollSpeed is subtracted from Y; with SelfSpeed.y 0, scroll 100, multiplier 0.5
            // and a 0.02 second frame, the item moves -1 in Y.
            var delta = new Vector3(SelfSpeed.x * DistanceMultiplier * Time.deltaTime, (SelfSpeed.y + (-Model.GetFloat("BGScrollSpeed"))) * DistanceMultiplier * Time.deltaTime, 0);
            var rotation = Quaternion.Euler(0, 0, transform.eulerAngles.z + RotationSpeed * Time.deltaTime);
            
            transform.SetLocalPositionAndRotation(transform.localPosition + delta, rotation);

            if (IsOutOfContainer())
                gameObject.SetActive(false);
        }

        public void SetScale(float scale)
        {
            // Sizes from the stored InitRect, so repeated calls don't compound: InitRect (100,50)
            // at scale 0.5 gives (50,25).
            GetComponent<RectTransform>().sizeDelta = InitRect * scale;
        }
        
        private bool IsOutOfContainer()
        {
            // Compares world positions as Vector2, so Z is ignored.
            return Vector2.Distance(transform.position, Layer.transform.position) > Layer.MaxDistance;
        }
    }
}
