/*
 * Tests plugin load and unload through EntryPoint against a recording host log, and checks how the
 * sink added by IikoSink maps Serilog levels onto that log. Each test first calls UseHost, which
 * replaces the static host context with a fresh RecordingLog and the given operations. Because
 * that context is shared, the tests must not run in parallel. The load tests pass a Host that
 * succeeds or throws and compare the recorded lines; the sink test passes no operations and logs
 * only through a logger it builds itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Extensions;
using Resto.Front.Api;
using Serilog;
using Xunit;

// The host context and Serilog's global logger are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    public class PluginTests
    {
        [Fact]
        public void LoadStartsTheModuleAndUnloadStopsAndReleasesIt()
        {
            // A null failure makes the host return "Till 1" and "Cafe on Main", which the start
            // line must quote.
            var log = UseHost(new Host(null));

            var plugin = new EntryPoint();

            Assert.Contains(log.Lines, l => l.StartsWith("Info ") && l.Contains("started")
                && l.Contains("\"Till 1\"") && l.Contains("\"Cafe on Main\""));
            Assert.Contains(log.Lines, l => l.StartsWith("Warn Start project:"));
            Assert.DoesNotContain(log.Lines, l => l.StartsWith("Error"));

            plugin.Dispose();

            var stopped = log.Lines.FindIndex(l => l.StartsWith("Info ") && l.EndsWith(" stopped"));
            var released = log.Lines.FindIndex(l => l.StartsWith("Info ") && l.EndsWith(" released"));
            // Requires the stop line to exist and come before the release line; if either is
            // missing, the index is -1 and the check fails.
            Assert.InRange(stopped, 0, released - 1);
            Assert.Equal("Info Plugin stopped.", log.Lines.Last());
        }

        [Fact]
        public void LoadThatFailsLogsOneErrorAndUnloadStillStops()
        {
            // Only GetHostTerminal throws, so the failure hits the first host call.
            var log = UseHost(new Host(new InvalidOperationException("host API unavailable")));

            var plugin = new EntryPoint();

            // Exactly one line: RecordingLog joins the message and the exception message with " |
            // ", here the same text twice.
            Assert.Equal(new[] { "Error host API unavailable | host API unavailable" }, log.Lines);

            plugin.Dispose();

            Assert.Equal("Info Plugin stopped.", log.Lines.Last());
            Assert.DoesNotContain(log.Lines, l => l.Contains("started") || l.Contains("Start project"));
        }

        [Fact]
        public void SinkMapsLevelsToTheHostLog()
        {
            var log = UseHost(null);
            var boom = new InvalidOperationException("boom");

            using (var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger())
            {
                logger.Error(boom, "failed {Code}", 1);
                logger.Error("failed {Code}", 2);
                logger.Information(boom, "info {Code}", 3);
                logger.Verbose("verbose");
                logger.Debug("debug");
                logger.Warning(boom, "warning");
                logger.Fatal(boom, "fatal");
                logger.Fatal("fatal {Code}", 4);
            }

            // The expected lines show the mapping: Error and Fatal become Error, Information
            // becomes Info, and Verbose, Debug and Warning become Warn. The exception text appears
            // only on Error lines, so "info 3" and "warning" drop boom. The integer {Code} renders
            // unquoted.
            Assert.Equal(new[]
            {
                "Error failed 1 | boom", "Error failed 2", "Info info 3",
                "Warn verbose", "Warn debug", "Warn warning", "Error fatal | boom", "Error fatal 4"
            }, log.Lines);
        }

        private static RecordingLog UseHost(IOperationService operations)
        {
            var log = new RecordingLog();
            PluginContext.Log = log;
            PluginContext.Operations = operations;
            return log;
        }

        /// <summary>
        /// Records each host-log call as its level, message and exception message.
        /// </summary>
        private sealed class RecordingLog : ILog
        {
            /// <summary>
            /// Lines keep the order of the calls, which FindIndex and Last depend on.
            /// </summary>
            public List<string> Lines { get; } = new List<string>();

            public void Info(string message) => Lines.Add("Info " + message);

            public void Warn(string message) => Lines.Add("Warn " + message);

            public void Error(string message) => Lines.Add("Error " + message);

            public void Error(string message, Exception exception) =>
                Lines.Add("Error " + message + " | " + exception.Message);
        }

        /// <summary>
        /// A host with one terminal and restaurant, whose API throws the given failure, if any.
        /// </summary>
        private sealed class Host : IOperationService
        {
            private readonly Exception _failure;

            public Host(Exception failure)
            {
                _failure = failure;
            }

            public Terminal GetHostTerminal() =>
                _failure == null ? new Terminal { Id = Guid.NewGuid(), Name = "Till 1" } : throw _failure;

            public Restaurant GetHostRestaurant() => new Restaurant { Name = "Cafe on Main", DepartmentCode = "D-01" };
        }
    }
}
