using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ZalmeNo.Base;

namespace Example
{
    /// <summary>
    /// The debug panels: a Frog panel (player 1) and a SplitPilot panel (player 2), each with its
    /// bet and take buttons and its texts. `button NAME` clicks a button (FrogBet, FrogTake,
    /// PilotBet, PilotTake) as the screen would.
    /// </summary>
    public static class PanelsScene
    {
        private static readonly string[] Texts = { "_stateInfo", "_betInfo", "_balance", "_win", "_kf" };

        public static Hall Build()
        {
            var hall = Hall.Scene();
            var buttons = new Dictionary<string, Button>();
            var frog = Panel<Test.FrogPlayerTest>("Frog", buttons);
            frog.PlayerId = 1;
            var pilot = Panel<SplitPilotPlayerTest>("Pilot", buttons);
            pilot.PlayerId = 2;
            hall.SceneCommand = words => words[0] == "button" && words.Length > 1 && buttons.TryGetValue(words[1], out var button) ? Click(button) : null;
            hall.SceneShow = () => Show(frog, 1) + Show(pilot, 2);
            return hall;
        }

        private static T Panel<T>(string name, Dictionary<string, Button> buttons) where T : MonoBehaviourLight
        {
            var panel = new GameObject(name).AddComponent<T>();
            foreach (var text in Texts)
            {
                Hall.SetField(panel, text, Hall.Child(panel.gameObject, name + text).AddComponent<TextMeshProUGUI>());
            }
            Hall.SetField(panel, "_betBtn", buttons[name + "Bet"] = Hall.Child(panel.gameObject, name + "Bet").AddComponent<Button>());
            Hall.SetField(panel, "_takeBtn", buttons[name + "Take"] = Hall.Child(panel.gameObject, name + "Take").AddComponent<Button>());
            return panel;
        }

        /// <summary>
        /// A listener's exception is logged, as the screen's event system does.
        /// </summary>
        private static string Click(Button button)
        {
            try
            {
                button.onClick.Invoke();
                return "";
            }
            catch (Exception e)
            {
                return $"{button.name} failed: {e.Message}\n";
            }
        }

        /// <summary>
        /// The panel's texts, and the model values they are read from.
        /// </summary>
        private static string Show(Component panel, int player)
        {
            var model = ZalmeNo.Settings.Model.Instance;
            var values = new[] { "Balance", "State", "PilotBet" }.Where(k => model.ContainsKey($"P{player}{k}")).Select(k => $"P{player}{k} {model.Get($"P{player}{k}")}");
            var texts = panel.GetComponentsInChildren<TMP_Text>().Select(t => $"{t.gameObject.name}: {t.text.Replace("\n", " ").Trim()}");
            return $"{panel.gameObject.name} panel (player {player}): {string.Join(", ", values)}\n  {string.Join(" | ", texts)}\n";
        }
    }
}
