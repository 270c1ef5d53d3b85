/*
 * Captures Logger output through a Trace listener to check the one-line entry format. It also sets
 * Logger's static initialization flag through reflection to check that logging before Initialize
 * throws, and checks that a second Initialize throws. TestLogger gives every test one shared
 * initialization per run.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using TalriZo.Utils;
using Xunit;

namespace TalriZo.Tests.Utils
{
    /// <summary>
    /// Both tests change process-wide state, the Trace listener list and Logger's static flag, so
    /// they must not run alongside each other.
    /// </summary>
    [CollectionDefinition(nameof(LoggerTests), DisableParallelization = true)]
    [Collection(nameof(LoggerTests))]
    public class LoggerTests
    {
        private class LineListener : TraceListener
        {
            public readonly BlockingCollection<string> Lines = new BlockingCollection<string>();
            /// <summary>
            /// Only WriteLine is captured, so the test expects the whole entry to arrive in a
            /// single WriteLine call.
            /// </summary>
            public override void Write(string message) { }
            public override void WriteLine(string message) => Lines.Add(message);
        }

        [Fact]
        public void WritesDateLevelAndMessageOnOneLine()
        {
            TestLogger.EnsureInitialized();
            var listener = new LineListener();
            Trace.Listeners.Add(listener);
            try
            {
                Logger.Warn("low battery");

                // The timeout makes the test fail instead of blocking forever if no line arrives.
                Assert.True(listener.Lines.TryTake(out var line, TimeSpan.FromSeconds(5)));
                Assert.Matches(@"^\[\d{4}/\d{2}/\d{2} \d{2}:\d{2}:\d{2}\.\d{3}\]\[W\]low battery$", line);
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
        }

        [Fact]
        public void RefusesToLogBeforeInitializeAndToInitializeTwice()
        {
            TestLogger.EnsureInitialized();
            Assert.Throws<InvalidOperationException>(() => Logger.Initialize());

            var flag = typeof(Logger).GetField("_isInitialized", BindingFlags.NonPublic | BindingFlags.Static);
            // Clearing the flag makes Logger behave as if it was never initialized; the finally
            // block restores it so later tests can still log.
            flag.SetValue(null, false);
            try
            {
                var error = Assert.Throws<InvalidOperationException>(() => Logger.Info("too early"));
                Assert.Equal("Call Logger.Initialize()", error.Message);
            }
            finally
            {
                flag.SetValue(null, true);
            }
        }
    }

    /// <summary>
    /// The program initializes the Logger once in Main; the tests do it once per run, and a
    /// test that asks while another initializes waits until it is done.
    /// </summary>
    public static class TestLogger
    {
        private static readonly Lazy<bool> Initialized = new Lazy<bool>(() =>
        {
            Logger.Initialize();
            return true;
        });

        public static void EnsureInitialized()
        {
            _ = Initialized.Value;
        }
    }
}
