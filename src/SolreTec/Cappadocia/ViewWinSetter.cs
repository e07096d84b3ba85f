/*
 * Recomputes WinAmount as bet times shown coefficient on each "KfView" change, unless
 * "KfToWinAmount" is false; a missing flag counts as true.
 */
using ZalmeNo.Base;
using System;
using UnityEngine;


namespace SolreTec.Cappadocia
{
    public class ViewWinSetter : MonoBehaviourLight
    {
        private bool updating;

        public void Start()
        {
            Model.EventManager.AddAction("OnKfViewChanged", OnKfChanged);
        }

        public void OnDestroy()
        {
            Model.EventManager.RemoveAction("OnKfViewChanged", OnKfChanged);
        }

        public void OnKfChanged()
        {
            if (!Model.GetBool("KfToWinAmount", true))
                return;

            
            // KfView is in hundredths: a bet of 200 at 150 gives 200 * 150 * 0.01 = 300, rounded
            // by Convert.ToUInt64.
            Model.Set("WinAmount", Convert.ToUInt64(Model.Get<UInt64>("BetValue") * Model.Get<ulong>("KfView")* 0.01));
        }
    }
}
