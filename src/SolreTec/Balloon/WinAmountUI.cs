/*
 * Drives the win amount display's effects from events raised by the balloon states. GameWon plays
 * the big-win animation, TakeMoney hides the amount with a poof and particles, and RestartGame
 * resets them all. Handlers are added in Start and removed with the same delegates in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalmeNo.Base;
using ZalmeNo.Model;

namespace SolreTec.Balloon
{
    public class WinAmountUI : MonoBehaviourLight
    {
        [SerializeField] public GameObject TextObj;
        [SerializeField] public Image TextShadow;
        [SerializeField] public ParticleSystem Particles;
        [SerializeField] public Animator Poof;
        [SerializeField] public Animator BigWin;

        private void Start()
        {
            Model.EventManager.AddAction("TakeMoney", OnTakeMoney);
            Model.EventManager.AddAction("RestartGame", OnRestart);
            Model.EventManager.AddAction("GameWon", OnBigWin);
            Model.EventManager.AddAction<ulong>("OnWinAmountChanged", OnValueChanged);
        }
        private void OnDestroy()
        {
            Model.EventManager.RemoveAction("TakeMoney", OnTakeMoney);
            Model.EventManager.RemoveAction("RestartGame", OnRestart);
            Model.EventManager.RemoveAction("GameWon", OnBigWin);
            Model.EventManager.RemoveAction<ulong>("OnWinAmountChanged", OnValueChanged);
        }

        private void OnValueChanged(ulong val)
        {
            // The shadow shows only for a nonzero amount; OnRestart does not turn it back on, only
            // this handler does.
            TextShadow.enabled = val != 0;
        }

        private void OnBigWin()
        {
            if (BigWin)
            {
                BigWin.Play("Start");
                // Out plays 2.82 s after Start through a by-name Invoke.
                Invoke(nameof(BigWinOut), 2.82f);
            }
        }
        private void BigWinOut()
        {
            if (BigWin)
            {
                BigWin.Play("Out");
            }
        }
        private void OnTakeMoney()
        {
            // TextObj and TextShadow are used without null checks, so they must be assigned,
            // unlike the optional Poof, Particles and BigWin.
            TextObj.SetActive(false);
            TextShadow.enabled = false;
            if (Poof)
            {
                Poof.Play("Poof");
            }
            if (Particles)
            {
                Particles.Play();
            }
        }

        private void OnRestart()
        {
            TextObj.SetActive(true);
            if (BigWin){ BigWin.Play("Null"); }
            if (Poof){ Poof.Play("Null"); }
            // Clear removes particles left over from the last cash-out.
            if (Particles){ Particles.Clear(); }
            
        }
    }
}
