/*
 * Shows the stored win amount and raises "GameWon" for WinText, then after WIN_RESTART_DURATION
 * clears the floor to -1 and restarts through Ready.
 */
using ZalmeNo.FSM;

namespace SolreTec.Tower.States
{
	[State("GameWin")]
	public class GameWinState : FSMPlayerState
	{
		public GameWinState(int playerIndex, ZalmeNo.Base.IBinderScope scope) : base(playerIndex, scope)
		{
		}

		[ZalmeNo.FSM.Enter] private void Enter()
        {
			Model.EventManager.Invoke("UI_ShowWinSum", Model.Get<ulong>("WinAmount"), 3f);
			Model.EventManager.Invoke("GameWon");
        }

		[One(GD_Values.WIN_RESTART_DURATION)] private void ToNext()
		{
			Model.Set("CurrentFloor", -1);
			Parent.Change("Ready");
		}
	} // GameWinState
}
