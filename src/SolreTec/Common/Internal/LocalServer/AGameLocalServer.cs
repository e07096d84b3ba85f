using System.Collections.Generic;
using SolreTec.Common.Internal.Client;
using UnityEngine;
using ZalmeNo.Internal;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace SolreTec.Common.Internal.LocalServer
{
    /// <summary>
    /// A game module of the local server.
    /// </summary>
    public interface IMiniAppsLocalModule
    {
        void Init(LocalServerBalances balances, AxTcpClient<PClientRequest, PClientResponse>.DReceiveDelegate onReceiveEvent);

        /// <summary>
        /// Fills the response and returns true when the request carries this module's game.
        /// </summary>
        bool RequestHandle(PClientRequest request, PClientResponse response);

        void Update(float time);
    }

    public class MemoryDataHold<TKey, TValue> : IGameDataHold<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _data = new Dictionary<TKey, TValue>();

        public void SaveData(TKey key, TValue data) => _data[key] = data;
        public TValue LoadData(TKey key) => _data.TryGetValue(key, out var data) ? data : default;
        public void RemoveData(TKey key) => _data.Remove(key);
        public Dictionary<TKey, TValue> LoadAllData() => _data;
    }

    /// <summary>
    /// One balance per place 1..Places, in place order, each opening with OpeningBalance.
    /// </summary>
    public class LocalServerBalances
    {
        public const uint Places = 8;
        public const ulong OpeningBalance = 100000;
        public const string Currency = "FUN";

        public IGameDataHold<uint, PBalance> Balances { get; } = new MemoryDataHold<uint, PBalance>();

        public LocalServerBalances()
        {
            for (uint place = 1; place <= Places; place++)
            {
                Balances.SaveData(place, new PBalance { Place = place, Value = OpeningBalance, Currency = Currency });
            }
        }

        public void ChangeBalance(uint place, long delta)
        {
            // A new message each time, so a response already made keeps the balance it was sent with.
            var balance = Balances.LoadData(place).Clone();
            balance.Value = (ulong)((long)balance.Value + delta);
            Balances.SaveData(place, balance);
        }
    }

    /// <summary>
    /// The scene's stand-in for the game server: registers with the game client, answers a
    /// request without a game body (a ping) with the balances, and passes the others on.
    /// </summary>
    public abstract class AGameLocalServer : MonoBehaviour
    {
        public LocalServerBalances Balances { get; } = new LocalServerBalances();

        protected void Awake()
        {
            GameClient.Instance.Server = this;
        }

        protected void OnDestroy()
        {
            if (GameClient.Instance.Server == this)
            {
                GameClient.Instance.Server = null;
            }
        }

        public void OnReceiveEvent(PClientResponse response)
        {
            GameClient.Instance.Receive(response);
        }

        public PClientResponse Handle(PClientRequest request)
        {
            if (request.Frog == null && request.Balloon == null && request.SplitPilot == null && request.Tower == null && request.Plinko == null)
            {
                var response = new PClientResponse();
                response.Balances.AddRange(Balances.Balances.LoadAllData().Values);
                return response;
            }
            return RequestHandle(request);
        }

        public abstract PClientResponse RequestHandle(PClientRequest request);
    }
}
