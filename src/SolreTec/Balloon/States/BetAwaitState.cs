/*
 * Waits for a seat's next move in a balloon round and turns button input into a server pull, a bet
 * change, a cash-out or a lobby exit. A BalloonLVL of -1 means no round is running. It decides the
 * start tooltip, the balance check, bet selection, and whether leaving or cashing out is allowed.
 * A pull response sets JumpStatus, BalloonLVL and WinAmount before the seat moves to Inflate,
 * which reads JumpStatus. reqSent blocks a second pull or a cash-out while a pull is outstanding.
 */
using System;
using SolreTec.Common.Device;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using SolreTec.MiniAppsCommon;
using UniRx;
using SolreTec.MiniAppsCommon.Client;

namespace SolreTec.Balloon.States
{
    [State("BetAwait", false)]
    public class BetAwaitState : FSMPlayerState
    {
        /// <summary>
        /// True from the moment a pull is subscribed until Enter, OnError or an unrecognised status
        /// clears it.
        /// </summary>
        private bool reqSent;

        public BetAwaitState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }
        

        /// <summary>
        /// Clearing reqSent here matters because a successful pull leaves it true when the seat
        /// moves to Inflate and later comes back.
        /// </summary>
        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("LoadScreenOut");
            Model.EventManager.Invoke("AwaitingBet");
            reqSent = false;
            if(Model.GetInt("BalloonLVL")==-1)
                Model.EventManager.Invoke("UI_ShowStartTooltip");
            else
                Model.EventManager.Invoke("MidGameInputTooltip");
        }

        [Bind("OnPlayerInputEvent")]
        private void InputReceived(ECustomInputCode input, EButtonMode mode)
        {
            if (input == ECustomInputCode.DoubleButton)
            {
                // With a round running the seat cannot leave, and returning skips the hold-exit
                // handling below.
                if (Model.GetInt("BalloonLVL") > -1)
                {
                    Model.EventManager.Invoke("UI_CantLeaveToLobby");
                    return;
                }
                
                if (mode == EButtonMode.Down)
                    Model.EventManager.Invoke("StartHoldExit");
                else if (mode == EButtonMode.Up)
                    Model.EventManager.Invoke("StopHoldExit");
            }

            if (input == ECustomInputCode.FirstButton && mode == EButtonMode.Up)
            {
                if (!reqSent)
                {
                    // The balance check applies only to the first pull of a round, at level -1;
                    // for example BetValue 500 against BalanceValue 300 shows
                    // UI_InsufficientBalance and sends nothing.
                    if (Model.GetInt("BalloonLVL") == -1 && Model.Get<ulong>("BetValue") > Model.Get<ulong>("BalanceValue"))
                    {
                        Model.EventManager.Invoke("UI_InsufficientBalance");
                        return;
                    }
                    
                    // The response is observed on the main thread, so the model writes and the
                    // state change in the callback happen there.
                    MiniAppsGameClient.Instance.Request(new PBalloonGameRequest
                    {
                        Pull = new PBalloonPull
                        {
                            Bet = new PBalloonBet
                            {
                                Bet = Model.Get<ulong>("BetValue"),
                                PlaceId = (uint)PlayerIndex 
                            }
                            
                        }
                    }, null, (uint) PlayerIndex)
                    .ObserveOnMainThread()
                    .Subscribe(response =>
                    {
                        var balloonResponse = response.Balloon;
                        // Balances is read at PlayerIndex - 1, so PlayerIndex 1 takes the first
                        // entry.
                        ServerToClient.Upd_Balance(response.Balances[PlayerIndex - 1], false);

                        Model.Set("JumpStatus", balloonResponse.State?.State ?? PBalloonStateStatus.Unspecified);

                        // A Win or Lose status raises the level by one from its current value; any
                        // other status takes the server's StepCount, or 0 when no state came back.
                        if (balloonResponse.State?.State == PBalloonStateStatus.Lose || balloonResponse.State?.State == PBalloonStateStatus.Win)
                            Model.Inc("BalloonLVL");
                        else
                        {
                            if (balloonResponse.State != null)
                                Model.Set("BalloonLVL", (int) balloonResponse.State.StepCount);
                            else
                                Model.Set("BalloonLVL", 0);
                        }

                        switch(balloonResponse.State?.State)
                        {
                            case PBalloonStateStatus.InPlay:
                                ulong[] kfs = Model.Get<ulong[]>("KfValues");
                                // Kf values are scaled by 100, and the level set above is the
                                // index: BetValue 500 with kfs[2] = 150 at level 2 gives 500 * 150
                                // / 100 = 750.
                                ulong winAmount = Model.Get<ulong>("BetValue") * kfs[Model.GetInt("BalloonLVL")] / 100;
                                Model.Set("WinAmount", winAmount);
                                break;
                            case PBalloonStateStatus.Lose:
                                Model.Set("WinAmount", (ulong)0);
                                break;
                            case PBalloonStateStatus.Win:
                                Model.Set("WinAmount", balloonResponse.State.Bet.Win);
                                break;
                            // An unknown or missing status stays in BetAwait and clears reqSent so
                            // the pull can be sent again.
                            default:
                                Log.Error("Balloon game state is not set to IN_PLAY, WIN or LOSE");
                                reqSent = false;
                                return;
                        }

                        Parent.Change("Inflate");
                    }, OnError);
                    // Set once the pull is subscribed; on success it stays true until Enter runs
                    // again.
                    reqSent = true;
                }
            }

            if (input == ECustomInputCode.SecondButton && mode == EButtonMode.Up)
            {
                // Before a round the second button steps BetArrayIndex; during one it starts a
                // cash-out, unless a pull is still outstanding.
                if (Model.GetInt("BalloonLVL") == -1)
                {
                    Model.Inc("BetArrayIndex");
                }
                else
                {
                    if (!reqSent)
                    {
                        Parent.Change("TakeAwait");
                    }
                }
            }

            // Before a round, scrolling up jumps the bet index straight to MaxBetIndex.
            if (Model.GetInt("BalloonLVL") == -1 && input == ECustomInputCode.ScrollMoveUp)
            { 
                Model.Set("BetArrayIndex", Model.Get("MaxBetIndex"));
            }
            
        }

        /// <summary>
        /// Clearing reqSent lets the player press the first button again after a failed pull.
        /// </summary>
        private void OnError(Exception err)
        {
            Log.Error("Server Request error during " + GetType().Name + ": " + err);
            reqSent = false;
        }
        
        /// <summary>
        /// The change to ToLobby happens here without any BalloonLVL check.
        /// </summary>
        [Bind("ExitToLobbyEvent")]
        private void ExitToLobby()
        {
            Parent.Change("ToLobby");
        }
    }
}
