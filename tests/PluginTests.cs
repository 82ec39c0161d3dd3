/*
 * Runs the plug-in's EntryPoint and its IikoSink against the example host and checks what they
 * write through the host's ConsoleLog, line by line. HostLog redirects Console.Out to a
 * StringWriter, sets PluginContext's log and operations, runs the action and then restores the
 * console, so every test reads its own output only. The expected lines pin the start and stop
 * order, what happens when start fails, and how each Serilog level reaches an ILog method.
 */
using System;
using System.IO;
using Plugin;
using Plugin.Extensions;
using Resto.Front.Api;
using Serilog;
using Xunit;

// PluginContext, Serilog's Log and the Sentry SDK are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The plug-in in the example host, read off the host's log.
    public class PluginTests
    {
        /// <summary>
        /// Console.Out is restored in the finally block even when run throws, so one failing test
        /// does not silence the console for the tests after it.
        /// </summary>
        private static string[] HostLog(IOperationService operations, Action run)
        {
            var console = Console.Out;
            var lines = new StringWriter();
            Console.SetOut(lines);
            try
            {
                PluginContext.Log = new ConsoleLog();
                PluginContext.Operations = operations;
                run();
            }
            finally
            {
                Console.SetOut(console);
            }

            // Splitting on Environment.NewLine also splits a logged exception's text, so each
            // stack frame becomes its own entry; RemoveEmptyEntries drops the blank string after
            // the final newline.
            return lines.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void StartsAndStopsInOrder()
        {
            var log = HostLog(new Host("Hall 1", "Cafe", "D-1"), () => new EntryPoint().Dispose());

            Assert.Equal(
                new[]
                {
                    "Info SailPlay context ready.",
                    "Info View session started.",
                    "Info SailPlay runs: \"iiko-sailplay\" \"10.6.2.2\" \"market\".",
                    "Warn Start project:\"iiko-sailplay\", version:\"10.6.2.2\", env:\"market\"",
                    "Info SailPlay stopped.",
                    "Info SailPlay subscription released.",
                    "Info View session ended.",
                    "Info Plugin stopped.",
                },
                log);
        }

        [Fact]
        public void FailedStartIsLoggedAndStopStillRuns()
        {
            // With null operations the start fails with a NullReferenceException, yet Dispose must
            // still log its stop line.
            var log = HostLog(null, () => new EntryPoint().Dispose());

            Assert.Equal("Error Object reference not set to an instance of an object. System.NullReferenceException: Object reference not set to an instance of an object.", log[0]);
            // Every line between the error and the stop message must be a stack frame of the
            // logged exception.
            Assert.All(log[1..^1], line => Assert.StartsWith("   at ", line));
            Assert.Equal("Info Plugin stopped.", log[^1]);
        }

        [Fact]
        public void IikoSinkWritesEachLevelToItsHostMethod()
        {
            // No host is needed here, since only the sink is exercised; the using block disposes
            // the logger before HostLog restores the console, so all of its output is captured.
            var log = HostLog(null, () =>
            {
                using (var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger())
                {
                    logger.Error(new InvalidOperationException("cause"), "failed {Code}", 7);
                    logger.Error("plain");
                    logger.Information("info");
                    logger.Debug("debug");
                }
            });

            Assert.StartsWith("Error failed 7 System.InvalidOperationException: cause", log[0]);
            // The expected lines fix the sink's mapping: Error without an exception gives
            // Error(message), Information gives Info, and Debug gives Warn.
            Assert.Equal(new[] { "Error plain", "Info info", "Warn debug" }, log[1..]);
        }
    }
}
