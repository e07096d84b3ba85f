/*
 * Drives a test panel for one player seat, identified by PlayerId. Buttons send bet and take
 * requests through the mini-apps client and write the returned bet into the shared model. Handlers
 * subscribed to model events redraw the state, bet and balance texts. Every model key and event
 * name embeds the id, so each panel reacts only to its own seat.
 */
using SolreTec;
using SolreTec.Common.Internal.Client;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Internal.Proto.QuadaNia;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SplitPilotPlayerTest : MonoBehaviourLight
{
    public uint PlayerId = 1;
    [SerializeField] private TMP_Text _stateInfo;
    [SerializeField] private TMP_Text _betInfo;
    [SerializeField] private TMP_Text _balance;
    [SerializeField] private TMP_Text _win;
    [SerializeField] private TMP_Text _kf;
    [SerializeField] private Button _betBtn;
    [SerializeField] private Button _takeBtn;

    /// <summary>
    /// Keys are built from the id, so PlayerId 2 reads "P2State", "P2Balance" and "P2PilotBet".
    /// </summary>
    private PSplitPilotState State => Model.Get<PSplitPilotState>($"P{ PlayerId }State");
    private long Balance => Model.GetLong($"P{ PlayerId }Balance");
    private long PilotBet => Model.GetLong($"P{ PlayerId }PilotBet");
    private PSplitPilotBet _currentBet;

    private void Start()
    {
        _betBtn.onClick.AddListener(RequestBet);
        _takeBtn.onClick.AddListener(RequestTake);
        // These subscriptions use the same key strings as OnDestroy, so the removals match. The
        // null call shows the empty bet layout before any event arrives.
        Model.EventManager.AddAction($"OnP{ PlayerId }BalanceChanged", OnBalanceChanged);
        Model.EventManager.AddAction($"OnP{ PlayerId }StateChanged", OnStateChanged);
        Model.EventManager.AddAction<PSplitPilotBet>($"OnP{ PlayerId }PilotBetChanged", OnPilotBetChanged);
        OnPilotBetChanged(null);
        
        OnRefresh(UpdateState, 1);
    }

    private void OnDestroy()
    {
        _betBtn.onClick.RemoveListener(RequestBet);
        _takeBtn.onClick.RemoveListener(RequestTake);
        Model.EventManager.RemoveAction($"OnP{ PlayerId }BalanceChanged", OnBalanceChanged);
        Model.EventManager.RemoveAction($"OnP{ PlayerId }StateChanged", OnStateChanged);
        Model.EventManager.RemoveAction<PSplitPilotBet>($"OnP{ PlayerId }PilotBetChanged", OnPilotBetChanged);
    }

    private void UpdateState()
    {
        // Skips the request while the game client is disconnected. The response is observed on the
        // main thread, so the handler that writes the model runs there.
        if(!GameClient.Instance.Connected)
            return;
        
        var response = MiniAppsGameClient.Instance.Request(new PSplitPilotGameRequest
        {
            Info = new PSplitPilotInfo()
        }, null, PlayerId).ObserveOnMainThread();
        response.Subscribe(res =>
        {
            // Only an info payload that is present updates the shared ValueFormat entry.
            if (res.SplitPilot.Info != null)
                Model.Set("ValueFormat", res.SplitPilot.Info.ValueFormat);
        }, Log.Error);
    }
    
    private void RequestBet()
    {
        // Places a fixed bet of 100 at the seat matching PlayerId; errors go to Log.Error.
        var response = MiniAppsGameClient.Instance.Request(new PSplitPilotGameRequest
        {
            Bet = new PSplitPilotBet
            {
                Place = PlayerId,
                Bet = 100
            }
        }, null, PlayerId).ObserveOnMainThread();
        // The accepted bet is kept in the model, and the display updates only through the model
        // change events.
        response.Subscribe(res =>
        {
            Model.Set($"P{ PlayerId }PilotBet", res.SplitPilot.Bet);
        }, Log.Error);
    }
    
    private void RequestTake()
    {
        // Take sends only the seat, and the bet the server returns replaces the stored one, as in
        // RequestBet.
        var response = MiniAppsGameClient.Instance.Request(new PSplitPilotGameRequest
        {
            Take = new PSplitPilotTake
            {
                Place = PlayerId
            }
        }, null, PlayerId).ObserveOnMainThread();
        response.Subscribe(res =>
        {
            Model.Set($"P{ PlayerId }PilotBet", res.SplitPilot.Bet);
        }, Log.Error);
    }
    
    private void OnBalanceChanged()
    {
        _balance.text = GameUtils.FormatValue(Balance);
    }

    private void OnStateChanged()
    {
        // When a betting phase starts and the held bet belongs to another state id, the bet
        // display is cleared. With no bet held, the null comparison also passes and the display
        // just redraws empty.
        if(State.GameState == PEventGameState.Bet && _currentBet?.StateId != State.Id)
            OnPilotBetChanged(null);
        // Times are divided by 1000 and shown with two decimals, so a StartTime of 12345 shows as
        // 12.35s; a Value of 250 shows as Kf=2.50.
        _stateInfo.text = "StateInfo:\n" +
                          $"Id={ State.Id }\n" +
                          "Status=" + GetStateStatus(State.GameState) + "\n" +
                          $"StartTime={ (State.StartTime/1000d):F2}s\n" +
                          $"CurrentTime={ (State.CurrentTime/1000d):F2}s\n" +
                          $"EndTime={ (State.EndTime/1000d):F2}s\n" +
                          $"Kf={ (State.Value/100f):F2}";
    }

    private void OnPilotBetChanged(PSplitPilotBet bet)
    {
        _currentBet = bet;
        // A null bet resets the win and Kf texts to zero and returns before any bet field is read.
        if (_currentBet == null)
        {
            _betInfo.text = "bet is null";
            _win.text = GameUtils.FormatValue(0);
            _kf.text = 0.ToString();
            return;
        }
        _win.text = GameUtils.FormatValue(_currentBet.Win);
        // The Kf text gets the raw value while the bet info divides it by 100, so a Kf of 150
        // shows as 150 and as Kf=1.50.
        _kf.text = _currentBet.Kf.ToString();
        _betInfo.text = "BetInfo:\n" +
                        $"Id={ _currentBet.Id }\n" +
                        $"StateId={ _currentBet.StateId }\n" +
                        "Status=" + GetBetStatus(_currentBet.Status) + "\n" +
                        "Bet=" + GameUtils.FormatValue(_currentBet.Bet) + "\n" +
                        "Win=" + GameUtils.FormatValue(_currentBet.Win) + "\n" +
                        $"Kf={ (_currentBet.Kf/100f):F2}";
    }

    private string GetStateStatus(PEventGameState status)
    {
        // Play and Win are wrapped in TextMeshPro rich-text colour tags; other states show the
        // plain enum name.
        switch (status)
        {
            case PEventGameState.Play:
                return "<color=yellow>" + status + "</color>";
            case PEventGameState.Win:
                return "<color=green>" + status + "</color>";
            default:
                return status + "";
        }
    }

    private string GetBetStatus(PSplitPilotBetStatus status)
    {
        // Accept, Win and Lose get yellow, green and red tags; any other status shows as plain
        // text.
        switch (status)
        {
            case PSplitPilotBetStatus.Accept:
                return "<color=yellow>" + status + "</color>";
            case PSplitPilotBetStatus.Win:
                return "<color=green>" + status + "</color>";
            case PSplitPilotBetStatus.Lose:
                return "<color=red>" + status + "</color>";
            default:
                return status + "";
        }
    }
}
