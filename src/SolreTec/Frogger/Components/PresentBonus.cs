/*
 * Shows a bonus amount on screen. On each RoadPresent event, which RoadPassAnimation.BonusRide
 * raises, it moves to the given position, writes the formatted value and triggers the Play
 * animation. StartPS plays the particles and raises SyncBalance.
 */
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using ZalmeNo.Path;
using ZalmeNo.Text;
using TMPro;
using UnityEngine;

namespace SolreTec.Frogger.Components
{
    public class PresentBonus : MonoBehaviourLight
    {
        public Animator Anima; //"Play"
        public TMP_Text Amount;
        public ParticleSystem Particles;

        void Start()
        {
            // Added in Start and removed in OnDestroy with the same type arguments and handler, so
            // a destroyed object gets no more calls.
            Model.EventManager.AddAction< Vector3, ulong>("RoadPresent", Animate);
        }

        void OnDestroy()
        {
            Model.EventManager.RemoveAction<Vector3,ulong>("RoadPresent", Animate);
        }

        public void Animate(Vector3 pos, ulong value)
        {
            transform.position = pos;
            Amount.text = GameUtils.FormatValue(value);
            Anima.SetTrigger("Play");
        }

        public void StartPS()
        {
            Particles.Play();

            Model.EventManager.Invoke("SyncBalance");          
        }
    }
}
