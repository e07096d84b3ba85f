/*
 * Plays the win flag animation. It sets the text to the current win amount, places the flag at
 * FlagSource, resets its scale and then runs one chained path. The flag flies to End, fires the
 * coin effect and the win-sum display, then pulses, shrinks away and finally deactivates itself.
 */
using ZalmeNo.Base;
using ZalmeNo.Path;
using System;
using TMPro;
using UnityEngine;


namespace SolreTec.Cappadocia
{
    public class WinFlag : MonoBehaviourLight
    {
        public RectTransform       FlagSource;
        public Transform           ScaleObj;
        public RectTransform       End;
        public ParticleSystem      Coins;
        public TMP_Text            WinText;

        public void Animate()
        {
            // Stops a running animation so that calling Animate again starts over from the
            // beginning.
            Path?.StopPath();
            WinText.text = GameUtils.FormatValue(Model.Get<UInt64>("WinAmount"));

            // Captured once; later moves of FlagSource do not change the start.
            var startPos = FlagSource.position;
            transform.position = startPos;
            ScaleObj.localScale = Vector3.one;
            
            // The innermost step runs first: a 0.4 second move to End, the action, 0.15 seconds
            // growing to 1.2, 0.15 seconds back to 1, 0.5 seconds shrinking linearly to 0, a wait
            // of 2, and the object is then hidden.
            Path = EasingPath.EasingLinear(
                        EasingPath
                            .EasingCircEaseOut(
                                EasingPath.EasingCircEaseIn(
                                    EasingPath.EasingCircEaseIn(
                                        CPath.Create(), 0.4f, 0f, 1f, (float t) =>
                                        {
                                            transform.position = Vector3.Lerp(startPos, End.position, t);
                                        })
                                    .Action(() =>
                                    {
                                        Coins.Play();
                                        // Fired when the flag arrives, with the win amount read
                                        // again at that moment and 3f passed along.
                                        Model.EventManager.Invoke("UI_ShowWinSum", Model.Get<UInt64>("WinAmount"), 3f);
                                    }), 
                                0.15f, 1f, 1.2f, (float s) =>
                                {
                                    ScaleObj.localScale = new Vector3(s,s,s);
                                }), 
                            0.15f, 1.2f, 1f, (float s) =>
                            {
                                ScaleObj.localScale = new Vector3(s,s,s);
                            }), 
                    0.5f, 1f, 0f, (float s) =>
                    {
                        ScaleObj.localScale = new Vector3(s,s,s);
                    })
                .Wait(2)
                .Action(() =>
                {
                    gameObject.SetActive(false);
                });
        }
    }
}
