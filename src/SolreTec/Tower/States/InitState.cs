/*
 * Loads the player's setup from the server before play. It shows the load screen and requests game
 * info after a 0.5 delay. It then copies the value format, values, balance and bets into the
 * models, restores an unfinished game and moves to Ready. A failed request re-enters Init, so the
 * request repeats until one succeeds.
 */
using System;
using ZalmeNo;
using UnityEngine;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Settings;
using Google.Protobuf.Collections;
using UniRx;

namespace SolreTec.Tower.States
{
	[State("Init")]
	public class InitState : FSMPlayerState
	{
		public InitState(int playerIndex, ZalmeNo.Base.IBinderScope scope) : base(playerIndex, scope)
		{
		}

		[ZalmeNo.FSM.Enter] public void Enter()
        {
			Model.Set("IsReady", false);
			Model.EventManager.Invoke("LoadScreenIn");
		}

		[One(0.5f)] private void SendInitCall()
		{
			Model.Set("CurrentFloor", -1);
			Model.EventManager.Invoke("InitGame");

			MiniAppsGameClient.Instance.Request(new PTowerGameRequest
			{
				Info = true
			}, null, (uint)PlayerIndex).ObserveOnMainThread().Subscribe(OnServerResponse, OnError);
		}
		
		private void OnError(Exception err)
		{
			Log.Error("Server Request error during " + GetType().Name + ": " + err);
			Parent.Change("Init");
		}

		private void OnServerResponse(PClientResponse response)
		{
			var towerResponse = response.Tower;

			Settings.Model.Set("ValueFormat", towerResponse.Info.ValueFormat);

			ServerToClient.Upd_Kfs(PlayerIndex, towerResponse.Info.Kfs);
			ServerToClient.Upd_Balance(response.Balances[PlayerIndex - 1], true);
			ServerToClient.Upd_BetArr(PlayerIndex, towerResponse.Info.Bets);

			// Set only when absent, so a chosen bet index survives a re-init.
			if(!Model.ContainsKey("BetArrayIndex"))
				Model.Set("BetArrayIndex", 0);

			if (towerResponse.State != null)
			{
				// Only an InPlay state resumes a game with its floor and bet; any other state
				// leaves the floor at -1 from SendInitCall.
				if (towerResponse.State.State == PTowerStateStatus.InPlay)
				{
					Model.Set("CurrentFloor", (int)towerResponse.State.StepCount);
					if (towerResponse.State.Bet != null)
						Model.Set("BetValue", towerResponse.State.Bet.Bet);
					else
						ServerToClient.CheckAndSetValidBet(PlayerIndex);
				}
			}
			else Model.Set("CurrentFloor", -1);

			Parent.Change("Ready");
		}

	}

}
