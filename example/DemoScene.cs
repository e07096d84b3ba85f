/*
 * Builds a scene with a client wrapper and two player scopes, each also carrying a BalanceUpdater,
 * and hooks Hall's command and show to those scopes.
 */
using System.Linq;
using SolreTec.Demo;
using UnityEngine;
using ZalmeNo.Base;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace Example
{
    /// <summary>
    /// The demo frogger scene: two player scopes (players 1 and 2), each with its balance poll,
    /// against the local server. `fsm N EVENT ARG` sends scope N's FSM the event its button would.
    /// </summary>
    public static class DemoScene
    {
        public static Hall Build()
        {
            var hall = Hall.Scene();
            Hall.Add<DemoClientWrapper>("ClientWrapper");
            var scopes = new[] { Player(1), Player(2) };
            hall.SceneCommand = words =>
            {
                // A scope is picked only for "fsm" with at least three words, by comparing
                // words[1] to the index as text: "fsm 2 Bet 5" picks player 2 and sends event Bet
                // with the arguments [5], while "fsm 3 Bet" finds no scope.
                var scope = words[0] == "fsm" && words.Length > 2 ? scopes.FirstOrDefault(s => s.playerIndex.ToString() == words[1]) : null;
                scope?.GetComponent<BinderScope>().Fsm.Invoke(words[2], words.Skip(3).ToArray());
                // Null makes Hall report an unknown command; an empty string means a known command
                // that prints nothing, after which Hall waits 0.2 seconds.
                return scope == null ? null : "";
            };
            hall.SceneShow = () => string.Concat(scopes.Select(Show));
            return hall;
        }

        private static PlayerScope Player(int index)
        {
            var player = new GameObject("Player " + index);
            var scope = player.AddComponent<PlayerScope>();
            scope.playerIndex = index;
            player.AddComponent<BalanceUpdater>();
            return scope;
        }

        private static string Show(PlayerScope player)
        {
            var scope = player.GetComponent<BinderScope>();
            var model = scope.Model;
            return $"Player {player.playerIndex}: state {scope.Fsm.CurrentName ?? "-"}, balance {model.Get<PBalance>("Balance")?.Value}, bet {model.GetLong("Bet")} (index {model.GetInt("BetIndex")} of {string.Join(",", model.GetArrayOfUInt("BetList"))})\n"
                + $"  BalanceText: {model.GetString("BalanceText")} | BetText: {model.GetString("BetText")}\n";
        }
    }
}
