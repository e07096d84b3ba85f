/*
 * Player-level UI controller whose methods are bound to model events by name: it syncs the
 * displayed balance, shows win amounts, and switches input tooltips. InputTooltips are used by
 * fixed position: 0 is the start tooltip, 1 the mid-game tooltip, and 2 the exit countdown, which
 * must carry an ExitingTooltip.
 */
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Model;
using UnityEngine;

namespace SolreTec
{
    public class PlayerMainUI : MonoBehaviourExtBind
    {
        public CurrencyDataBindAnimatedPro ViewBalanceText, ViewBetText;

        [Space(5)]
        public LobbyErrorGeneric ErrorHandler;
        public WinPanelAnimations WinPanel;

        public GameObject[] InputTooltips;

        static float BalanceChangeAnimTime = 1f;

        [Bind("SyncBalance")]
        public void SyncBalance()
        {
            // ViewBalance is the displayed copy of BalanceValue. It is written only when the two
            // differ, which lets ServerToClient and the win panel request a sync at any time.
            if (Model.Get<ulong>("BalanceValue") == Model.Get<ulong>("ViewBalance")) {
                return;
            }

            Model.Set("ViewBalance", Model.Get<ulong>("BalanceValue"));
        }

        [Bind("UI_ShowWinSum")]
        public void ShowWinSum(ulong value, float time, float counterMultiplier = 1)
        {
            // A zero win never opens the panel.
            if (value == 0)
            {
                return;
            }

            WinPanel.ShowTimed(time, value, counterMultiplier);
        }
        
        [Bind("UI_HideAllTooltips")]
        public void HideAllTooltips()
        {
            foreach (var tt in InputTooltips)
            {
                tt.SetActive(false);
            }
        }

        [Bind("UI_ShowStartTooltip")]
        public void ShowStartInputTooltip()
        {
            HideAllTooltips();
            InputTooltips[0].SetActive(true);
        }

        [Bind("StartHoldExit")]
        public void ShowExitingTooltip()
        {
            HideAllTooltips();
            // Index 2 must hold the exit tooltip; GetComponent returns null otherwise and
            // StartHold would throw.
            var c = InputTooltips[2];
            c.SetActive(true);
            c.GetComponent<ExitingTooltip>().StartHold();
        }
        [Bind("StopHoldExit")]
        public void HideExitingTooltip()
        {
            var c = InputTooltips[2];
            // The hold is stopped before deactivating so its timer and pulse reset.
            c.GetComponent<ExitingTooltip>().StopHold();
            c.SetActive(false);
        }

        [Bind("UI_CantLeaveToLobby")]
        public void ShowCantLeaveToLobbyTooltip()
        {
            // Shown for 2 seconds with no icon.
            ErrorHandler.ShowTimed(2f, ZalmeNo.Text.Text.Get("app.errors.midgameexit"));
        }
        
        [Bind("UI_InsufficientBalance")]
        public void ShowInsufficientBalanceTooltip()
        {
            ErrorHandler.NegativeBalance();
        }

        [Bind("MidGameInputTooltip")]
        public void ShowMidGameTooltip()
        {
            HideAllTooltips();
            InputTooltips[1].SetActive(true);
        }
    }
}
