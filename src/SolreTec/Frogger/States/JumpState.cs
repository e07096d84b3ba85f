/*
 * Plays one jump and settles its outcome. Entering hides tooltips and fires "FrogJump", which
 * moves the frog and scrolls the view to the position BetAwait stored. After JUMP_DURATION it
 * spawns any pending moped. It then branches on "JumpStatus": Lose goes to Fail, InPlay back to
 * BetAwait, and Win to GameWin, each firing its bet event first.
 */
using SolreTec.Common.Device;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UniRx;
using UnityEngine;

namespace SolreTec.Frogger.States
{
    [State("Jump")]
    public class JumpState : FSMPlayerState
    {
        public JumpState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        private PFrogStateStatus status
        {
            get { return Model.Get<PFrogStateStatus>("JumpStatus"); }
        }

        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("UI_HideAllTooltips");
            Model.EventManager.Invoke("FrogJump");
        }

        [One(GD_Values.JUMP_DURATION)]
        private void OnJumpOver()
        {
            if (Model.GetBool("NeedToSpawnMoped"))
            {
                // The delta was stored by BetAwait together with the flag. Clearing the flag stops
                // a later jump from spawning the same moped again.
                Model.EventManager.Invoke("SpawnMoped", Model.Get("PrizeSumDelta"));
                Model.Set("NeedToSpawnMoped", false);
            }
            
            switch (status)
            {
                case PFrogStateStatus.Lose:
                    Model.EventManager.Invoke("BetLose");
                    Parent.Change("Fail");
                    // A lost round pays nothing.
                    Model.Set("WinAmount", 0ul);
                    break;
                
                case PFrogStateStatus.InPlay:
                    Model.EventManager.Invoke("BetWin");
                    Parent.Change("BetAwait");
                    break;
                
                case PFrogStateStatus.Win:
                    Model.EventManager.Invoke("BetWin");
                    Parent.Change("GameWin");
                    break;
                
                default:
                    // Unspecified and any other status only log an error, and the machine stays in
                    // Jump.
                    Log.Error($"GD_Values.JumpStatus is not set into IN_PLAY or LOSE.\nState is: {status.ToString()}");
                    break;
            }
        }

        private void OnError(System.Exception err)
        {
            Log.Error("Server Request error during " + GetType().Name + ": " + err);
        }
    }
}
