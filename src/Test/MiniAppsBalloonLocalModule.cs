/*
 * Simulates the balloon game server locally, running a separate round for each place.
 * RequestHandle records the request's place first, because the round property reads and writes the
 * dictionary entry for that place. A pull then goes through PullHandle to Bet or Pull, and a take
 * or the last step goes to TakeHandle. Stakes are debited and wins credited through the shared
 * LocalServerBalances, and round and bet ids come from counters shared by all places, both
 * starting at 100.
 */
using System.Collections.Generic;
using Google.Protobuf.Collections;
using SolreTec.Common.Internal.LocalServer;
using ZalmeNo;
using ZalmeNo.Internal;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace Test
{
    public class MiniAppsBalloonLocalModule : IMiniAppsLocalModule
    {
        /// <summary>
        /// A pull succeeds when a draw from 0 to 99 is below this, so 90 of the 100 values advance
        /// the round.
        /// </summary>
        private int _rateWin = 90;
        private int _rateRoll = 50;
        
        /// <summary>
        /// Kfs are multipliers scaled by 100, so 108 means x1.08 and 1214 means x12.14.
        /// </summary>
        private PBalloonInfo _info = new PBalloonInfo()
        {
            Bets = { 10, 50, 100, 500, 1000, 10000 },
            Language = "en",
            ValueFormat = "{Value:pt(cur,0.01)}{Cur}",
            Kfs = { 108, 215, 375, 499, 666, 766, 936, 1214 }
        };
        /// <summary>
        /// Each place plays its own round; this is the round of the place whose request is handled.
        /// </summary>
        private PBalloonState _currentBalloonState { get => _states.GetValueOrDefault(_place); set => _states[_place] = value; }
        private readonly Dictionary<uint, PBalloonState> _states = new Dictionary<uint, PBalloonState>();
        private uint _place;
        private LocalServerBalances _balances;
        private ulong _lastStateId = 100;
        private ulong _lastBetId = 100;

        private System.Random _random = new System.Random();

        public void Init(LocalServerBalances balances, AxTcpClient<PClientRequest, PClientResponse>.DReceiveDelegate onReceiveEvent)
        {
            _balances = balances;
            // _place is still 0 here, so this round belongs to place 0; other places get their
            // round on their first pull.
            _currentBalloonState = CreateNewState();
        }

        public bool RequestHandle(PClientRequest request, PClientResponse response)
        {
            if (request.Balloon == null)
                return false;
            response.Balloon = new PBalloonGameResponse();
            // Must come before every state access below, since the round property is keyed by this
            // place.
            _place = request.PlaceId;
            
            if (request.Balloon.Info)
                response.Balloon.Info = _info.Clone();

            // A pull is handled before a take in the same request, so the take sees the round the
            // pull left behind.
            if (request.Balloon.Pull != null)
                PullHandle(request.Balloon.Pull, response.Balloon);

            if (request.Balloon.Take != null)
                TakeHandle(request.Balloon.Take, response.Balloon);

            // Cloned so the response does not share the object that later requests mutate.
            if (_currentBalloonState != null)
                response.Balloon.State = _currentBalloonState.Clone();

            response.PlaceId = request.PlaceId;
            response.Balloon.State = _currentBalloonState?.Clone();
            response.Balloon.Status = PBalloonGameStatus.PBalloonStatusOk;
            return true;
        }

        public void Update(float time)
        {
        }

        private void PullHandle(PBalloonPull pull, PBalloonGameResponse response)
        {
            if (_currentBalloonState == null)
            {
                _currentBalloonState = CreateNewState();
            }

            // A finished round (Lose or Win) is replaced with a fresh one and staked again.
            // Unspecified needs its first stake, and only InPlay moves on without a new stake.
            // Other status values do nothing.
            switch (_currentBalloonState.State)
            {
                case PBalloonStateStatus.Unspecified:
                    Bet(pull, response);
                    break;
                case PBalloonStateStatus.Lose:
                    _currentBalloonState = CreateNewState();
                    Bet(pull, response);
                    break;
                case PBalloonStateStatus.Win:
                    _currentBalloonState = CreateNewState();
                    Bet(pull, response);
                    break;
                case PBalloonStateStatus.InPlay:
                    Pull(pull, response);
                    break;
            }
        }

        private void Bet(PBalloonPull pull, PBalloonGameResponse response)
        {
            if (pull.Bet == null)
                throw new GameTcpException<PBalloonGameStatus>(PBalloonGameStatus.PBalloonStatusError, "BET IS NULL IN PULL");
            
            if (pull.Bet.PlaceId == 0)
                throw new GameTcpException<PBalloonGameStatus>(PBalloonGameStatus.PBalloonStatusError, $"PLACE ID = 0");
            
            PBalance placeBalance = _balances.Balances.LoadData(pull.Bet.PlaceId);
            // A stake equal to the balance is allowed; a larger one is refused before any money
            // moves.
            if (pull.Bet.Bet > placeBalance.Value)
                throw new GameTcpException<PBalloonGameStatus>(PBalloonGameStatus.PBalloonStatusError, $"NOT BALANCE");
            // The stake is taken before the outcome is drawn, so a losing pull simply keeps it.
            _balances.ChangeBalance(pull.Bet.PlaceId, -(long)pull.Bet.Bet);

            _currentBalloonState.Bet = new PBalloonBet()
                { Bet = pull.Bet.Bet, Id = _lastBetId++, PlaceId = pull.Bet.PlaceId, StateId = _currentBalloonState.Id};
            Pull(pull, response);
        }

        private void Pull(PBalloonPull pull, PBalloonGameResponse response)
        {
            // A fresh round has no bet. Bet places one and then calls back into Pull with the bet
            // set.
            if(_currentBalloonState.Bet == null)
            {
                Log.Error("current bet is null, placing first bet");
                Bet(pull, response);
                return;
            }
            
            // The first success moves the round to InPlay at step 0, and each later success adds a
            // step. Value then shows that step's multiplier; for example, step 2 gives 375.
            if (_random.Next(0, 100) < _rateWin)
            {
                if (_currentBalloonState.State == PBalloonStateStatus.InPlay)
                    _currentBalloonState.StepCount++;
                else
                    _currentBalloonState.State = PBalloonStateStatus.InPlay;
                
                _currentBalloonState.Value = _currentBalloonState.Kfs[(int)_currentBalloonState.StepCount];
                // Reaching the last index, 7 with the eight Kfs, cashes out at once at 1214.
                if((int)_currentBalloonState.StepCount == _currentBalloonState.Kfs.Count - 1)
                    TakeHandle(new PBalloonTake(){Bet = new PBalloonBet(){PlaceId = pull.Bet.PlaceId}}, response);
            }
            else
                _currentBalloonState.State = PBalloonStateStatus.Lose;
        }

        private void TakeHandle(PBalloonTake take, PBalloonGameResponse response)
        {
            if(_currentBalloonState?.State != PBalloonStateStatus.InPlay)
                throw new GameTcpException<PBalloonGameStatus>(PBalloonGameStatus.PBalloonStatusWrongState, "TAKE CAN IN ONLY PLAY STATE");
            
            if(take.Bet == null)
                throw new GameTcpException<PBalloonGameStatus>(PBalloonGameStatus.PBalloonStatusError, "BET IS NULL IN TAKE");
            
            _currentBalloonState.State = PBalloonStateStatus.Win;
            // The win is the stake times the step multiplier over 100, cut to a whole number: a
            // stake of 50 at step 2 gives 50 * 375 / 100 = 187.5, paid as 187.
            _currentBalloonState.Bet.Win = (ulong)(_currentBalloonState.Bet.Bet * _currentBalloonState.Kfs[(int)_currentBalloonState.StepCount] / 100.0f);
            // Credited to the place named in the take request's bet.
            _balances.ChangeBalance(take.Bet.PlaceId, (long)_currentBalloonState.Bet.Win);
            response.Take = new PBalloonTake() { Bet = _currentBalloonState.Bet.Clone() };
        }

        private PBalloonState CreateNewState()
        {
            PBalloonState state =  new PBalloonState()
            {
                Id = _lastStateId++,
                Name = "LOCAL SERVER",
                State = PBalloonStateStatus.Unspecified
            };
            // Each round carries its own copy of the multiplier table, which Pull and TakeHandle
            // index by StepCount.
            state.Kfs.AddRange(_info.Kfs);

            return state;
        }
    }
}
