using System;
using Plugin.LogEventSinks;
using Serilog;
using Serilog.Configuration;

namespace Plugin.Extensions
{
    /// <summary>
    /// Defines extension methods for a <see cref="LoggerSinkConfiguration"/>
    /// </summary>
    public static class LoggerSinkConfigurationExtensions
    {
        /// <summary>
        /// Adds the IikoSink to the logger pipeline.
        /// </summary>
        /// <param name="loggerConfiguration">
        /// An instance of <see cref="LoggerSinkConfiguration"/> base.
        /// </param>
        /// <param name="formatProvider">
        /// An instance of <see cref="IFormatProvider"/> base.
        /// </param>
        public static LoggerConfiguration IikoSink(
            this LoggerSinkConfiguration loggerConfiguration,
            IFormatProvider formatProvider = null)
        {
            // A null formatProvider leaves rendering to Serilog's default formatting. The returned
            // configuration lets more sinks or CreateLogger be chained.
            return loggerConfiguration.Sink(new LogEventSinks.IikoSink(formatProvider));
        }
    }
}
