/*
 * Checks SimpleModel's rules for setting values, raising change events and typed reads. Set raises
 * On<Name>Changed only when the value changes, and SilentSet raises no event. Bind methods on a
 * model subclass run for matching events, and typed Get returns a default when the stored value
 * has another type.
 */
using System.Collections.Generic;
using Xunit;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;

namespace MiniGames.Tests
{
    public class ModelTests
    {
        private class CountingModel : SimpleModel
        {
            public int Calls;

            /// <summary>
            /// The unnamed Bind catches OnBalanceChanged by the method's name, and the named one
            /// catches OnOtherChanged. The BetArray change reaches neither, so Calls ends at 2.
            /// </summary>
            [Bind]
            [Bind("OnOtherChanged")]
            private void OnBalanceChanged()
            {
                Calls++;
            }
        }

        [Fact]
        public void SetFiresChangeEventOnlyWhenTheValueChanges()
        {
            var model = new SimpleModel();
            var seen = new List<int>();
            model.EventManager.AddAction<int>("OnBetArrayIndexChanged", v => seen.Add(v));
            model.Set("BetArrayIndex", 2);
            model.Set("BetArrayIndex", 2);
            // SilentSet stores 5 without an event, so Inc raises the next event with 6.
            model.SilentSet("BetArrayIndex", 5);
            model.Inc("BetArrayIndex");
            Assert.Equal(new[] { 2, 6 }, seen);
        }

        [Fact]
        public void HandlerWithFewerParametersIsCalledAndBindAttributesRepeat()
        {
            var model = new CountingModel();
            var called = false;
            // This handler takes no parameters but is still called by a change event that carries
            // a value.
            model.EventManager.AddAction("OnBetArrayChanged", () => called = true);
            model.Set("BetArray", new uint[] { 10 });
            model.Set("Balance", 5L);
            model.Set("Other", "x");
            Assert.True(called);
            Assert.Equal(2, model.Calls);
        }

        [Fact]
        public void TypedGetReturnsDefaultForAnotherTypeAndConvertsNumbers()
        {
            var model = new SimpleModel();
            model.Set("Balance", 0);
            model.Set("FrogJumpPosition", 3);
            var fallback = new PBalance { Value = 7 };
            // Balance holds an int, so Get<PBalance> returns the given fallback object itself.
            Assert.Same(fallback, model.Get<PBalance>("Balance", fallback));
            // The stored int 3 is converted to the float 3.
            Assert.Equal(3f, model.GetFloat("FrogJumpPosition"));
            Assert.Equal(4, model.GetInt("Missing", 4));
            Assert.Equal(0ul, model.Get<ulong>("Missing"));
        }
    }
}
