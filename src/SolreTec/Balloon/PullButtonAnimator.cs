/*
 * Fires the Animator's "Press" trigger on each "InflateEvent", subscribing on Start and
 * unsubscribing on destroy so a destroyed object gets no further calls.
 */
using UnityEngine;

using ZalmeNo.Base;
using ZalmeNo.Model;

namespace SolreTec.Balloon
{
    public class PullButtonAnimator : MonoBehaviourLight
    {
        public Animator Anima;
        

        public void Start()
        {
            Model.EventManager.AddAction("InflateEvent", Pressed);
        }

        public void OnDestroy()
        {
            Model.EventManager.RemoveAction("InflateEvent", Pressed);
        }
        
        public void Pressed()
        {
            Anima.SetTrigger("Press");
        }
    }
}
