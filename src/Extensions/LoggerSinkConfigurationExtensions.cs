/*
 * Adds an IikoSink method to Serilog's WriteTo, which registers a sink forwarding events to the
 * host log.
 */
using System;
using Plugin.LogEventSinks;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.Extensions
{
    public static class LoggerSinkConfigurationExtensions
    {
        public static LoggerConfiguration IikoSink(
            this LoggerSinkConfiguration loggerConfiguration,
            IFormatProvider formatProvider = null)
        {
            // Verbose with no level switch means the sink filters nothing itself; the logger's own
            // minimum level still applies.
            return loggerConfiguration.Sink(
                new IikoSink(formatProvider),
                LogEventLevel.Verbose, 
                null
                );
        }
    }
}
