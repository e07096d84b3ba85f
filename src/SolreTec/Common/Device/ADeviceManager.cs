using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalmeNo;
using ZalmeNo.Base;

namespace SolreTec.Common.Device
{
    /// <summary>
    /// Gives each device a player seat, publishes the seats as GlobalModel "PlayersDevices" and
    /// passes each seat's buttons on as "OnP{N}DeviceBtn" on the scene model.
    /// </summary>
    public abstract class ADeviceManager : MonoBehaviourLight
    {
        private class PlayerDevice : APlayerDevice
        {
            public string Location;
        }

        /// <summary>
        /// File of "index TAB location" lines that keeps each device's seat across runs; none when
        /// empty.
        /// </summary>
        public virtual string DeviceFileName { get; set; }

        /// <summary>
        /// Every seat of this run, by PlayerIndex; a seat whose device is gone stays, not connected.
        /// </summary>
        protected readonly List<APlayerDevice> playerDevices = new List<APlayerDevice>();

        private Dictionary<string, int> _savedIndexes;

        /// <summary>
        /// Per seat: bit 1 first button held, bit 2 second button held, bit 4 a double press is
        /// under way.
        /// </summary>
        private readonly Dictionary<APlayerDevice, int> _buttons = new Dictionary<APlayerDevice, int>();

        private Dictionary<string, int> SavedIndexes => _savedIndexes ??= Load();

        protected virtual void Start()
        {
        }

        /// <summary>
        /// Matches the devices to seats: a known device keeps its seat (by id, or by location when
        /// it comes back), a new one gets its saved index if free, else the lowest free index from
        /// 1. Publishes and saves when anything changed.
        /// </summary>
        protected void Refresh(List<ICustomDevice> devices)
        {
            var before = Describe();
            foreach (var player in playerDevices)
            {
                player.IsConnected = devices.Any(d => d.Id == player.DeviceId);
            }

            foreach (var device in devices)
            {
                var player = playerDevices.FirstOrDefault(p => p.DeviceId == device.Id)
                             ?? playerDevices.OfType<PlayerDevice>().FirstOrDefault(p => !p.IsConnected && p.Location == device.Location)
                             ?? AddPlayer(device.Location);
                player.DeviceId = device.Id;
                player.IsConnected = true;
                device.PlayerDevice = player;
            }

            if (Describe() == before)
            {
                return;
            }

            playerDevices.Sort((a, b) => a.PlayerIndex.CompareTo(b.PlayerIndex));
            Settings.GlobalModel.SilentSet("PlayersDevices", playerDevices);
            Settings.GlobalModel.Refresh("PlayersDevices");
            Save();
        }

        /// <summary>
        /// Raises the seat's "OnP{N}DeviceBtn"(code, down). While the first and second buttons are
        /// held together it also raises DoubleButton down, then up at the first release, and the
        /// single releases that end a double press are not passed on.
        /// </summary>
        protected void OnDeviceEvent(APlayerDevice device, ECustomInputCode code, bool down)
        {
            if (device == null)
            {
                return;
            }

            if (code != ECustomInputCode.FirstButton && code != ECustomInputCode.SecondButton)
            {
                Send(device, code, down);
                return;
            }

            _buttons.TryGetValue(device, out var state);
            var bit = code == ECustomInputCode.FirstButton ? 1 : 2;
            var held = state & 3;
            var now = down ? held | bit : held & ~bit;
            if ((state & 4) == 0)
            {
                Send(device, code, down);
            }

            if (now == 3 && held != 3)
            {
                state |= 4;
                Send(device, ECustomInputCode.DoubleButton, true);
            }
            else if (held == 3 && now != 3)
            {
                Send(device, ECustomInputCode.DoubleButton, false);
            }

            _buttons[device] = now == 0 ? 0 : (state & 4) | now;
        }

        protected void Save()
        {
            foreach (var player in playerDevices.OfType<PlayerDevice>())
            {
                SavedIndexes[player.Location ?? ""] = player.PlayerIndex;
            }

            if (!string.IsNullOrEmpty(DeviceFileName))
            {
                File.WriteAllLines(DeviceFileName, SavedIndexes.Select(s => s.Value + "\t" + s.Key));
            }
        }

        private Dictionary<string, int> Load()
        {
            var saved = new Dictionary<string, int>();
            if (!string.IsNullOrEmpty(DeviceFileName) && File.Exists(DeviceFileName))
            {
                foreach (var parts in File.ReadAllLines(DeviceFileName).Select(l => l.Split('\t')))
                {
                    if (parts.Length == 2 && int.TryParse(parts[0], out var index))
                    {
                        saved[parts[1]] = index;
                    }
                }
            }

            return saved;
        }

        private APlayerDevice AddPlayer(string location)
        {
            if (!SavedIndexes.TryGetValue(location ?? "", out var index) || index < 1 || playerDevices.Any(p => p.PlayerIndex == index))
            {
                index = 1;
            }

            while (playerDevices.Any(p => p.PlayerIndex == index))
            {
                index++;
            }

            var player = new PlayerDevice { PlayerIndex = index, Location = location };
            playerDevices.Add(player);
            ZalmeNo.Log.Info($"Device at {location} takes seat {index}");
            return player;
        }

        private string Describe()
        {
            return string.Join(";", playerDevices.Select(p => $"{p.PlayerIndex},{p.DeviceId},{p.IsConnected}"));
        }

        private static void Send(APlayerDevice device, ECustomInputCode code, bool down)
        {
            Settings.Model.EventManager.Invoke($"OnP{device.PlayerIndex}DeviceBtn", code, down);
        }
    }
}
