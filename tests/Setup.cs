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
        private static List<IMiniAppsLocalModule> Modules => (List<IMiniAppsLocalModule>)typeof(MiniAppsLocalServer).GetField("_handlers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameClient.Instance.Server);

        /// <summary>
        /// The scene's local server module of type T.
        /// </summary>
        public static T Module<T>()
        {
            return Modules.OfType<T>().Single();
        }

        /// <summary>
        /// Runs the command with the module of type T taken out of the server, so the requests it
        /// sends fail as the stream's error.
        /// </summary>
        public static void Without<T>(System.Action command) where T : IMiniAppsLocalModule
        {
            var module = Module<T>();
            Modules.Remove(module);
            command();
            Modules.Add(module);
        }
    }
}
