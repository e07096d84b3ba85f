/*
 * Waits for the player's input between floors, either before a game begins ("CurrentFloor" of -1)
 * or mid-game. The first button sends one bet request; its reply stores the game status and floor
 * and hands off to Drop. The second button changes the bet beforehand or moves to TakeAwait during
 * play. reqSent blocks repeat requests until a reply or an error arrives.
 */
using System;
using ZalmeNo;
using UnityEngine;
using SolreTec.Common.Device;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UniRx;

namespace SolreTec.Tower.States
{
	[State("BetAwait")]
	public class BetAwaitState : FSMPlayerState
	{
		private bool reqSent;

		public BetAwaitState(int playerIndex, ZalmeNo.Base.IBinderScope scope) : base(playerIndex, scope)
		{
		}

		[ZalmeNo.FSM.Enter] public void Enter()
        {
			Model.EventManager.Invoke("AwaitingBet");
			reqSent = false;
			if (Model.GetInt("CurrentFloor") == -1)
				Model.EventManager.Invoke("UI_ShowStartTooltip");
			else
				Model.EventManager.Invoke("MidGameInputTooltip");
        }

		/// <summary>
		/// The double button drives hold-to-exit only before a game; mid-game it shows a refusal.
		/// It returns either way, so nothing below runs.
		/// </summary>
		[Bind("OnPlayerInputEvent")] private void InputReceived(ECustomInputCode input, EButtonMode mode)
		{
			if(input == ECustomInputCode.DoubleButton)
			{
				if (Model.GetInt("CurrentFloor") > -1)
					Model.EventManager.Invoke("UI_CantLeaveToLobby");
				else if (mode == EButtonMode.Down)
					Model.EventManager.Invoke("StartHoldExit");
				else if (mode == EButtonMode.Up)
					Model.EventManager.Invoke("StopHoldExit");

				return;
			}

			if (input == ECustomInputCode.FirstButton && mode == EButtonMode.Up && !reqSent)
			{
				// The balance is checked only for the opening bet.
				if (Model.GetInt("CurrentFloor") == -1 && Model.Get<ulong>("BetValue") > Model.Get<ulong>("BalanceValue"))
				{
					Model.EventManager.Invoke("UI_InsufficientBalance");
					return;
				}

				MiniAppsGameClient.Instance.Request(new PTowerGameRequest
				{
					Pull = new PTowerPull
					{
						Bet = new PTowerBet
						{
							Bet = Model.Get<ulong>("BetValue"),
							PlaceId = (uint)PlayerIndex
						}
					}
				}, null, (uint)PlayerIndex).ObserveOnMainThread().Subscribe(response =>
				{
					var towerResponse = response.Tower;
					// A null State is stored as Unspecified, which Drop treats as an error.
					Model.Set("TGameStatus", towerResponse.State?.State ?? PTowerStateStatus.Unspecified);
					// On a final Lose or Win the floor advances by one; otherwise the server's
					// StepCount is used, and with no state the floor becomes 0.
					if (towerResponse.State?.State == PTowerStateStatus.Lose || towerResponse.State?.State == PTowerStateStatus.Win)
						Model.Inc("CurrentFloor");
					else if (towerResponse.State != null)
						Model.Set("CurrentFloor", (int)towerResponse.State.StepCount);
					else
						Model.Set("CurrentFloor", 0);

					var showBanner = true;
					// A win stores the payout and suppresses the balance banner.
					if (towerResponse.State?.State == PTowerStateStatus.Win)
					{
						Model.Set("WinAmount", towerResponse.State.Bet.Win);
						showBanner = false;
					}
					// Balances is indexed by PlayerIndex - 1, so player indexes start at 1.
					ServerToClient.Upd_Balance(response.Balances[PlayerIndex - 1], showBanner);

					Parent.Change("Drop");

				}, OnError);
				reqSent = true;
			}
			else if (input == ECustomInputCode.SecondButton && mode == EButtonMode.Up)
			{
				// Before a game this steps the bet index; mid-game it moves to TakeAwait unless a
				// bet request is pending.
				if (Model.GetInt("CurrentFloor") == -1)
					Model.Inc("BetArrayIndex");
				else if (!reqSent)
					Parent.Change("TakeAwait");
			}

			// Scrolling up jumps straight to the highest bet, but only before a game.
			if (Model.GetInt("CurrentFloor") == -1 && input == ECustomInputCode.ScrollMoveUp)
				Model.Set("BetArrayIndex", Model.Get("MaxBetIndex"));
		}

		private void OnError(Exception err)
		{
			Log.Error("Server Request error during " + GetType().Name + ": " + err);
			// Clearing the flag lets the player press again to retry.
			reqSent = false;
		}

		[Bind("ExitToLobbyEvent")] private void ExitToLobby()
		{
			Parent.Change("ToLobby");
		}
	} // BetAwaitState
}
