/*
 * Runs one player's area. It shows either the lobby or one game instance, and keeps the player's
 * bet selection in step with the bet array and the balance. StartGame and ToLobby are bound to
 * model events. The bet handlers read "BetArray", "BetArrayIndex" and "BalanceValue" from the
 * model and write "BetValue" and "MaxBetIndex". The controller calls UpdateDeviceData on each
 * device poll.
 */
using System;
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
    [RequireComponent(typeof(BinderScopeExt))]
    public class MiniGamePlayer : MonoBehaviourExtBind
    {    
        [NonSerialized] private BinderScopeExt _binderScope;

        /// <summary>
        /// Caches the component on first use; RequireComponent ensures the GameObject has one.
        /// </summary>
        public BinderScopeExt binderScope => _binderScope ? _binderScope : _binderScope = GetComponent<BinderScopeExt>();

        public PlayerDisconnectMessage DisconnectMessage;
        public MiniGamesController.GameData CurrentGameData;
        public GameObject CurrentGameObj;
        public GameObject Lobby;
        
        [Bind("StartNewGame")]
        public void StartGame(MiniGamesController.GameData newGame)
        {
            if (CurrentGameObj)
                Destroy(CurrentGameObj);

            CurrentGameData = newGame;
            // The lobby blocks its clicks from here until it shows again; a request that comes
            // before the build replaces the pending one, so one game is built.
            CancelInvoke(nameof(MakeNewGame));
            Invoke(nameof(MakeNewGame), 0.3f);
        }

        /// <summary>
        /// Runs 0.3 s after StartGame. Sibling index 1 places the game right after the first child
        /// of this player. The lobby is hidden only once the game exists.
        /// </summary>
        private void MakeNewGame()
        {
            CurrentGameObj = Instantiate(CurrentGameData.GamePrefab, transform);
            CurrentGameObj.transform.SetSiblingIndex(1);
            CurrentGameObj.SetActive(true);
            Lobby.SetActive(false);
            // ToLobby cleared the bet label; a game that keeps the stored bet sets no new one.
            if (Model.ContainsKey("BetValue"))
                Model.Refresh("BetValue");
        }

        /// <summary>
        /// Writes PlayerIndex only when it differs from the stored value (default 0). The
        /// disconnect overlay shows whenever the device reports not connected.
        /// </summary>
        public virtual void UpdateDeviceData(int index, APlayerDevice device)
        {
            
            if (index != binderScope.Model.GetInt("PlayerIndex", 0))
            {
                binderScope.Model.Set("PlayerIndex", index);
            }
            DisconnectMessage.SetDisconnect(!device.IsConnected);
        }

        /// <summary>
        /// Hides the running game instead of destroying it; the next StartGame destroys it.
        /// "BetNull" goes out on the scope's model.
        /// </summary>
        [Bind("ToLobby")]
        public void ToLobby()
        {
            if (CurrentGameObj)
                CurrentGameObj.SetActive(false);
            Lobby.SetActive(true);
            
            binderScope.Model.EventManager.Invoke("BetNull");
        }

        [Bind("CloseLobby")]
        public void CloseLobby()
        {
            Lobby.SetActive(false);
        }

        /// <summary>
        /// Keeps BetArrayIndex inside a changed array. Example: the index is 5 and the new array
        /// has 3 bets, so the index becomes 2. A missing index starts at 0.
        /// </summary>
        [Bind("OnBetArrayChanged")]
        public void OnBetArrayChanged ()
        {
            var array = Model.Get<uint[]>("BetArray", null);
            Log.Debug("Set new bets array " + string.Join(",", array.Select(i => i.ToString())));
            if (Model.ContainsKey("BetArrayIndex"))
            {
                if (Model.GetInt("BetArrayIndex") >= array.Length)
                {
                    Model.Set("BetArrayIndex", array.Length - 1);
                }
            }
            else
            {
                Model.Set("BetArrayIndex", 0);
            }
        }

        /// <summary>
        /// Out-of-range indexes wrap around. With 4 bets, 4 becomes 0 and -1 becomes 3. Each
        /// correction is written back to BetArrayIndex and returns early, so BetValue is set only
        /// for an in-range index.
        /// </summary>
        [Bind("OnBetArrayIndexChanged")]
        void OnBetIndexChanged (int value)
        {
            var array = Model.Get<uint[]>("BetArray", null);
            if (array.Length == 0)
            {
                Log.Error("BetArray count == 0");
                return;
            }
            if (value >= array.Length)
            {
                Model.Set("BetArrayIndex", 0);
                return;
            }
            if (value < 0)
            {
                Model.Set("BetArrayIndex", array.Length - 1);
                return;
            }
            Model.Set("BetValue", (ulong)array[value]);
            SetMaxBet();
        }

        /// <summary>
        /// TakeWhile counts leading bets the balance covers and stops at the first bet above it.
        /// Example: bets [10,20,50] and balance 25 give 2 bets and index 1. A balance below the
        /// first bet gives -1.
        /// </summary>
        public void SetMaxBet()
        {
            var array = Model.Get<uint[]>("BetArray", null);
            var balance = Model.Get<ulong>("BalanceValue");

            var maxBetIndex = array.TakeWhile(b => balance >= b).Count() - 1;
            Model.Set("MaxBetIndex", maxBetIndex);
        }
    }
}
