using System;
using System.Collections.Generic;
using System.Reflection;
using Plugin;
using Plugin.Extensions;
using Resto.Front.Api;
using Serilog;
using Serilog.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts with an empty log and a
    /// fresh host.
    /// </summary>
    public class EntryPointTests
    {
        private readonly RecordingLog _log = new RecordingLog();

        public EntryPointTests()
        {
            PluginContext.Log = _log;
            PluginContext.Operations = new Host();
        }

        [Fact]
        public void LoadRunsMainAndWarnsOfTheStartThenUnloadStops()
        {
            var plugin = new EntryPoint();

            // Serilog renders string arguments in quotes, so the terminal and restaurant names
            // appear as "Bar 2" and "Cafe Central".
            Assert.Contains(_log.Lines, l => l.StartsWith("Info: Run") && l.Contains("\"Bar 2\"")
                && l.Contains("\"Cafe Central\""));
            Assert.Contains(_log.Lines, l => l.StartsWith("Warn: Start project:"));

            plugin.Dispose();

            // Checking the last line shows that nothing is logged after the stop message.
            Assert.Equal("Info: Plugin stopped.", _log.Lines[_log.Lines.Count - 1]);
        }

        [Fact]
        public void FailingStartIsLoggedAndThePluginStillUnloads()
        {
            // GetHostTerminal throws, so the start fails; the test checks that the error is logged
            // and that Dispose still works.
            PluginContext.Operations = new Host { Failing = true };

            var plugin = new EntryPoint();
            plugin.Dispose();

            Assert.Contains("Error: no terminal (no terminal)", _log.Lines);
            Assert.Equal("Info: Plugin stopped.", _log.Lines[_log.Lines.Count - 1]);
        }

        [Fact]
        public void DisposeLogsAFailingSubscriptionAndDisposesTheRestLastFirst()
        {
            var plugin = new EntryPoint();
            // This reads the private field by name, so renaming _subscriptions in EntryPoint
            // breaks the test.
            var subscriptions = (Stack<IDisposable>)typeof(EntryPoint)
                .GetField("_subscriptions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugin);
            var disposed = new List<string>();
            subscriptions.Push(new Subscription(() => disposed.Add("first")));
            subscriptions.Push(new Subscription(() => throw new InvalidOperationException("broken")));
            subscriptions.Push(new Subscription(() => disposed.Add("last")));

            plugin.Dispose();

            // A stack pops in reverse order, so "last" is disposed before "first". The throwing
            // subscription in between does not stop "first" from being disposed.
            Assert.Equal(new[] { "last", "first" }, disposed);
            Assert.Contains("Error: broken (broken)", _log.Lines);
        }

        [Fact]
        public void IikoSinkMapsLevelsToTheTerminalLog()
        {
            // The assertions come after the using block, once the logger has been disposed.
            using (var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger())
            {
                logger.Error(new InvalidOperationException("cause"), "failed");
                logger.Error("error");
                logger.Information("info");
                foreach (var level in new[] { LogEventLevel.Verbose, LogEventLevel.Debug, LogEventLevel.Warning,
                    LogEventLevel.Fatal })
                    logger.Write(level, "{Level}", level);
            }

            // Levels with no matching ILog method (Verbose, Debug, Warning and Fatal) all map to
            // Warn. An exception is passed on and shows as "(cause)".
            Assert.Equal(new[] { "Error: failed (cause)", "Error: error", "Info: info", "Warn: Verbose",
                "Warn: Debug", "Warn: Warning", "Warn: Fatal" }, _log.Lines);
        }

        private sealed class RecordingLog : ILog
        {
            public List<string> Lines { get; } = new List<string>();

            public void Error(string message) => Lines.Add("Error: " + message);
            public void Error(string message, Exception exception) =>
                Lines.Add($"Error: {message} ({exception.Message})");
            public void Info(string message) => Lines.Add("Info: " + message);
            public void Warn(string message) => Lines.Add("Warn: " + message);
        }

        /// <summary>
        /// One object plays both terminal and restaurant. The explicit IRestaurant.Name gives the
        /// restaurant a different name from the terminal.
        /// </summary>
        private sealed class Host : IOperations, ITerminal, IRestaurant
        {
            public bool Failing { get; set; }
            public Guid Id { get; } = Guid.NewGuid();
            public string Name => "Bar 2";
            string IRestaurant.Name => "Cafe Central";
            public string DepartmentCode => "D-17";

            public ITerminal GetHostTerminal() =>
                Failing ? throw new InvalidOperationException("no terminal") : this;
            public IRestaurant GetHostRestaurant() => this;
        }

        private sealed class Subscription : IDisposable
        {
            private readonly Action _dispose;

            public Subscription(Action dispose)
            {
                _dispose = dispose;
            }

            public void Dispose() => _dispose();
        }
    }
}
