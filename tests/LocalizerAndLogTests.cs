/*
 * Tests drive the static Localizer and Log by swapping in delegates and checking what comes back
 * or gets recorded; both are shared static state, and the assembly runs test classes one at a
 * time, so one class's delegate cannot replace another's mid-test.
 */
using System.Collections.Generic;
using Xunit;

namespace Bravevia.Laser.CommonControls.Tests
{
    public class LocalizerTests
    {
        [Fact]
        public void LSAsksTheLatestDelegateSet()
        {
            Localizer.SetLS((key, value) => key == "UI.Confirm" ? "OK" : value);
            Assert.Equal("OK", Localizer.LS("UI.Confirm", "确定"));
            // The delegate gets both key and default, so a key it does not handle falls back to
            // the default passed in.
            Assert.Equal("默认", Localizer.LS("UI.Missing", "默认"));

            // The markup extension's Value reads through Localizer; setting it with no binding
            // subscribed only notifies.
            var extension = new LSExtension("UI.Confirm", "确定");
            extension.Value = "ignored";
            Assert.Equal("OK", extension.Value);

            // A second SetLS replaces the earlier delegate rather than adding to it, so now the
            // key itself comes back.
            Localizer.SetLS((key, value) => key);
            Assert.Equal("UI.Confirm", Localizer.LS("UI.Confirm", "确定"));
        }
    }

    public class LogTests
    {
        [Fact]
        public void HelpersPassTheirFlagToTheHandler()
        {
            var lines = new List<string>();
            Log.SetLog((flag, content, source) => lines.Add(flag + "|" + content + "|" + source));

            Log.WriteLog("Custom", "a", "src");
            Log.Inner("b");
            Log.Information("c", "src");
            Log.Error("d");
            Log.Warning("e");

            // Each helper passes its own name as the flag; an omitted source shows as nothing
            // after the last bar.
            Assert.Equal(new[] { "Custom|a|src", "Inner|b|", "Information|c|src", "Error|d|", "Warning|e|" }, lines);
        }

        [Fact]
        public void WithoutAHandlerMessagesAreDropped()
        {
            // With no handler set, the test passes as long as none of the calls below throws.
            Log.SetLog(null);

            Log.WriteLog("Information", "a");
            Log.Inner("b");
            Log.Information("c");
            Log.Error("d");
            Log.Warning("e");
        }
    }
}
