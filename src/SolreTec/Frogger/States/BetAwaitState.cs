/*
 * Waits for player input between jumps. The first button sends a jump request to the server. The
 * second button raises the bet before the first jump, or asks for a cash-out after it. The double
 * button starts or stops hold-to-exit, but only before the first jump. The server response sets
 * "JumpStatus", "FrogJumpPosition", the prize values and the balance, which JumpState and
 * GameLogic read later, and then moves to AwaitJump.
 */
using System;
using SolreTec.Common.Device;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UniRx;
using UnityEngine;

namespace SolreTec.Frogger.States
{
    [State("BetAwait")]
    public class BetAwaitState : FSMPlayerState
    {
        public BetAwaitState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        /// <summary>
        /// Set when a jump request goes out, and cleared by OnError or on the next entry. While it
        /// is set, repeated presses send nothing.
        /// </summary>
        private bool reqSent = false;
        
        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("AwaitingBet");
            reqSent = false;

            // A position of -1 means no jump yet in this round, which decides between the start
            // tooltip and the mid-game one.
            if (Model.GetInt("FrogJumpPosition") == -1)
            {
                Model.EventManager.Invoke("UI_ShowStartTooltip");
            }
            else
            {
                Model.EventManager.Invoke("MidGameInputTooltip");
            }
        }
        
        [Bind("OnPlayerInputEvent")]
        private void InputReceived(ECustomInputCode input, EButtonMode mode)
        {
            switch (input)
            {
                case ECustomInputCode.DoubleButton:
                    // Once the first jump is made the player cannot leave, and the message is
                    // shown on both press and release.
                    if (Model.GetInt("FrogJumpPosition") > -1)
                    {
                        Model.EventManager.Invoke("UI_CantLeaveToLobby");
                        return;
                    }

                    if (mode == EButtonMode.Down)
                    {
                        Model.EventManager.Invoke("StartHoldExit");
                    }
                    else if (mode == EButtonMode.Up)
                    {
                        Model.EventManager.Invoke("StopHoldExit");
                    }
                    break;
                
                // Acts on button release, and only when no request is pending.
                case ECustomInputCode.FirstButton when mode == EButtonMode.Up && !reqSent:
                {
                    // The balance check applies only before the first jump; later jumps are sent
                    // without it.
                    if (Model.GetInt("FrogJumpPosition") == -1 && Model.Get<ulong>("BetValue") > Model.Get<ulong>("BalanceValue"))
                    {
                        Model.EventManager.Invoke("UI_InsufficientBalance");
                        return;
                    }
                    
                    // send jump request
                    MiniAppsGameClient.Instance.Request(new PFrogGameRequest()
                        {
                            Pull = new PFrogPull()
                            {
                                Bet = new PFrogBet()
                                {
                                    Bet = Model.Get<ulong>("BetValue"),
                                    PlaceId = (uint) PlayerIndex
                                }
                            }
                        }, null, (uint) PlayerIndex)
                        .ObserveOnMainThread()
                        .Subscribe(response =>
                        {
                            PFrogGameResponse frog = response.Frog;
                            
                            // A missing state is stored as Unspecified, which JumpState's switch
                            // sends to its default branch.
                            Model.Set("JumpStatus", frog.State?.State ?? PFrogStateStatus.Unspecified);
                            
                            if (frog.State?.State == PFrogStateStatus.Lose ||
                                frog.State?.State == PFrogStateStatus.Win)
                            {
                                // On Lose or Win the position moves one step forward from its
                                // current value. For InPlay it is taken from the server's
                                // StepCount, and with no state at all it is set to 0.
                                Model.Inc("FrogJumpPosition");
                            }
                            else if (frog.State != null)
                            {
                                Model.Set("FrogJumpPosition", (int) frog.State.StepCount);
                            }
                            else
                            {
                                Model.Set("FrogJumpPosition", 0);
                            }

                            bool balanceNow = true;
                            
                            // A change in PrizeSum during play records the increase and flags a
                            // moped for JumpState to spawn; for example, 150 after 100 gives a
                            // delta of 50. In that case, and on a win, false is passed to the
                            // balance update.
                            if (frog.State?.State == PFrogStateStatus.InPlay)
                            {
                                ulong prizeSumNow = frog.State.PrizeSum;
                                ulong prizeSumBefore = Model.Get<ulong>("PrizeSum");

                                if (prizeSumNow != prizeSumBefore)
                                {
                                    Model.Set("PrizeSumDelta", prizeSumNow - prizeSumBefore);
                                    Model.Set("PrizeSum", prizeSumNow);
                                    Model.Set("NeedToSpawnMoped", true);
                                    balanceNow = false;
                                }
                            }
                            else if (frog.State?.State == PFrogStateStatus.Win)
                            {
                                Model.Set("WinAmount", frog.State.Bet.Win);
                                balanceNow = false;
                            }

                            // Balances is indexed from 0 while PlayerIndex starts at 1.
                            ServerToClient.Upd_Balance(response.Balances[PlayerIndex - 1], balanceNow);
                            
                            Parent.Change("AwaitJump");
                        }, OnError);

                    Model.EventManager.Invoke("UI_HideAllTooltips");;
                    reqSent = true;
                    break;
                }
                
                case ECustomInputCode.SecondButton when mode == EButtonMode.Up:
                    // Before the first jump this cycles the bet index. After it, it requests a
                    // cash-out unless a jump request is still pending.
                    if (Model.GetInt("FrogJumpPosition") == -1)
                    {
                        Model.Inc("BetArrayIndex");
                    }
                    else if (!reqSent)
                    {
                        Parent.Change("TakeAwait");
                    }
                    break;
            }

            // Runs after the switch for every input and mode. Scrolling up before the first jump
            // sets the highest bet index directly.
            if (Model.GetInt("FrogJumpPosition") == -1 && input == ECustomInputCode.ScrollMoveUp)
            {
                Model.Set("BetArrayIndex", Model.Get("MaxBetIndex"));
            }
        }

        /// <summary>
        /// A failed request clears reqSent so the player can press again, and the state stays
        /// BetAwait.
        /// </summary>
        private void OnError(Exception err)
        {
            Log.Error("Server Request error during " + GetType().Name + ": " + err);
            reqSent = false;
        }
        
        [Bind("ExitToLobbyEvent")]
        private void ExitToLobby()
        {
            Parent.Change("ToLobby");
        }
    }
}
