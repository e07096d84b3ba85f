/*
 * Builds, sends and checks mini-game requests over the shared GameClient connection. Each Request
 * overload wraps one game's payload in a PClientRequest with a transaction id, the client token,
 * the player count and a subscription to that game's module. It then maps the reply: a missing
 * game part or a non-OK status becomes an exception, and a good reply is first passed to every
 * registered module. The singleton installs itself as GameClient's handler, so responses given to
 * ResponseHandle reach the same modules.
 */
using System;
using System.Collections.Generic;
using SolreTec.Common.Internal.Client;
using SolreTec.MiniAppsCommon.Client.Modules;
using ZalmeNo;
using ZalmeNo.Internal;
using ZalmeNo.Internal.Proto.QuadaNia;
using UniRx;
using Model = ZalmeNo.Settings.Model;
using Logger = log4net.ILog;

namespace SolreTec.MiniAppsCommon.Client
{
    public class MiniAppsGameClient : IGameClientHandler
    {
        private static MiniAppsGameClient _instance;
        /// <summary>
        /// Response handlers, run in list order for each successful game reply and for each
        /// response given to ResponseHandle; the list is filled once in the constructor.
        /// </summary>
        private readonly List<AGameClientModule> _modules;

        /// <summary>
        /// Created lazily on first access; because the constructor sets
        /// GameClient.Instance.Handler, reading Instance is what makes this class the handler.
        /// </summary>
        public static MiniAppsGameClient Instance => _instance ?? (_instance = new MiniAppsGameClient());

        public IObservable<PClientResponse> Request(PFrogGameRequest gameRequest, PClientRequest request = null, uint playerId = 0)
        {
            if (gameRequest == null)
            {
                throw new TcpException(ETcpExceptionType.RequestIsNull, "Frog request is null");
            }
            // The transaction id after CheckAndGetTrx is written back into the payload and also
            // passed to GameClient.Request, so both carry the same value.
            gameRequest.Trx = InternalUtils.CheckAndGetTrx(gameRequest.Trx);
            gameRequest.Token = GameClient.Instance.Token;
            // A caller may pass a prepared envelope to send extra fields; Module, the game
            // payload, PlayersCount and Connection on it are then overwritten.
            request = request ?? new PClientRequest { PlaceId = playerId };
            request.Module = PModule.PGamesFrog;
            request.Frog = gameRequest;
            request.PlayersCount = GameClient.Instance.GetPlayerCount();
            // This overrides PlaceId even on a caller-supplied envelope. The Balloon, SplitPilot
            // and Plinko overloads lack this step, so there a passed-in request keeps its own
            // PlaceId.
            request.PlaceId = playerId;
            InsertConnection(request, PModule.PGamesFrog);

            // ObserveOnMainThread moves the checks and module handlers below onto Unity's main
            // thread; an exception thrown inside Select ends the stream with OnError for the
            // subscriber.
            return GameClient.Instance.Request(request, gameRequest.Trx).ObserveOnMainThread().Select(res =>
            {
                // A reply without the Frog part counts as a failure even though the transport
                // delivered it.
                if (res.Frog == null)
                {
                    throw new TcpException(ETcpExceptionType.ResponseIsNull, "Frog response is null");
                }
                // A non-OK status fails the stream with the status and the server's description,
                // and the modules are not run.
                if (res.Frog.Status != PFrogGameStatus.PFrogStatusOk)
                {
                    throw new GameTcpException<PFrogGameStatus>(res.Frog.Status, res.Frog.StatusDescription);
                }
                // Modules see only replies that passed both checks; the response then goes to the
                // subscriber unchanged.
                _modules.ForEach(m => m.OnResponseHandler(res));
                return res;
            });
        }

