/*
 * Checks CPath step sequences under manually supplied time and the text produced by FormatValue. A
 * path's steps run one after another as Update adds time, and a looping path restarts after its
 * last step until StopPath is called. FormatValue reads the ValueFormat and P1Currency settings.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using SolreTec;
using Xunit;
using ZalmeNo.Path;

namespace MiniGames.Tests
{
    public class PathTextTests
    {
        [Fact]
        public void EasedStepsFollowGameTimeInOrderAndEndOnTheirTarget()
        {
            var values = new List<float>();
            var done = false;
            var path = CPath.Create().EasingLinear(1f, 0f, 10f, values.Add).EasingCubicEaseIn(1f, 0f, 1f, values.Add).Action(() => done = true);
            for (int i = 0; i < 4; i++)
            {
                path.Update(0.25f);
            }
            // The linear step from 0 to 10 over 1 s gives 2.5 per quarter second. The fourth
            // Update finishes it at 10 and also starts the cubic step at 0.
            Assert.Equal(new[] { 2.5f, 5f, 7.5f, 10f, 0f }, values);
            path.Update(0.5f);
            // Cubic ease-in at half its time gives 0.5³ = 0.125.
            Assert.Equal(0.125f, values.Last(), 3);
            path.Update(0.5f);
            Assert.Equal(1f, values.Last());
            Assert.True(done);
            Assert.False(path.IsRunning);
        }

        [Fact]
        public void LoopReplaysUntilStopped()
        {
            var calls = 0;
            var path = CPath.Create().Action(() => calls++).Wait(1f);
            path.Loop = true;
            for (int i = 0; i < 6; i++)
            {
                path.Update(0.5f);
            }
            // At 0, 1, 2 and 3 seconds.
            Assert.Equal(4, calls);
            path.StopPath();
            path.Update(2f);
            Assert.Equal(4, calls);
        }

        [Fact]
        public void FormatValueUsesTheServersValueFormatAndTheSeatsCurrency()
        {
            Hall.Scene().Wait(0.1f);
            // The default format shows the value in hundredths: 12345 becomes 123.45.
            Assert.Equal("123.45", 12345L.FormatValue());
            ZalmeNo.Settings.Model.Set("ValueFormat", "{Value:pt(cur,0.01)}{Cur}");
            ZalmeNo.Settings.Model.Set("P1Currency", "FUN");
            Assert.Equal("123.45FUN", 12345L.FormatValue());
        }
    }
}
