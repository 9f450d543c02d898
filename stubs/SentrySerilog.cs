// Stand-in for Sentry's Serilog integration, which is not served: a small sink on top of the Sentry
// package, which does the sending.
using System;
using Sentry;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }
        public LogEventLevel MinimumEventLevel { get; set; }
    }

    internal sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions _options;
        private readonly IDisposable _sdk;

        public SentrySink(SentrySerilogOptions options)
        {
            _options = options;
            _sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();
            if (logEvent.Level >= _options.MinimumEventLevel)
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception)
                {
                    Message = message,
                    Level = ToSentryLevel(logEvent.Level)
                });
            else if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
                SentrySdk.AddBreadcrumb(message, level: (BreadcrumbLevel)(ToSentryLevel(logEvent.Level) - 1));
        }

        /// <summary>
        /// From Debug up, Sentry's levels are Serilog's one step lower, and a breadcrumb's one lower again.
        /// </summary>
        private static SentryLevel ToSentryLevel(LogEventLevel level) =>
            level == LogEventLevel.Verbose ? SentryLevel.Debug : (SentryLevel)(level - 1);

        /// <summary>
        /// Log.CloseAndFlush disposes the sink: send what is queued, then close the SDK.
        /// </summary>
        public void Dispose()
        {
            SentrySdk.Flush();
            _sdk.Dispose();
        }
    }
}

namespace Serilog
{
    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(
            this LoggerSinkConfiguration loggerConfiguration,
            Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            return loggerConfiguration.Sink(new SentrySink(options));
        }
    }
}
