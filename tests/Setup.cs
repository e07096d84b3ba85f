using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SolreTec.Common.Internal.Client;
using SolreTec.Common.Internal.LocalServer;
using Test;
using Xunit;

// The engine stand-in, the settings and the game client are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiniGames.Tests
{
    internal static class LocalServer
    {
        /// <summary>
        /// The scene's local server module of type T.
        /// </summary>
        public static T Module<T>()
        {
            var modules = (List<IMiniAppsLocalModule>)typeof(MiniAppsLocalServer).GetField("_handlers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameClient.Instance.Server);
            return modules.OfType<T>().Single();
        }
    }
}
