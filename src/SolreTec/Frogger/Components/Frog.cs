/*
 * Moves and animates the frog sprite in response to game events. Each handler stops whatever
 * easing path is held in the shared Path field before it starts a new one or changes animator
 * state, so only one tween drives the container at a time. Target positions come from the
 * GameLogic instance stored in the model under "GameLogicInstance". It maps the model's
 * "FrogJumpPosition" to a marker transform.
 */
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Model;
using ZalmeNo.Path;
using UnityEngine;

namespace SolreTec.Frogger.Components
{
    public class Frog : MonoBehaviourExtBind
    {
        [Bind("RestartGame")]
        private void OnGameRestart()
        {
            Path?.StopPath();
            animator.SetBool("Dance", false);
            animator.SetBool("Dead", false);
            animator.SetTrigger("Idle");
            
            // The position is read once here and captured by the lambda, so the snap target does
            // not follow later changes to the model.
            var pos = Model.GetInt("FrogJumpPosition");
            // The position is set again on every tick of a one-unit linear path rather than once,
            // so the frog stays on the marker even if the marker moves during that time.
            Path = EasingPath.EasingLinear(CPath.Create(), 1, 0, 1, t =>
            {
                container.position = Model.Get<GameLogic>("GameLogicInstance").GetMarkerOfPart(pos).position;
            });
        }

        [Bind("FrogJump")]
        private void OnFrogJump()
        {
            animator.SetFloat("JumpSpeed", 60f / 36);

            // startPos is fixed when the jump begins, but endTr is a transform whose position is
            // read on each tick, so the frog still lands on the marker if it moves mid-jump.
            var startPos = container.position;
            var endTr = Model.Get<GameLogic>("GameLogicInstance").GetMarkerOfPart(Model.GetInt("FrogJumpPosition"));
            
            animator.SetTrigger("Jump");

            Path?.StopPath();
            Path = EasingPath.EasingCircEaseInOut(CPath.Create(), GD_Values.JUMP_DURATION, 0, 1, t =>
            {
                container.position = Vector3.Lerp(startPos, endTr.position, t);
            });
        }

        [Bind("TakeMoney")]
        private void Cashout()
        {
            // A cash-out after the win dance has begun leaves the dance running instead of
            // replacing it with the Cashout trigger.
            if (animator.GetBool("Dance"))
            {
                return;
            }
            
            Path?.StopPath();
            animator.SetTrigger("Cashout");
        }

        [Bind("GameWon")]
        private void Dance()
        {
            Path?.StopPath();
            animator.SetBool("Dance", true);
        }
        
        [Bind("KillFrogEvent")]
        private void Die()
        {
            Path?.StopPath();
            animator.SetBool("Dead", true);
        }

        public Animator animator;
        public RectTransform container;
    }
}
