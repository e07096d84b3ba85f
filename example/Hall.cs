/*
 * Builds the test hall from the project's own components and drives it with text commands. Every
 * scene begins with Scene, which clears the shared state through Reset and adds the main script
 * and the local server. Build and Joysticks then add the game updater, a device manager, a seat
 * prefab with its lobby, and a controller given the games and that prefab. Command turns a typed
 * line into input calls, advances frames through Wait and falls back to a scene's SceneCommand.
 * Show reports the seats in MiniGamesController.ActivePlayers unless a scene supplies SceneShow.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using RavingBots.MultiInput;
using Rewired;
using SolreTec;
using SolreTec.Common.Device;
using SolreTec.Common.Internal.Client;
using SolreTec.Demo;
using Test;
using TMPro;
using UnityEngine;
using ZalmeNo.Base;
using ZalmeNo.Model;

namespace Example
{
    /// <summary>
    /// The hall scene built from the project's classes, and the typed commands that drive it.
    /// </summary>
    public class Hall
    {
        /// <summary>
        /// When set, waits pace the frames to the wall clock (the seats' disconnect timeout counts
        /// real time).
        /// </summary>
        public bool RealTime;

        public MiniGamesController Controller { get; private set; }

        public ADeviceManager Devices { get; private set; }

        /// <summary>
        /// Commands of another scene: given the command's words, returns what it prints, or null
        /// for a command it does not know.
        /// </summary>
        public Func<string[], string> SceneCommand;

        /// <summary>
        /// What `show` prints in another scene.
        /// </summary>
        public Func<string> SceneShow;

        /// <summary>
        /// A new scene with the text setup and the local server.
        /// </summary>
        public static Hall Scene()
        {
            // Must come before the Add calls, so the objects added here belong to the new scene.
            Reset();
            Add<MainScript>("MainScript");
            Add<MiniAppsLocalServer>("LocalServer");
            return new Hall();
        }

        public static Hall Build(params GameObject[] gamePrefabs)
        {
            return Build(() => Add<MultiDeviceManager>("DeviceManager"), gamePrefabs);
        }

        /// <summary>
        /// The hall with the joystick-only RewiredJsDeviceManager in place of MultiDeviceManager,
        /// set as a scene sets it: buttons 1 to 4 are the first and second buttons, scroll up and
        /// scroll down.
        /// </summary>
        public static Hall Joysticks(params GameObject[] gamePrefabs)
        {
            return Build(() =>
            {
                var holder = new GameObject("DeviceManager");
                // The holder stays inactive while the lists are filled; Unity holds back Awake and
                // OnEnable on an inactive object, so the manager only starts once it is
                // configured.
                holder.SetActive(false);
                var manager = holder.AddComponent<RewiredJsDeviceManager>();
                manager.FirstButton = new List<string> { "Button 1" };
                manager.SecondButton = new List<string> { "Button 2" };
                manager.ScrollMoveUp = new List<string> { "Button 3" };
                manager.ScrollMoveDown = new List<string> { "Button 4" };
                manager.DeviceFileName = "players_joysticks.device";
                holder.SetActive(true);
                return manager;
            }, gamePrefabs);
        }

        /// <summary>
        /// The device manager is made after the game updater, and the seat prefab and lobby are
        /// made before the controller, which receives both.
        /// </summary>
        private static Hall Build(Func<ADeviceManager> devices, GameObject[] gamePrefabs)
        {
            var hall = Scene();
            Add<MiniGamesGameUpdater>("GameUpdater");
            hall.Devices = devices();

            var seat = FrameLoop.CreatePrefab("Player");
            seat.AddComponent<BinderScopeExt>();
            var player = seat.AddComponent<MiniGamePlayer>();
            Child(seat, "Camera").AddComponent<Camera>();
            var message = Child(seat, "DisconnectMessage");
            // The disconnect message's object and text are private fields, so they are set by
            // reflection.
            player.DisconnectMessage = new PlayerDisconnectMessage();
            SetField(player.DisconnectMessage, "_disconnectMessage", message);
            SetField(player.DisconnectMessage, "_tDisconnectMessage", Child(message, "Text").AddComponent<TextMeshProUGUI>());
            message.SetActive(false);

            // Each game prefab is paired with new Sprite objects for its lobby logo and
            // background.
            var games = gamePrefabs.Select(p => new MiniGamesController.GameData { GamePrefab = p, LobbyLogo = new Sprite(), LobbyBG = new Sprite() }).ToArray();
            LobbyPrefab.Build(seat, games);

            var controller = new GameObject("MiniGamesController");
            // Inactive again until Games, PlayerPrefab and the private MainCamRef are set, so its
            // start-up code sees them.
            controller.SetActive(false);
            hall.Controller = controller.AddComponent<MiniGamesController>();
            hall.Controller.Games = games;
            hall.Controller.PlayerPrefab = player;
            SetField(hall.Controller, "MainCamRef", Child(controller, "MainCamera").AddComponent<Camera>());
            controller.SetActive(true);
            return hall;
        }

        /// <summary>
        /// A new scene: no objects, devices, models or server.
        /// </summary>
        public static void Reset()
        {
            FrameLoop.Reset();
            InputManager.UnplugAll();
            ReInput.UnplugAll();
            // Fresh SimpleModels and a fresh FSM replace the shared instances, dropping every
            // value from earlier scenes.
            ZalmeNo.Settings.Model.Instance = new SimpleModel();
            ZalmeNo.Settings.GlobalModel.Instance = new SimpleModel();
            ZalmeNo.Settings.Fsm.Instance = new ZalmeNo.FSM.FSM();
            GameClient.Instance.Server = null;
        }

        public static T Add<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        public static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        public static void SetField(object target, string name, object value)
        {
            // Searches the public and non-public instance fields of the runtime type only; a
            // misspelled name makes GetField return null and SetValue throw
            // NullReferenceException.
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        public MiniGamePlayer Seat(int index)
        {
            // Null when no seat is active at that index.
            return MiniGamesController.ActivePlayers.TryGetValue(index, out var seat) ? seat : null;
        }

        public void Wait(float seconds)
        {
            // Each tick advances a fixed 1/30 second, and the loop runs until t reaches seconds,
            // so Wait(0.2) runs about six ticks and Wait(0) runs none.
            const float step = 1f / 30f;
            var start = DateTime.Now;
            for (float t = 0; t < seconds; t += step)
            {
                FrameLoop.Tick(step);
                if (RealTime)
                {
                    // The time left before this tick's moment on the wall clock; when the frames
                    // run behind, it is negative and nothing sleeps, so the loop never skips ticks
                    // to catch up.
                    var ahead = start.AddSeconds(t + step) - DateTime.Now;
                    if (ahead > TimeSpan.Zero)
                    {
                        System.Threading.Thread.Sleep(ahead);
                    }
                }
            }
        }

        /// <summary>
        /// Runs one typed command; returns what it prints.
        /// </summary>
        public string Command(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            // The number after the command, or 0 when it is missing or not a number; arg is
            // everything from the third word on, so "press 2 left" gives id 2 and arg left.
            int id = words.Length > 1 && int.TryParse(words[1], out var n) ? n : 0;
            string arg = string.Join(" ", words.Skip(2));
            switch (words[0])
            {
                case "mouse":
                    InputManager.PlugMouse(id);
                    break;
                case "unplug":
                    InputManager.UnplugMouse(id);
                    ReInput.UnplugJoystick(id);
                    break;
                case "joy":
                    ReInput.PlugJoystick(id, "Joystick " + id);
                    break;
                case "press":
                    // Down, then up, with no frame ticked between them; the 0.2 second wait
                    // follows after the switch.
                    Buttons(id, arg, true);
                    Buttons(id, arg, false);
                    break;
                case "down":
                case "up":
                    Buttons(id, arg, words[0] == "down");
                    break;
                case "scroll":
                    InputManager.Scroll(id, arg == "up" ? 1 : -1);
                    break;
                case "joypress":
                    ReInput.SetButton(id, arg, true);
                    // Unlike press, a joystick press holds the button for 0.1 seconds of frames
                    // before releasing it.
                    Wait(0.1f);
                    ReInput.SetButton(id, arg, false);
                    break;
                case "key":
                    // Takes the key name from the second word, ignoring case; an unknown name
                    // throws from Enum.Parse.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    break;
                case "wait":
                    // Returns at once, so wait adds no 0.2 seconds of its own.
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return "";
                case "show":
                    return Show();
                default:
                    // Reached only for words that Hall does not handle itself; a scene without
                    // SceneCommand reports every such word as unknown.
                    var printed = SceneCommand?.Invoke(words);
                    if (printed == null)
                    {
                        return "unknown command: " + line + "\n";
                    }
                    Wait(0.2f);
                    return printed;
            }
            Wait(0.2f);
            return "";
        }

        private static void Buttons(int id, string which, bool down)
        {
            // "left" sets only the left mouse button and "right" only the right one; any other
            // arg, the empty one included, sets both.
            if (which != "right")
            {
                InputManager.SetButton(id, InputCode.MouseLeft, down);
            }
            if (which != "left")
            {
                InputManager.SetButton(id, InputCode.MouseRight, down);
            }
        }

        /// <summary>
        /// Each seat: index, game, FSM state, balance, bet, win and its active texts.
        /// </summary>
        public string Show()
        {
            if (SceneShow != null)
            {
                return SceneShow();
            }
            var text = new StringBuilder();
            foreach (var pair in MiniGamesController.ActivePlayers.OrderBy(p => p.Key))
            {
                var seat = pair.Value;
                var model = seat.binderScope.Model;
                // A seat with no current game, or with that game inactive, is reported as Lobby.
                var game = seat.CurrentGameObj && seat.CurrentGameObj.activeSelf ? seat.CurrentGameData.GamePrefab.name : "Lobby";
                text.AppendLine($"Seat {pair.Key}: {game}, state {seat.binderScope.Fsm?.CurrentName ?? "-"}, balance {model.Get<ulong>("BalanceValue")}, bet {model.Get<ulong>("BetValue")}, win {model.Get<ulong>("WinAmount")}");
                // Only texts that are not empty are listed.
                var texts = seat.GetComponentsInChildren<TMP_Text>().Where(t => !string.IsNullOrEmpty(t.text)).Select(t => $"{t.gameObject.name}: {t.text}");
                text.AppendLine("  " + string.Join(" | ", texts));
            }
            return text.Length == 0 ? "No seats\n" : text.ToString();
        }
    }
}
