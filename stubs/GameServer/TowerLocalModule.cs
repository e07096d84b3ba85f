// Stands in for the game server's Tower module: Info, Pull (bet and drops) and Take of each seat's round, in process.
using System.Collections.Generic;
using SolreTec.Common.Internal.LocalServer;
using ZalmeNo.Internal;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace GameServer
{
    /// <summary>
    /// One round per seat: a pull with no round in play takes the stake and drops the first
    /// block, a pull in play drops the next; a hit lands the block (InPlay, StepCount = the
    /// floor), a miss loses the round, and the top floor (the last odds) wins it by itself. A
    /// take pays bet x the floor's odds / 100.
    /// </summary>
    public class TowerLocalModule : IMiniAppsLocalModule
    {
        /// <summary>
        /// Percent of drops that land; a test sets 0 or 100 to fix the outcome.
        /// </summary>
        public static int HitPercent = 85;

        /// <summary>
        /// Odds scaled by 100, one per floor. The last bet is above the opening balance, so the
        /// balance error can be shown.
        /// </summary>
        private readonly PTowerInfo _info = new PTowerInfo
        {
            Bets = { 10, 50, 100, 500, 1000, 10000, 200000 },
            Language = "en",
            ValueFormat = "{Value:pt(cur,0.01)}{Cur}",
            Kfs = { 112, 131, 155, 182, 214, 252, 296, 349, 410, 483 }
        };
        private readonly Dictionary<uint, PTowerState> _states = new Dictionary<uint, PTowerState>();
        private readonly System.Random _random = new System.Random();
        private LocalServerBalances _balances;
        private ulong _lastId = 100;

        public void Init(LocalServerBalances balances, AxTcpClient<PClientRequest, PClientResponse>.DReceiveDelegate onReceiveEvent)
        {
            _balances = balances;
        }

        public bool RequestHandle(PClientRequest request, PClientResponse response)
        {
            if (request.Tower == null)
                return false;
            var res = response.Tower = new PTowerGameResponse();
            response.PlaceId = request.PlaceId;
            if (request.Tower.Info)
                res.Info = _info.Clone();
            if (request.Tower.Pull != null)
                Pull(request.Tower.Pull.Bet, res);
            else if (request.Tower.Take != null)
                Take(request.Tower.Take.Bet, res);
            _states.TryGetValue(request.PlaceId, out var state);
            res.State = state?.Clone();
            return true;
        }

        public void Update(float time)
        {
        }

        private void Pull(PTowerBet bet, PTowerGameResponse res)
        {
            if (bet == null || bet.PlaceId == 0)
            {
                Fail(res, PTowerGameStatus.PTowerStatusError, "NO BET OR PLACE");
                return;
            }
            _states.TryGetValue(bet.PlaceId, out var state);
            if (state == null || state.State != PTowerStateStatus.InPlay)
            {
                var balance = _balances.Balances.LoadData(bet.PlaceId);
                if (balance == null || bet.Bet == 0 || bet.Bet > balance.Value)
                {
                    Fail(res, PTowerGameStatus.PTowerStatusError, "NOT BALANCE");
                    return;
                }
                _balances.ChangeBalance(bet.PlaceId, -(long)bet.Bet);
                state = _states[bet.PlaceId] = new PTowerState { Id = ++_lastId, Name = "LOCAL TOWER", Kfs = { _info.Kfs } };
                state.Bet = new PTowerBet { Id = ++_lastId, PlaceId = bet.PlaceId, StateId = state.Id, Currency = balance.Currency, Bet = bet.Bet, Status = PTowerBetStatus.Accept };
            }
            else
                state.StepCount++;

            if (_random.Next(100) >= HitPercent)
            {
                state.State = PTowerStateStatus.Lose;
                state.Bet.Status = PTowerBetStatus.Lose;
                return;
            }
            // The first block lands on floor 0, as the game's CurrentFloor counts.
            state.State = PTowerStateStatus.InPlay;
            state.Value = state.Kfs[(int)state.StepCount];
            if (state.StepCount == state.Kfs.Count - 1)
                Pay(state);
        }

        private void Take(PTowerBet bet, PTowerGameResponse res)
        {
            if (bet == null || !_states.TryGetValue(bet.PlaceId, out var state) || state.State != PTowerStateStatus.InPlay || state.Bet.Id != bet.Id)
            {
                Fail(res, PTowerGameStatus.PTowerStatusWrongState, "NO ROUND IN PLAY");
                return;
            }
            Pay(state);
            res.Take = new PTowerTake { Bet = state.Bet.Clone() };
        }

        /// <summary>
        /// Ends the round as won: bet x the floor's odds / 100 to the seat's balance.
        /// </summary>
        private void Pay(PTowerState state)
        {
            state.State = PTowerStateStatus.Win;
            state.Bet.Status = PTowerBetStatus.Win;
            state.Bet.Win = state.PrizeSum = state.Bet.Bet * state.Kfs[(int)state.StepCount] / 100;
            _balances.ChangeBalance(state.Bet.PlaceId, (long)state.Bet.Win);
        }

        private static void Fail(PTowerGameResponse res, PTowerGameStatus status, string description)
        {
            res.Status = status;
            res.StatusDescription = description;
        }
    }
}
