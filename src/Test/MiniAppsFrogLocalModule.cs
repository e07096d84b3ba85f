/*
 * Simulates the frog game server locally, keeping a separate round and a last bet for each place.
 * Each request first records its place, which the round and bet properties use as their dictionary
 * key. A pull runs through PullHandle to Bet or Pull, and a take or the final step runs
 * TakeHandle. Besides the stake and the win, each successful step may pay a fixed bonus at once.
 * All of this goes through the shared LocalServerBalances, and round and bet ids come from
 * counters shared by every place.
 */
using System;
using System.Collections.Generic;
using Google.Protobuf.Collections;
using SolreTec.Common.Internal.LocalServer;
using ZalmeNo;
using ZalmeNo.Internal;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace Test
{
    public class MiniAppsFrogLocalModule : IMiniAppsLocalModule
    {
        /// <summary>
        /// The chance, out of 100, that a step succeeds. _rateRoll below is the chance, also out of
        /// 100, that a successful step pays a bonus.
        /// </summary>
        private int _rateWin = 90;
        private int _rateRoll = 50;
        
        /// <summary>
        /// Kfs are multipliers scaled by 100. With ten entries, index 9 (2210, x22.10) is the last
        /// step.
        /// </summary>
        private PFrogInfo _info = new PFrogInfo()
        {
            Bets = { 10, 50, 100, 500, 1000, 10000 },
            Language = "en",
            ValueFormat = "{Value:pt(cur,0.01)}{Cur}",
            Kfs = { 108, 215, 375, 499, 666, 766, 936, 1214, 1678, 2210 }
        };
        /// <summary>
        /// Each place plays its own round; this is the round of the place whose request is handled.
        /// </summary>
        private PFrogState _currentFrogState { get => _states.GetValueOrDefault(_place); set => _states[_place] = value; }
        private readonly Dictionary<uint, PFrogState> _states = new Dictionary<uint, PFrogState>();
        private uint _place;
        private LocalServerBalances _balances;
        private ulong _lastStateId = 100;
        private ulong _lastBetId = 100;

        private System.Random _random = new System.Random();

        /// <summary>
        /// Set by Bet and never cleared, so after a place's first bet Pull no longer re-enters Bet
        /// through the null check.
        /// </summary>
        private PFrogBet _currentBet { get => _bets.GetValueOrDefault(_place); set => _bets[_place] = value; }
        private readonly Dictionary<uint, PFrogBet> _bets = new Dictionary<uint, PFrogBet>();

        public void Init(LocalServerBalances balances, AxTcpClient<PClientRequest, PClientResponse>.DReceiveDelegate onReceiveEvent)
        {
            _balances = balances;
            // _place is still 0 when this runs, so the round made here is place 0's.
            _currentFrogState = CreateNewState();
        }

        public bool RequestHandle(PClientRequest request, PClientResponse response)
        {
            if (request.Frog == null)
                return false;
            response.Frog = new PFrogGameResponse();
            // Set before anything reads _currentFrogState or _currentBet, since both are keyed by
            // it.
            _place = request.PlaceId;
            
            if (request.Frog.Info)
                response.Frog.Info = _info.Clone();

            // Pull is handled before Take, so a take in the same request acts on the round the
            // pull produced.
            if (request.Frog.Pull != null)
                PullHandle(request.Frog.Pull, response.Frog);

            if (request.Frog.Take != null)
                TakeHandle(request.Frog.Take, response.Frog);

            if (_currentFrogState != null)
                response.Frog.State = _currentFrogState.Clone();

            response.PlaceId = request.PlaceId;
            response.Frog.State = _currentFrogState?.Clone();
            response.Frog.Status = PFrogGameStatus.PFrogStatusOk;
            return true;
        }

        public void Update(float time)
        {
        }

        private void PullHandle(PFrogPull pull, PFrogGameResponse response)
        {
            if (_currentFrogState == null)
            {
                _currentFrogState = CreateNewState();
            }

            // Lose and Win open a new round and stake again, Unspecified takes the first stake,
            // and InPlay only advances. Other status values leave the round as it is.
            switch (_currentFrogState.State)
            {
                case PFrogStateStatus.Lose:
                    _currentFrogState = CreateNewState();
                    Bet(pull, response);
                    break;
                case PFrogStateStatus.Win:
                    _currentFrogState = CreateNewState();
                    Bet(pull, response);
                    break;
                case PFrogStateStatus.Unspecified:
                    Bet(pull, response);
                    break;
                case PFrogStateStatus.InPlay:
                    Pull(pull, response);
                    break;
            }
        }

        private void Bet(PFrogPull pull, PFrogGameResponse response)
        {
            if (pull.Bet == null)
                throw new GameTcpException<PFrogGameStatus>(PFrogGameStatus.PFrogStatusError, "BET IS NULL IN PULL");
            
            if (pull.Bet.PlaceId == 0)
                throw new GameTcpException<PFrogGameStatus>(PFrogGameStatus.PFrogStatusError, $"PLACE ID = 0");
            
            PBalance placeBalance = _balances.Balances.LoadData(pull.Bet.PlaceId);
            // A stake equal to the balance passes. The stake is refused only when it exceeds the
            // balance, and nothing is debited then.
            if (pull.Bet.Bet > placeBalance.Value)
                throw new GameTcpException<PFrogGameStatus>(PFrogGameStatus.PFrogStatusError, $"NOT BALANCE");
            _balances.ChangeBalance(pull.Bet.PlaceId, -(long)pull.Bet.Bet);
            // The same bet object is stored for the place and attached to the round, so the Win
            // set later in TakeHandle is visible through both.
            _currentBet = new PFrogBet() { Bet = pull.Bet.Bet, Id = _lastBetId++, PlaceId = pull.Bet.PlaceId, StateId = _currentFrogState.Id};
            _currentFrogState.Bet = _currentBet;
            
            Pull(pull, response);
        }

        private void Pull(PFrogPull pull, PFrogGameResponse response)
        {
            if(_currentBet == null)
            {
                Log.Error("current bet is null, placing first bet");
                Bet(pull, response);
                return;
            }
            
            // 90 of the 100 draws succeed. The first success moves the round to InPlay at step 0,
            // each later one adds a step, and Value takes that step's multiplier.
            if (_random.Next(0, 100) < _rateWin)
            {
                if (_currentFrogState.State == PFrogStateStatus.InPlay)
                    _currentFrogState.StepCount++;
                else
                    _currentFrogState.State = PFrogStateStatus.InPlay;
                
                _currentFrogState.Value = _currentFrogState.Kfs[(int)_currentFrogState.StepCount];
                // Each step may roll a bonus: it grows the round's PrizeSum and is paid at once.
                var bonus = RollBonus();
                _currentFrogState.PrizeSum += bonus;
                // Paid to the place in the pull's bet, separately from the stake. With _rateRoll
                // at 50, half the draws give 100 and the rest give 0.
                _balances.ChangeBalance(pull.Bet.PlaceId, (long)bonus);
                // At index 9, the last Kf, the round cashes out without a take request: a stake of
                // 10 wins 10 * 2210 / 100 = 221.
                if((int)_currentFrogState.StepCount == _currentFrogState.Kfs.Count - 1)
                    TakeHandle(new PFrogTake(){Bet = new PFrogBet(){PlaceId = pull.Bet.PlaceId}}, response);
            }
            else
                _currentFrogState.State = PFrogStateStatus.Lose;
        }

        private void TakeHandle(PFrogTake take, PFrogGameResponse response)
        {
            if(_currentFrogState?.State != PFrogStateStatus.InPlay)
                throw new GameTcpException<PFrogGameStatus>(PFrogGameStatus.PFrogStatusWrongState, "TAKE CAN IN ONLY PLAY STATE");
            
            if(take.Bet == null)
                throw new GameTcpException<PFrogGameStatus>(PFrogGameStatus.PFrogStatusError, "BET IS NULL IN TAKE");

            // PlaceId is unsigned, so this refuses only 0.
            if (take.Bet.PlaceId <= 0)
                throw new GameTcpException<PFrogGameStatus>(PFrogGameStatus.PFrogStatusError, $"BET PlaceId = {take.Bet.PlaceId}");
            
            _currentFrogState.State = PFrogStateStatus.Win;
            // The win is the stake times the current multiplier over 100, cut to a whole number: a
            // stake of 10 at step 0 gives 10.8, paid as 10.
            _currentFrogState.Bet.Win = (ulong)(_currentFrogState.Bet.Bet * _currentFrogState.Kfs[(int)_currentFrogState.StepCount] / 100.0f);
            _balances.ChangeBalance(take.Bet.PlaceId, (long)_currentFrogState.Bet.Win);
            // The response gets a copy of the settled bet, with Win included.
            response.Take = new PFrogTake() { Bet = _currentFrogState.Bet.Clone() };
        }

        private ulong RollBonus()
        {
            if (_random.Next(0, 100) < _rateRoll)
                return 100;
            return 0;
        }

        private PFrogState CreateNewState()
        {
            PFrogState state =  new PFrogState()
            {
                Id = _lastStateId++,
                Name = "LOCAL SERVER",
                State = PFrogStateStatus.Unspecified
            };
            // Each round carries the whole multiplier table copied from _info, indexed by
            // StepCount.
            state.Kfs.AddRange(_info.Kfs);

            return state;
        }
    }
}
