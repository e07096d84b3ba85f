// Stands in for the game server's Plinko module: Info (bets, the gates' odds, value format) and Pull (one drop, settled at once), in process.
using SolreTec.Common.Internal.LocalServer;
using ZalmeNo.Internal;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace GameServer
{
    /// <summary>
    /// Each pull is one drop: the stake leaves the seat's balance, and the ball either falls out
    /// (Lose) or lands in an out gate picked at random (Win with its odds), paying bet x odds / 100
    /// to the balance.
    /// </summary>
    public class PlinkoLocalModule : IMiniAppsLocalModule
    {
        /// <summary>
        /// Percent of drops that fall out; a test sets 0 or 100 to fix the outcome.
        /// </summary>
        public static int LosePercent = 25;

        /// <summary>
        /// One odds value (scaled by 100) per gate, all different, since the game finds a gate by
        /// its odds. The last bet is above the opening balance, so the balance error can be shown.
        /// </summary>
        private readonly PPlinkoInfo _info = new PPlinkoInfo
        {
            Bets = { 10, 50, 100, 500, 1000, 10000, 200000 },
            Language = "en",
            ValueFormat = "{Value:pt(cur,0.01)}{Cur}",
            Kfs = { 20, 30, 50, 80, 150, 200, 500, 1000 }
        };
        private readonly System.Random _random = new System.Random();
        private LocalServerBalances _balances;
        private ulong _lastId = 100;

        public void Init(LocalServerBalances balances, AxTcpClient<PClientRequest, PClientResponse>.DReceiveDelegate onReceiveEvent)
        {
            _balances = balances;
        }

        public bool RequestHandle(PClientRequest request, PClientResponse response)
        {
            if (request.Plinko == null)
                return false;
            var res = response.Plinko = new PPlinkoGameResponse();
            response.PlaceId = request.PlaceId;
            if (request.Plinko.Info)
                res.Info = _info.Clone();
            if (request.Plinko.Pull != null)
                Pull(request.Plinko.Pull.Bet, res);
            return true;
        }

        public void Update(float time)
        {
        }

        private void Pull(PPlinkoBet bet, PPlinkoGameResponse res)
        {
            var balance = bet == null ? null : _balances.Balances.LoadData(bet.PlaceId);
            if (balance == null || bet.Bet == 0 || bet.Bet > balance.Value)
            {
                res.Status = PPlinkoGameStatus.PPlinkoStatusError;
                res.StatusDescription = "NOT BALANCE";
                return;
            }
            _balances.ChangeBalance(bet.PlaceId, -(long)bet.Bet);
            var state = res.State = new PPlinkoState { Id = ++_lastId, State = PPlinkoStateStatus.Lose };
            state.Bet = new PPlinkoBet { Id = ++_lastId, PlaceId = bet.PlaceId, StateId = state.Id, Currency = balance.Currency, Bet = bet.Bet };
            if (_random.Next(100) >= LosePercent)
            {
                state.State = PPlinkoStateStatus.Win;
                state.Kf = (ulong)_info.Kfs[_random.Next(_info.Kfs.Count)];
                state.Bet.Win = bet.Bet * state.Kf / 100;
                _balances.ChangeBalance(bet.PlaceId, (long)state.Bet.Win);
            }
            res.Pull = new PPlinkoPull { Bet = state.Bet.Clone() };
        }
    }
}
