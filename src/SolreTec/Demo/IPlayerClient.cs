/*
 * Declares a player client that sends requests and returns their responses as observables, plus a
 * variant for the frog game.
 */
using System;
using Google.Protobuf;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace SolreTec.Demo
{
    public interface IPlayerClient
    {
        int PlayerIndex { get; }

        /// <summary>
        /// The trx argument is optional and defaults to null.
        /// </summary>
        IObservable<PClientResponse> Request(PClientRequest req,
            ByteString                                    trx = null);
    }
    
    public interface IPlayerClientFrog : IPlayerClient
    {
        /// <summary>
        /// Adds an overload that takes the frog request type. A call with a PFrogGameRequest
        /// resolves to this overload, and one with a PClientRequest resolves to the inherited one.
        /// </summary>
        IObservable<PFrogGameResponse> Request(PFrogGameRequest req,
                                               ByteString       trx = null);
    }
}
