/*
 * Road segment that shows a value and plays its circle and cone animations. SetValue writes the
 * value as hundredths with two decimals. OnWin triggers Win and, half a second later, sets every
 * cone's Win flag. Reset clears Busy, cancels that pending cone fall and returns the animators to
 * their start. RoadPassAnimation sets Busy while something passes over the segment.
 */
using System;
using ZalmeNo.Base;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolreTec.Frogger.Components
{
    
    public class RoadPart :JumpPartSimple
    {
        public TextMeshProUGUI[] tmpValues;
        public Animator circleAnimator;//Start, Win, Cashout
        public Animator[] coneAnimators;//false, true

        private bool _busy;
        public bool Busy{ get{ return _busy;} set{ _busy=value;}}

        public void SetValue(ulong value)
        {
            foreach (var t in tmpValues)
            {
                // The value is treated as hundredths. For example, 1234 becomes "12.34", with the
                // decimal separator taken from the current culture.
                t.text = String.Format("{0:F2}", value/100.00);
            }
        }

        public void OnCashout()
        {
            circleAnimator.SetTrigger("Cashout");
        }

        public void OnWin()
        {
            circleAnimator.SetTrigger("Win");
            // Scheduled by method name, so renaming coneFall breaks this call and the CancelInvoke
            // in Reset.
            Invoke("coneFall",0.5f);
        }

        private void coneFall()
        {
            foreach (var coneAnimator in coneAnimators)
            {
                coneAnimator.SetBool("Win",true);
            }
        }

        public void Reset()
        {
            Busy=false;
            // Cancelling stops a win scheduled before the reset from dropping the cones after it.
            CancelInvoke("coneFall");
            circleAnimator.Play("Start");
            foreach (var coneAnimator in coneAnimators)
            {
                coneAnimator.SetBool("Win",false);
            }
        }
    }
}
