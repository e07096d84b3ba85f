using System;
using Google.Protobuf;

namespace ZalmeNo.Internal
{
    public enum ETcpExceptionType
    {
        RequestIsNull,
        ResponseIsNull,
        NotConnected,
    }

    public class TcpException : Exception
    {
        public ETcpExceptionType Type { get; }

        public TcpException(ETcpExceptionType type, string message) : base($"{type}: {message}")
        {
            Type = type;
        }
    }

    /// <summary>
    /// A game module's refusal, with the game's own status.
    /// </summary>
    public class GameTcpException<TStatus> : Exception
    {
        public TStatus Status { get; }

        public GameTcpException(TStatus status, string description) : base($"{status}: {description}")
        {
            Status = status;
        }
    }

    public class AxTcpClient<TRequest, TResponse>
    {
        /// <summary>
        /// A message that the server sends without a request.
        /// </summary>
        public delegate void DReceiveDelegate(TResponse response);
    }

    public static class InternalUtils
    {
        /// <summary>
        /// Keeps a given transaction id and makes a new one for an empty one.
        /// </summary>
        public static ByteString CheckAndGetTrx(ByteString trx)
        {
            return trx == null || trx.IsEmpty ? ByteString.CopyFrom(Guid.NewGuid().ToByteArray()) : trx;
        }
    }
}
