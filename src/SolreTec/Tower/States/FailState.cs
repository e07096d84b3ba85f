/*
 * Raises "GameLost", waits LOSE_RESTART_DURATION, then clears the floor to -1 and restarts through
 * Ready.
 */
using ZalmeNo.FSM;

namespace SolreTec.Tower.States
{
	[State("Fail")]
	public class FailState : FSMPlayerState
	{
		public FailState(int playerIndex, ZalmeNo.Base.IBinderScope scope) : base(playerIndex, scope)
		{
		}

		[ZalmeNo.FSM.Enter] public void Enter()
        {
			Model.EventManager.Invoke("GameLost");
        }

		[One(GD_Values.LOSE_RESTART_DURATION)] private void ToNext()
		{
			Model.Set("CurrentFloor", -1);
			Parent.Change("Ready");
		}
	} // FailState
}
