/*
 * Declares a handler that takes client responses and offers reconnect and pin requests, each
 * answering with an observable of responses.
 */
using System;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace SolreTec.Common.Internal.Client
{
    public interface IGameClientHandler
    {
        void ResponseHandle(PClientResponse clientResponse);

        IObservable<PClientResponse> RequestReconnect();
        IObservable<PClientResponse> RequestPin();
    }
}
