/*
 * Static entry points that copy server updates into each player's model. A player is looked up by
 * index in MiniGamesController.ActivePlayers; an unknown index or a null source logs a warning and
 * changes nothing. Balance updates store BalanceValue and may trigger "SyncBalance", which
 * PlayerMainUI binds to copy it into ViewBalance. Pilot-state updates pass syncView false, so the
 * displayed balance waits for a later sync, such as the one WinPanelAnimations.Hide invokes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalmeNo;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;

namespace SolreTec
{
    public static class ServerToClient
    {
        /// <summary>
        /// Read from the controller on each access, so lookups always see the current set of active
        /// players.
        /// </summary>
        private static Dictionary<int, MiniGamePlayer> players => MiniGamesController.ActivePlayers;

        public static void Upd_Kfs(int playerIndex, IList<int> kfs)
        {
            if (kfs == null)
            {
                Log.Warn("Upd_Kfs: Source is null.");
                return;
            }

            if (!players.TryGetValue(playerIndex, out var player))
            {
                Log.Warn($"Attempting to update Bet Array for player №{playerIndex}, but it is not an active player.");
                return;
            }

            // Copied into a new array so the model keeps its own data instead of the caller's
            // list.
            ulong[] kfValues = new ulong[kfs.Count];

            for (int i = 0; i < kfValues.Length; i++)
            {
                kfValues[i] = (ulong) kfs[i];
            }

            player.binderScope.Model.Set("KfValues", kfValues);
        }

        public static void Upd_Kfs(int playerIndex, IList<ulong> kfs)
        {
            if (kfs == null)
            {
                Log.Warn("Upd_Kfs: Source is null.");
                return;
            }

            if (!players.TryGetValue(playerIndex, out var player))
            {
                Log.Warn($"Attempting to update Bet Array for player №{playerIndex}, but it is not an active player.");
                return;
            }

            ulong[] kfValues = new ulong[kfs.Count];

            for (int i = 0; i < kfValues.Length; i++)
            {
                kfValues[i] = kfs[i];
            }

            player.binderScope.Model.Set("KfValues", kfValues);
        }

        public static void Upd_BetArr(int playerIndex, IList<uint> betArray)
        {
            if (betArray == null)
            {
                Log.Warn("Upd_BetArr: Source is null.");
                return;
            }

            // A new uint array is built from the list before it is stored under "BetArray".
            uint[] tempArr = new uint[betArray.Count];

            for (int i = 0; i < tempArr.Length; i++)
            {
                tempArr[i] = betArray[i];
            }

            if (!players.TryGetValue(playerIndex, out var player))
            {
                Log.Warn($"Attempting to update Bet Array for player №{playerIndex}, but it is not an active player.");
                return;
            }

            player.binderScope.Model.Set("BetArray", tempArr);
        }

        public static void CheckAndSetValidBet(int playerIndex)
        {
            if (!players.TryGetValue(playerIndex, out var player))
            {
                Log.Warn($"Attempting to update Valid Bet for player №{playerIndex}, but it is not an active player.");
                return;
            }

            var model = player.binderScope.Model;

            var balance = model.Get<ulong>("BalanceValue");

            var bet = model.Get<ulong>("BetValue");

            // Only a bet above the balance is corrected; an affordable bet is left as is.
            if (balance >= bet)
            {
                return;
            }

            var betsArr = model.Get<uint[]>("BetArray");

            // Picks the largest bet the balance covers, else the smallest bet. With bets [10, 50,
            // 100], balance 60 and bet 100, the affordable bets are [10, 50], so index 1 is
            // chosen; with balance 5 none qualify and index 0 (10) is chosen. BetArray must be set
            // and non-empty, since Min throws on an empty sequence.
            var availableArray = betsArr.Where(b => balance >= b).ToList();

            uint selectedBet = betsArr.Min();

            if (availableArray.Count != 0)
            {
                selectedBet = availableArray.Max();
            }

            // Sets the index rather than the bet value; with duplicate bets IndexOf gives the
            // first match.
            model.Set("BetArrayIndex", betsArr.ToList().IndexOf(selectedBet));
        }

        public static void Upd_PilotState(int playerIndex, PClientResponse res)
        {
            if (!players.TryGetValue(playerIndex, out var player))
            {
                Log.Warn($"Attempting to update Pilot State for player №{playerIndex}, but it is not an active player.");
                return;
            }

            var model = player.binderScope.Model;

            if (res.Balances != null && res.Balances.Count > 0)
            {
                // Balances are read by position, so player index 1 uses entry 0. The player
                // updated is chosen by that entry's Place, and the view is not synced here.
                Upd_Balance(res.Balances[playerIndex - 1], false);
            }

            if (res.SplitPilot.State != null)
            {
                PSplitPilotState stateParams = res.SplitPilot.State;

                // A Win game state sends the "SendFlyFail" event to the player's FSM.
                if (stateParams.GameState == PEventGameState.Win)
                {
                    player.binderScope.Fsm.Invoke("SendFlyFail");
                }
            
                // TickInterval is written only when it differs from the stored value.
                if (stateParams.TickInterval != model.Get<ulong>("TickInterval"))
                {
                    model.Set("TickInterval", stateParams.TickInterval);
                }
            
                // A zero Value leaves the previous KfValue in place.
                if (stateParams.Value != 0)
                {
                    model.Set("KfValue", stateParams.Value);
                }
            }

            if (res.SplitPilot.Take != null)
            {
                model.Set("WinAmount", res.SplitPilot.Take.Value);
            }
        }

        public static void Upd_Balances(IList<PBalance> balances, bool syncView = true)
        {
            if (balances == null)
            {
                Log.Warn("Upd_Balances: Source is null.");
                return;
            }

            foreach (var balance in balances)
            {
                Upd_Balance(balance, syncView);
            }
        }

        public static void Upd_Balance(PBalance balance, bool syncView = true)
        {
            if (balance == null)
            {
                Log.Warn("Upd_Balance: Source is null.");
                return;
            }

            if (!players.TryGetValue((int) balance.Place, out var player))
            {
                Log.Warn($"Attempting to update balance for player №{balance.Place}, but it is not an active player.");
                return;
            }

            player.binderScope.Model.Set("BalanceValue", balance.Value);

            // Without syncView, the view is still synced when ViewBalance is 0, so the first
            // balance appears instead of an empty display.
            if (syncView || player.binderScope.Model.Get<ulong>("ViewBalance") == 0)
            {
                player.binderScope.Model.EventManager.Invoke("SyncBalance");
            }
        }
    }
}