        /// <summary>
        /// Same steps as the Frog overload, but reading the Tower part and checking for
        /// PTowerStatusOk.
        /// </summary>
        public IObservable<PClientResponse> Request(PTowerGameRequest gameRequest, PClientRequest request = null, uint playerId = 0)
        {
            if (gameRequest == null)
            {
                throw new TcpException(ETcpExceptionType.RequestIsNull, "Tower request is null");
            }
            gameRequest.Trx = InternalUtils.CheckAndGetTrx(gameRequest.Trx);
            gameRequest.Token = GameClient.Instance.Token;
            request = request ?? new PClientRequest { PlaceId = playerId };
            request.Module = PModule.PGamesTower;
            request.Tower = gameRequest;
            request.PlayersCount = GameClient.Instance.GetPlayerCount();
            request.PlaceId = playerId;
            InsertConnection(request, PModule.PGamesTower);

            return GameClient.Instance.Request(request, gameRequest.Trx).ObserveOnMainThread().Select(res =>
            {
                if (res.Tower == null)
                {
                    throw new TcpException(ETcpExceptionType.ResponseIsNull, "Tower response is null");
                }
                if (res.Tower.Status != PTowerGameStatus.PTowerStatusOk)
                {
                    throw new GameTcpException<PTowerGameStatus>(res.Tower.Status, res.Tower.StatusDescription);
                }
                _modules.ForEach(m => m.OnResponseHandler(res));
                return res;
            });
        }

        /// <summary>
        /// Same steps as the Frog overload, for the Balloon part.
        /// </summary>
        public IObservable<PClientResponse> Request(PBalloonGameRequest gameRequest, PClientRequest request = null, uint playerId = 0)
        {
            if (gameRequest == null)
            {
                throw new TcpException(ETcpExceptionType.RequestIsNull, "Balloon request is null");
            }
            gameRequest.Trx = InternalUtils.CheckAndGetTrx(gameRequest.Trx);
            gameRequest.Token = GameClient.Instance.Token;
            request = request ?? new PClientRequest { PlaceId = playerId };
            request.Module = PModule.PGamesBalloon;
            request.Balloon = gameRequest;
            request.PlayersCount = GameClient.Instance.GetPlayerCount();
            // No PlaceId reassignment follows, so playerId only reaches the request when request
            // was null.
            InsertConnection(request, PModule.PGamesBalloon);

            return GameClient.Instance.Request(request, gameRequest.Trx).ObserveOnMainThread().Select(res =>
            {
                if (res.Balloon == null)
                {
                    throw new TcpException(ETcpExceptionType.ResponseIsNull, "Balloon response is null");
                }
                if (res.Balloon.Status != PBalloonGameStatus.PBalloonStatusOk)
                {
                    throw new GameTcpException<PBalloonGameStatus>(res.Balloon.Status, res.Balloon.StatusDescription);
                }
                _modules.ForEach(m => m.OnResponseHandler(res));
                return res;
            });
        }

        /// <summary>
        /// Same steps for the SplitPilot part; its success value is PSplitPilotStatus.Ok rather
        /// than a name like the other status enums.
        /// </summary>
        public IObservable<PClientResponse> Request(PSplitPilotGameRequest gameRequest, PClientRequest request = null, uint playerId = 0)
        {
            if (gameRequest == null)
            {
                throw new TcpException(ETcpExceptionType.RequestIsNull, "SplitPilot request is null");
            }
            gameRequest.Trx = InternalUtils.CheckAndGetTrx(gameRequest.Trx);
            gameRequest.Token = GameClient.Instance.Token;
            request = request ?? new PClientRequest { PlaceId = playerId };
            request.Module = PModule.PGamesSplitPilot;
            request.SplitPilot = gameRequest;
            request.PlayersCount = GameClient.Instance.GetPlayerCount();
            InsertConnection(request, PModule.PGamesSplitPilot);

            return GameClient.Instance.Request(request, gameRequest.Trx).ObserveOnMainThread().Select(res =>
            {
                if (res.SplitPilot == null)
                {
                    throw new TcpException(ETcpExceptionType.ResponseIsNull, "SplitPilot response is null");
                }
                if (res.SplitPilot.Status != PSplitPilotStatus.Ok)
                {
                    throw new GameTcpException<PSplitPilotStatus>(res.SplitPilot.Status, res.SplitPilot.StatusDescription);
                }
                _modules.ForEach(m => m.OnResponseHandler(res));
                return res;
            });
        }

