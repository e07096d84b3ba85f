/*
 * Plays the drop of the current block and, once the drop animation's time has passed, moves on
 * according to the status BetAwait stored under "TGameStatus".
 */
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace SolreTec.Tower.States
{
	[State("Drop")]
	public class DropState : FSMPlayerState
	{
		public DropState(int playerIndex, ZalmeNo.Base.IBinderScope scope) : base(playerIndex, scope)
		{
		}

		private PTowerStateStatus status => Model.Get<PTowerStateStatus>("TGameStatus", PTowerStateStatus.Unspecified);

		[ZalmeNo.FSM.Enter] public void Enter()
        {
			Model.EventManager.Invoke("UI_HideAllTooltips");
			// The block stays on the tower for InPlay or Win; for any other status TowerDrop is
			// told it falls.
			var blockStays = status == PTowerStateStatus.InPlay || status == PTowerStateStatus.Win;
			Model.EventManager.Invoke("TowerDrop", blockStays);
        }

		[One(GD_Values.DROP_ANIMATION)] private void OnDropOver()
		{
			// Lose goes to Fail and zeroes WinAmount, InPlay returns to BetAwait for the next
			// floor, and Win goes to GameWin; any other status only logs, leaving the machine in
			// Drop.
			switch (status)
			{
				case PTowerStateStatus.Lose:
					Model.EventManager.Invoke("BetLose");
					Parent.Change("Fail");
					Model.Set("WinAmount", 0ul);
					break;
				case PTowerStateStatus.InPlay:
					Model.EventManager.Invoke("BetWin");
					Parent.Change("BetAwait");
					break;
				case PTowerStateStatus.Win:
					Model.EventManager.Invoke("BetWin");
					Parent.Change("GameWin");
					break;
				default:
					Log.Error("GD_Values.GameStatus is not set into IN_PLAY or LOSE.\nState is: " + status);
					break;
			}
		}
	} // DropState
}
