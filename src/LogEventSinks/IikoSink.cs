/*
 * Forwards each Serilog event to the host plugin log as its rendered message. Error maps to Error,
 * with the exception when one is attached, Information maps to Info, and every other level maps to
 * Warn.
 */
using System;
using Resto.Front.Api;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.LogEventSinks
{
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage(_formatProvider);

            if (logEvent.Level == LogEventLevel.Error)
            {
                if (logEvent.Exception != null)
                    PluginContext.Log.Error(message, logEvent.Exception);
                else
                    PluginContext.Log.Error(message);
            }
            else switch (logEvent.Level)
            {
                case LogEventLevel.Information:
                    PluginContext.Log.Info(message);
                    break;
                // Fatal lands here, and so do Debug and Verbose if the logger's minimum level
                // admits them; all are written as warnings without their exception.
                default:
                    PluginContext.Log.Warn(message);
                    break;
            }
        }
    }
}
