/*
 * Checks the FSM's attribute-driven states using two nested states that log into the shared Calls
 * list. Make clears the list and registers both states, so each test starts empty. Start enters a
 * state, and Update advances time for the One and Loop timers. Invoke routes a bound event name to
 * the current state only. Change switches states at once, or with false on the next Update.
 */
using System.Collections.Generic;
using Xunit;
using ZalmeNo.FSM;
using ZalmeNo.Model;

namespace MiniGames.Tests
{
    public class FsmTests
    {
        /// <summary>
        /// Static so that the nested state classes can write to it. Setup turns off parallel test
        /// runs, so one list serves all the tests.
        /// </summary>
        private static readonly List<string> Calls = new List<string>();

        [State("A")]
        private class StateA : FSMState
        {
            /// <summary>
            /// Enter(1) runs after the plain Enter, even though it is declared first, as the first
            /// test checks.
            /// </summary>
            [Enter(1)]
            private void Second() => Calls.Add("A.enter2");

            [Enter]
            private void First() => Calls.Add("A.enter1");

            [Exit]
            private void Leave() => Calls.Add("A.exit");

            [One(1f)]
            private void Once() => Calls.Add("A.one");

            [Loop(2f, 0.5f)]
            private void Repeat() => Calls.Add("A.loop");

            [Bind("Go")]
            private void Go(string to, int ignored) => Parent.Change(to);
        }

        [State("B")]
        private class StateB : FSMState
        {
            [Enter]
            private void Enter() => Calls.Add("B.enter");

            /// <summary>
            /// A Bind with no name is reached by the method's own name, Go. B's Go is called even
            /// when Invoke passes an argument it does not take.
            /// </summary>
            [Bind]
            private void Go() => Calls.Add("B.go");
        }

        private static FSM Make()
        {
            Calls.Clear();
            var fsm = new FSM();
            fsm.Add(new StateA());
            fsm.Add(new StateB());
            return fsm;
        }

        [Fact]
        public void EnterRunsByPriorityAndTimingsFollowGameTime()
        {
            var fsm = Make();
            fsm.Start("A");
            Assert.Equal(new[] { "A.enter1", "A.enter2" }, Calls);
            Calls.Clear();
            for (int i = 0; i < 10; i++)
            {
                fsm.Update(0.5f);
            }
            // Loop(2, 0.5) fires at 0.5, 2.5, 4.5; One(1) once at 1.
            Assert.Equal(new[] { "A.loop", "A.one", "A.loop", "A.loop" }, Calls);
        }

        [Fact]
        public void InvokeReachesOnlyTheCurrentStateAndExitRuns()
        {
            var fsm = Make();
            fsm.Start("A");
            fsm.Invoke("Go", "B");
            Assert.Equal("B", fsm.CurrentName);
            Assert.Equal(new[] { "A.enter1", "A.enter2", "A.exit", "B.enter" }, Calls);
            Calls.Clear();
            // Five seconds in B add nothing to Calls, so A's One and Loop timers no longer fire
            // after A is left.
            fsm.Update(5f);
            fsm.Invoke("Go", "A");
            Assert.Equal(new[] { "B.go" }, Calls);
        }

        [Fact]
        public void ChangingToTheCurrentStateEntersItAgainAndADeferredChangeWaitsForUpdate()
        {
            var fsm = Make();
            fsm.Start("B");
            // Changing to B while already in B runs B's Enter a second time.
            fsm.Change("B");
            Assert.Equal(new[] { "B.enter", "B.enter" }, Calls);
            fsm.Change("A", false);
            Assert.Equal("B", fsm.CurrentName);
            fsm.Update(0f);
            Assert.Equal("A", fsm.CurrentName);
        }
    }
}
