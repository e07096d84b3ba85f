using System;
using System.Collections.Generic;
using SolreTec.Common.Internal.LocalServer;
using ZalmeNo.Internal;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace Test
{
    /// <summary>
    /// One shared SplitPilot round for all places: a betting phase, then a flight whose odds grow
    /// each tick until a random end (Win), then the next round. Every tick is pushed to each place
    /// that has asked for this game.
    /// </summary>
    public class MiniAppsSplitPilotLocalModule : IMiniAppsLocalModule
    {
        /// <summary>
        /// Times are in milliseconds of game time: a 10 s betting phase and a tick of 0.2 s.
        /// </summary>
        private ulong _betTime = 10000;
        private ulong _tickInterval = 200;

        /// <summary>
        /// Each flying tick adds 2% to the odds (at least 0.01x); no flight goes past x100.
        /// </summary>
        private ulong _growth = 2;
        private ulong _maxValue = 10000;

        private PSplitPilotInfo _info = new PSplitPilotInfo()
        {
            Bets = { 10, 50, 100, 500, 1000, 10000 },
            Language = "en",
            ValueFormat = "{Value:pt(cur,0.01)}{Cur}"
        };
        private PSplitPilotState _currentState;
        private LocalServerBalances _balances;
        private AxTcpClient<PClientRequest, PClientResponse>.DReceiveDelegate _onReceiveEvent;
        private ulong _lastStateId = 100;
        private ulong _lastBetId = 100;
        private ulong _endValue;
        private double _time;

        /// <summary>
        /// This round's bets by place, and the places that get each tick.
        /// </summary>
        private readonly Dictionary<uint, PSplitPilotBet> _bets = new Dictionary<uint, PSplitPilotBet>();
        private readonly HashSet<uint> _places = new HashSet<uint>();

        private System.Random _random = new System.Random();

        public void Init(LocalServerBalances balances, AxTcpClient<PClientRequest, PClientResponse>.DReceiveDelegate onReceiveEvent)
        {
            _balances = balances;
            _onReceiveEvent = onReceiveEvent;
            _currentState = CreateNewState(0);
        }

        /// <summary>
        /// A refused bet or take answers with the Error status and the reason as its description,
        /// which the client turns into the stream's error.
        /// </summary>
        public bool RequestHandle(PClientRequest request, PClientResponse response)
        {
            if (request.SplitPilot == null)
                return false;
            _places.Add(request.PlaceId);
            response.PlaceId = request.PlaceId;
            response.SplitPilot = new PSplitPilotGameResponse();

            var status = PPilotStatus.Ok;
            if (request.SplitPilot.Bet != null)
                status = Bet(request.SplitPilot.Bet);
            if (request.SplitPilot.Take != null && status == PPilotStatus.Ok)
                status = Take(request.SplitPilot.Take, response.SplitPilot);

            Fill(response.SplitPilot, request.PlaceId);
            if (request.SplitPilot.Info != null)
                response.SplitPilot.Info = _info.Clone();
            if (status != PPilotStatus.Ok)
            {
                response.SplitPilot.Status = PSplitPilotStatus.Error;
                response.SplitPilot.StatusDescription = status.ToString();
            }
            return true;
        }

        public void Update(float time)
        {
            _time += time * 1000.0;
            while (_time >= _currentState.CurrentTime + _currentState.TickInterval)
                Tick();
        }

        private void Tick()
        {
            _currentState.CurrentTime += _currentState.TickInterval;
            switch (_currentState.GameState)
            {
                case PEventGameState.Bet when _currentState.CurrentTime >= _currentState.EndTime:
                    _currentState.GameState = PEventGameState.Play;
                    // The end is drawn as odds of 0.97 / u for u uniform in (0, 1], so a flight
                    // reaches odds x with a chance of 0.97 / x: x2.00 about every other round.
                    _endValue = (ulong)Math.Min(_maxValue, 97 / (1 - _random.NextDouble()));
                    break;
                case PEventGameState.Play:
                    var next = _currentState.Value + Math.Max(1, _currentState.Value * _growth / 100);
                    if (next <= _endValue)
                    {
                        _currentState.Value = next;
                        break;
                    }
                    // The flight ends at the odds it has reached; every bet not taken is lost.
                    _currentState.GameState = PEventGameState.Win;
                    _currentState.EndTime = _currentState.CurrentTime;
                    foreach (var bet in _bets.Values)
                    {
                        if (bet.Status == PSplitPilotBetStatus.Accept)
                        {
                            bet.Status = PSplitPilotBetStatus.Lose;
                            bet.Kf = _currentState.Value;
                        }
                    }
                    break;
                case PEventGameState.Win:
                    _currentState = CreateNewState(_currentState.CurrentTime);
                    _bets.Clear();
                    break;
            }

            foreach (var place in _places)
            {
                var response = new PClientResponse { PlaceId = place, SplitPilot = new PSplitPilotGameResponse() };
                Fill(response.SplitPilot, place);
                _onReceiveEvent?.Invoke(response);
            }
        }

        /// <summary>
        /// Stakes are taken only in the betting phase, one per place and round, up to the balance.
        /// </summary>
        private PPilotStatus Bet(PSplitPilotBet bet)
        {
            if (_currentState.GameState != PEventGameState.Bet)
                return PPilotStatus.WrongState;
            if (_bets.ContainsKey(bet.Place))
                return PPilotStatus.MoreOneBet;
            PBalance placeBalance = _balances.Balances.LoadData(bet.Place);
            if (placeBalance == null || bet.Bet == 0)
                return PPilotStatus.Error;
            if (bet.Bet > placeBalance.Value)
                return PPilotStatus.InsufficientBalance;

            _balances.ChangeBalance(bet.Place, -(long)bet.Bet);
            _bets[bet.Place] = new PSplitPilotBet
            {
                Id = _lastBetId++, Place = bet.Place, Currency = placeBalance.Currency, StateId = _currentState.Id,
                Bet = bet.Bet, Status = PSplitPilotBetStatus.Accept
            };
            return PPilotStatus.Ok;
        }

        /// <summary>
        /// A take of the place's open bet pays bet * odds / 100, truncated: a bet of 500 at 235
        /// pays 1175. Before the flight the odds are 1.00x, so it gives the stake back.
        /// </summary>
        private PPilotStatus Take(PSplitPilotTake take, PSplitPilotGameResponse response)
        {
            if (!_bets.TryGetValue(take.Place, out var bet) || bet.Status != PSplitPilotBetStatus.Accept)
                return PPilotStatus.WrongBetState;

            bet.Status = PSplitPilotBetStatus.Win;
            bet.Kf = _currentState.Value;
            bet.Win = bet.Bet * _currentState.Value / 100;
            _balances.ChangeBalance(take.Place, (long)bet.Win);
            response.Take = new PSplitPilotTake { Place = take.Place, Value = bet.Win };
            return PPilotStatus.Ok;
        }

        private void Fill(PSplitPilotGameResponse response, uint place)
        {
            response.Status = PSplitPilotStatus.Ok;
            response.State = _currentState.Clone();
            response.Bet = _bets.TryGetValue(place, out var bet) ? bet.Clone() : null;
        }

        private PSplitPilotState CreateNewState(ulong startTime)
        {
            return new PSplitPilotState()
            {
                Id = _lastStateId++,
                GameState = PEventGameState.Bet,
                StartTime = startTime,
                CurrentTime = startTime,
                EndTime = startTime + _betTime,
                TickInterval = _tickInterval,
                Value = 100
            };
        }
    }
}
