using System;
using System.Reactive.Linq;
using Google.Protobuf;
using SolreTec.Common.Internal.LocalServer;
using ZalmeNo.Internal;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace SolreTec.Common.Internal.Client
{
    /// <summary>
    /// Hands each request to the scene's local server in process and returns its answer; an
    /// exception thrown while handling becomes the stream's error.
    /// </summary>
    public class GameClient
    {
        private static GameClient _instance;

        public static GameClient Instance => _instance ?? (_instance = new GameClient());

        public AGameLocalServer Server { get; set; }

        /// <summary>
        /// Receives the messages the server sends on its own.
        /// </summary>
        public IGameClientHandler Handler { get; set; }

        public ByteString Token { get; } = ByteString.CopyFrom(Guid.NewGuid().ToByteArray());

        public string TokenHex => Convert.ToHexString(Token.ToByteArray()).ToLower();

        public bool Connected => Server != null;

        /// <summary>
        /// The seats now playing: the hall's "PlayersCount", or the demo's "PlayerCount".
        /// </summary>
        public PPlayersCount GetPlayerCount()
        {
            var count = ZalmeNo.Settings.Model.GetInt("PlayersCount", ZalmeNo.Settings.Model.GetInt("PlayerCount"));
            return new PPlayersCount { PlayerCount = (uint)Math.Max(0, count) };
        }

        public IObservable<PClientResponse> Request(PClientRequest request, ByteString trx = null, bool addConnection = false)
        {
            try
            {
                if (request == null)
                {
                    throw new TcpException(ETcpExceptionType.RequestIsNull, "Request is null");
                }
                if (!Connected)
                {
                    throw new TcpException(ETcpExceptionType.NotConnected, "No server");
                }
                return Observable.Return(Server.Handle(request));
            }
            catch (Exception e)
            {
                return Observable.Throw<PClientResponse>(e);
            }
        }

        public void Receive(PClientResponse response)
        {
            Handler?.ResponseHandle(response);
        }
    }
}
