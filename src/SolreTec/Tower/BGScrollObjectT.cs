/*
 * Moves each spawned background object every frame by its drift and spin, scaled by its depth
 * multiplier, and deactivates it once it leaves the range its layer measured.
 */
using UnityEngine;

namespace SolreTec.Tower
{
    public class BGScrollObjectT : ZalmeNo.Base.MonoBehaviourLight
    {
        public Vector2 InitRect;
        public BGObjectsLayerT Layer;
        public Vector2 SelfSpeed;
        public float DistanceMultiplier = 1;
        public float RotationSpeed;

		protected override void Update()
		{
            base.Update();

            // Drift is per second in local space: SelfSpeed (-40, 10) at multiplier 1.5 moves
            // (-60, 15) units per second.
            Vector2 mov = DistanceMultiplier * Time.deltaTime * SelfSpeed;
            Quaternion rot = Quaternion.Euler(0, 0, transform.eulerAngles.z + RotationSpeed * Time.deltaTime);
            transform.SetLocalPositionAndRotation(transform.localPosition + (Vector3)mov, rot);

            if (IsOutOfContainer()) gameObject.SetActive(false);
		}

		public void SetScale(float scale)
        {
            // Scales from InitRect rather than the current size, so repeated calls don't compound:
            // InitRect (100, 50) at 0.75 gives (75, 37.5).
            GetComponent<RectTransform>().sizeDelta = this.InitRect * scale;
        }

        bool IsOutOfContainer()
        {
            return Vector2.Distance(transform.position, Layer.TargetParent.position) > Layer.MaxDistance;
        }
    }
}
