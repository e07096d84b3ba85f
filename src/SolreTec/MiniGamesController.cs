/*
 * Keeps one MiniGamePlayer per connected input device. Players are listed in the static
 * ActivePlayers map, keyed by player index. OnPlayersDevicesChanged runs from OnRefresh and from
 * the GlobalModel event of the same name. It creates players for newly connected devices and
 * passes device state to existing ones. It removes players whose disconnect overlay has shown for
 * HidePlayerTime seconds. Each create or remove updates "PlayersCount" in both models and asks
 * scope cameras to redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolreTec.Common.Device;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UnityEngine;
using Random = UnityEngine.Random;

namespace SolreTec
{
    public class MiniGamesController : MonoBehaviourLight
    {
        [SerializeField] private Camera MainCamRef;
        /// <summary>
        /// Static copy of MainCamRef, set in Awake.
        /// </summary>
        public static Camera MainCamera;
        
        [Serializable]
        public class GameData
        {
            public GameObject GamePrefab;
            public Sprite LobbyLogo;
            public Sprite LobbyBG;

            /// <summary>
            /// Set in Awake to the entry's position in Games, so a GameID can index Games directly.
            /// </summary>
            [HideInInspector]
            public int GameID;
        }
        
        /// <summary>
        /// Seconds a disconnected player stays on screen before RemovePlayer drops it.
        /// </summary>
        public float HidePlayerTime = 15;
        
        public GameData[] Games;
        public MiniGamePlayer PlayerPrefab;
        
        /// <summary>
        /// Static, so it outlives this component; Awake clears it.
        /// </summary>
        public static readonly Dictionary<int, MiniGamePlayer> ActivePlayers = new Dictionary<int, MiniGamePlayer>();

        /// <summary>
        /// Kept in Settings.Model under "MiniGamesMain" rather than a static field; Awake registers
        /// the current instance.
        /// </summary>
        public static MiniGamesController main
        {
            get => Settings.Model.Get<MiniGamesController>("MiniGamesMain");
            private set => Settings.Model.Set("MiniGamesMain", value);
        }

        /// <summary>
        /// One more than the number of active players with a lower index. Example: active {0, 2, 3}
        /// and PlayerIndex 3 give 1 + 2 = 3.
        /// </summary>
        public static int GetCameraIndexFromID(int PlayerIndex)
        {
            int Out = 1;
            for (int i = 0; i < PlayerIndex; i++)
                if (ActivePlayers.ContainsKey(i))
                    Out++;
            return Out;
        }
        
        public void Awake()
        {
            main = this;
            // -1 marks that no device poll has set a count yet.
            Settings.GlobalModel.Set("PlayersCount", -1);
            ActivePlayers.Clear();
            MainCamera = MainCamRef;
            for (int i = 0; i < Games.Length; i++)
                Games[i].GameID = i;
            
            OnRefresh(OnPlayersDevicesChanged, 0.5f, 0.3f);
            Invoke(nameof(CameraRedrawCall), 0.3f);
        }

        protected void Start()
        {
            Settings.GlobalModel.EventManager.AddAction("OnPlayersDevicesChanged", OnPlayersDevicesChanged);
        }

        protected void OnDestroy()
        {
            Settings.GlobalModel.EventManager.RemoveAction("OnPlayersDevicesChanged", OnPlayersDevicesChanged);
        }

        private void CameraRedrawCall()
        {
            Settings.Model.EventManager.Invoke("RedrawScopeCameras");
        }
        
        /// <summary>
        /// ActivePlayers.Add throws on a duplicate index, so callers must check ContainsKey first.
        /// A negative startGameID opens the lobby; otherwise it indexes Games.
        /// </summary>
        public void CreateNewPlayer(int playerIndex, int startGameID = -1)
        {
            var newPlayer = Instantiate(PlayerPrefab, transform);
            newPlayer.binderScope.InitScope(playerIndex);
            newPlayer.DisconnectMessage.Init(playerIndex);

            if (startGameID < 0)
                newPlayer.ToLobby();
            else
                newPlayer.StartGame(Games[startGameID]);

            ActivePlayers.Add(playerIndex, newPlayer);
            Settings.Model.Set("PlayersCount", ActivePlayers.Count);
            Settings.GlobalModel.Set("PlayersCount", ActivePlayers.Count);

            // Restarting the delayed call merges several creations in one poll into a single
            // redraw, 0.3 s after the last one.
            CancelInvoke(nameof(CameraRedrawCall));
            Invoke(nameof(CameraRedrawCall), 0.3f);
        }
    
        /// <summary>
        /// The index must be in ActivePlayers, or the indexer throws. Unlike creation, the redraw
        /// fires at once.
        /// </summary>
        public void RemovePlayer(int playerIndex)
        {
            Destroy(ActivePlayers[playerIndex].gameObject);
            ActivePlayers.Remove(playerIndex);
            Settings.Model.Set("PlayersCount", ActivePlayers.Count);
            Settings.GlobalModel.Set("PlayersCount", ActivePlayers.Count);

            Settings.Model.EventManager.Invoke("RedrawScopeCameras");
        }
        
        public void OnPlayersDevicesChanged()
        {
            // Only the first MaxPlayerCount devices (default 5) are considered; later devices get
            // no player.
            var allState = Settings.GlobalModel.Get("PlayersDevices", new List<APlayerDevice>()).Take(Model.Get<int>("MaxPlayerCount", 5)).ToList();
            var connectedState = allState.Where(x => x.IsConnected).ToList();
            
            // Players are created before the update loop, so a new player gets its device data in
            // the same pass.
            for (int i = 0; i < connectedState.Count; i++)
                if (!ActivePlayers.ContainsKey(connectedState[i].PlayerIndex))
                    CreateNewPlayer(connectedState[i].PlayerIndex);

            // The loop runs over allState, not ActivePlayers, so RemovePlayer inside it does not
            // change the collection being iterated.
            for (int i = 0; i < allState.Count; i++)
            {
                if (ActivePlayers.TryGetValue(allState[i].PlayerIndex, out var player))
                {
                    player.UpdateDeviceData(allState[i].PlayerIndex, allState[i]);
                    if (player.DisconnectMessage.DisconnectVisible)
                    {
                        // LastConnectTime is compared with local DateTime.Now. Example: with
                        // HidePlayerTime 15, a player disconnected 15 s or more is removed.
                        if ((DateTime.Now - player.DisconnectMessage.LastConnectTime).TotalSeconds >= HidePlayerTime)
                        {
                            RemovePlayer(allState[i].PlayerIndex);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Raises a balance game event for place 1 with a random credit. Random.Range on ints
        /// excludes the upper bound, so amounts run 10000–99999.
        /// </summary>
        private void TestCashIn()
        {
            Model.EventManager.Invoke("OnGameEvent", new PGameEvent
            {
                Balance = new PGameEventBalance
                {
                    Amount = Random.Range(10000, 100000),
                    Place = 1
                }
            });
        }

        /// <summary>
        /// Same as TestCashIn but with a negative amount, a debit.
        /// </summary>
        private void TestCashOut()
        {
            Model.EventManager.Invoke("OnGameEvent", new PGameEvent
            {
                Balance = new PGameEventBalance
                {
                    Amount = -Random.Range(10000, 100000),
                    Place = 1
                }
            });
        }
    }
}