        /// <summary>
        /// Same steps for the Plinko part; PlaceId is handled as in the Balloon overload.
        /// </summary>
        public IObservable<PClientResponse> Request(PPlinkoGameRequest gameRequest, PClientRequest request = null, uint playerId = 0)
        {
            if (gameRequest == null)
            {
                throw new TcpException(ETcpExceptionType.RequestIsNull, "Plinko request is null");
            }
            gameRequest.Trx = InternalUtils.CheckAndGetTrx(gameRequest.Trx);
            gameRequest.Token = GameClient.Instance.Token;
            request = request ?? new PClientRequest { PlaceId = playerId };
            request.Module = PModule.PGamesPlinko;
            request.Plinko = gameRequest;
            request.PlayersCount = GameClient.Instance.GetPlayerCount();
            InsertConnection(request, PModule.PGamesPlinko);

            return GameClient.Instance.Request(request, gameRequest.Trx).ObserveOnMainThread().Select(res =>
            {
                if (res.Plinko == null)
                {
                    throw new TcpException(ETcpExceptionType.ResponseIsNull, "Plinko response is null");
                }
                if (res.Plinko.Status != PPlinkoGameStatus.PPlinkoStatusOk)
                {
                    throw new GameTcpException<PPlinkoGameStatus>(res.Plinko.Status, res.Plinko.StatusDescription);
                }
                _modules.ForEach(m => m.OnResponseHandler(res));
                return res;
            });
        }

        private IObservable<PClientResponse> Reconnect()
        {
            return Request(new PFrogGameRequest { Info = true });
        }

        /// <summary>
        /// Overwrites any Connection the caller set with a subscribe request naming only this one
        /// module.
        /// </summary>
        private void InsertConnection(PClientRequest request, PModule module)
        {
            request.Connection = new PConnection
            {
                Type = PRequestType.Subscribe,
                Modules = { module },
            };
        }

        /// <summary>
        /// Entry point of the handler interface: every module gets the response, and each one looks
        /// for its own game part.
        /// </summary>
        public void ResponseHandle(PClientResponse clientResponse)
        {
            _modules.ForEach(m => m.OnResponseHandler(clientResponse));
        }

        public IObservable<PClientResponse> RequestReconnect()
        {
            // Sends a bare ping carrying the current time as a Windows file time (100-nanosecond
            // ticks since 1601, UTC) and the player count, with no module or token; the reply
            // skips status checks and module dispatch.
            return GameClient.Instance.Request(new PClientRequest
            {
                Ping = new PPing
                {
                    Time = (ulong)DateTime.Now.ToFileTime()
                },
                PlayersCount = GameClient.Instance.GetPlayerCount()
            }).ObserveOnMainThread();
        }

        public IObservable<PClientResponse> RequestPin()
        {
            // Sends only PGamesUnknownOrAll as the module, with no payload, token or player count;
            // the raw reply is returned without checks or module dispatch.
            return GameClient.Instance.Request(new PClientRequest
            {
                Module = PModule.PGamesUnknownOrAll,
            }).ObserveOnMainThread();
        }

        public MiniAppsGameClient()
        {
            // Makes this instance GameClient's response handler; constructing another instance
            // through this public constructor moves that role to the new one.
            GameClient.Instance.Handler = this;
            // Every module sees every dispatched response; the Frog, Balloon, SplitPilot and Tower
            // modules each write their own state under the same P{PlaceId}State key.
            _modules = new List<AGameClientModule>
            {
                new MiniAppsGameClientModule(),
                new FrogGameClientModule(),
                new BalloonGameClientModule(),
                new SplitPilotGameClientModule(),
                new TowerGameClientModule(),
                new PlinkoGameClientModule()
            };
        }
    }
}
