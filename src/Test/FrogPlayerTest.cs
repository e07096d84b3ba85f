/*
 * Shows one player's frog round and balance on screen, and sends that player's bet and take
 * requests. Start wires the two buttons and subscribes to model events whose names include
 * PlayerId; OnDestroy undoes both. UpdateState asks for game info and stores its value format in
 * the model. Each event handler rereads the state or balance from the model under the same
 * PlayerId-based key and rewrites the text fields, so PlayerId decides which place this panel
 * reads and plays.
 */
using System;
using SolreTec;
using SolreTec.Common.Internal.Client;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Settings;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Test
{
    public class FrogPlayerTest : MonoBehaviourLight
    {
        /// <summary>
        /// Used for request routing, for the bet's PlaceId and in every model key. Changing it
        /// after Start leaves the old event subscriptions attached, because OnDestroy removes the
        /// actions under the current id.
        /// </summary>
        public uint PlayerId = 1;
        
        [SerializeField] private TMP_Text _stateInfo;
        [SerializeField] private TMP_Text _betInfo;
        [SerializeField] private TMP_Text _balance;
        [SerializeField] private TMP_Text _win;
        [SerializeField] private TMP_Text _kf;
        
        [SerializeField] private Button _betBtn;
        [SerializeField] private Button _takeBtn;

        /// <summary>
        /// Read from the model on every access, so each handler below sees the latest stored state
        /// rather than a snapshot.
        /// </summary>
        private PFrogState State => Model.Get<PFrogState>($"P{PlayerId}State", null);
        private long Balance => Model.GetLong($"P{PlayerId}Balance", 0L);

        private void Start()
        {
            _betBtn.onClick.AddListener(RequestBet);
            _takeBtn.onClick.AddListener(RequestTake);
            
            Model.EventManager.AddAction($"OnP{PlayerId}BalanceChanged", OnBalanceChanged);
            Model.EventManager.AddAction($"OnP{PlayerId}StateChanged", OnStateChanged);
            OnRefresh(UpdateState, 5f, 0);
        }

        private void OnDestroy()
        {
            // Delegates made from the same method and instance compare equal, so these removals
            // detach the listeners added in Start.
            _betBtn.onClick.RemoveListener(RequestBet);
            _takeBtn.onClick.RemoveListener(RequestTake);
            
            Model.EventManager.RemoveAction($"OnP{PlayerId}BalanceChanged", OnBalanceChanged);
            Model.EventManager.RemoveAction($"OnP{PlayerId}StateChanged", OnStateChanged);
        }

        private void UpdateState()
        {
            if (!GameClient.Instance.Connected)
                return;
            // Skipped while disconnected. The response is observed on the main thread before it
            // touches the model, and only a present Info block updates ValueFormat.
            MiniAppsGameClient.Instance.Request(new PFrogGameRequest(){Info = true}, null, PlayerId)
                .ObserveOnMainThread().Subscribe(res =>
                {
                    if (res.Frog.Info != null)
                        Model.Set("ValueFormat", res.Frog.Info.ValueFormat);
                }, Log.Error);
        }

        private void RequestBet()
        {
            // Always stakes 10 at this player's place. The response is not read here, and failures
            // go to Log.Error.
            MiniAppsGameClient.Instance.Request(new PFrogGameRequest(){Pull = new PFrogPull() {Bet = new PFrogBet() {PlaceId = PlayerId, Bet = 10}}},
                    null, PlayerId)
                .ObserveOnMainThread().Subscribe(res =>
                {
                }, Log.Error);;
        }

        private void RequestTake()
        {
            // Before any bet the ids are 0, and the server's refusal is logged.
            MiniAppsGameClient.Instance.Request(new PFrogGameRequest() {Take = new PFrogTake(){Bet = new PFrogBet(){Id = State?.Bet?.Id ?? 0, StateId = State?.Id ?? 0, PlaceId = PlayerId}}},
                    null, PlayerId)
                .ObserveOnMainThread().Subscribe(res =>
                {
                }, Log.Error);;
        }

        private void OnBalanceChanged()
        {
            _balance.text = GameUtils.FormatValue(Balance);
        }

        private void OnStateChanged()
        {
            _stateInfo.text = "StateInfo:\n" +
                              $"Id={State.Id}\n" +
                              "Status=" + GetStateStatus(State.State) + "\n" +
                              $"Bet={State.Bet?.Bet}\n" +
                              $"Kf={State.Value / 100f:F2}\n" +
                              $"StepCount={State.StepCount}\n" +
                              $"PrizeSum={State.PrizeSum}\n";

            if (State.Bet == null)
                _betInfo.text = "Bet is null";
            else
            {
                _betInfo.text = "BetInfo:\n" +
                                $"BetId={State.Bet.Id}\n" +
                                $"StateId={State.Bet.StateId}\n" +
                                $"Bet={State.Bet.Bet}\n";
            }
            
            PrintWin();
        }

        private void PrintWin()
        {
            // Value 108 with a bet of 10 gives 108 * 10 / 100 / 100 = 0.108, shown as 0.11. With
            // no bet the lifted product is null, so an empty string is shown.
            _win.text = $"{State.Value * State.Bet?.Bet / 100.0f / 100:F2}";
            // Value 215 is shown as 2.15.
            _kf.text = $"{State.Value / 100.0f:F2}";
        }

        private string GetStateStatus(PFrogStateStatus status)
        {
            // InPlay, Lose and Win get TextMeshPro rich-text color tags; any other status falls
            // through to plain text.
            switch (status)
            {
                case PFrogStateStatus.InPlay:
                    return $"<color=yellow>{status.ToString()}</color>";
                case PFrogStateStatus.Lose:
                    return $"<color=red>{status.ToString()}</color>";
                case PFrogStateStatus.Win:
                    return $"<color=green>{status.ToString()}</color>";
            }

            return status.ToString();
        }
    }
}
