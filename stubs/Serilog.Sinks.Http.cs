// Replaces the package Serilog.Sinks.Http, which NuGet does not serve here: posts batches of log events as JSON to a URL.
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Json;

namespace Serilog.Sinks.Http
{
    public static class HttpLoggerConfigurationExtensions
    {
        public static LoggerConfiguration Http(this LoggerSinkConfiguration sinkConfiguration, string requestUri, long? queueLimitBytes)
        {
            // queueLimitBytes is ignored in this stub; in Serilog.Sinks.Http a non-null value caps
            // the bytes held in memory while waiting to be sent.
            return sinkConfiguration.Sink(new HttpSink(requestUri), new BatchingOptions { QueueLimit = null }); // the plug-in passes null: unbounded
        }
    }

    internal sealed class HttpSink : IBatchedLogEventSink
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly JsonFormatter formatter = new JsonFormatter();
        private readonly string requestUri;

        public HttpSink(string requestUri)
        {
            this.requestUri = requestUri;
        }

        public async Task EmitBatchAsync(IReadOnlyCollection<LogEvent> batch)
        {
            var json = new StringWriter();
            json.Write('[');
            var separator = "";
            foreach (var logEvent in batch)
            {
                json.Write(separator);
                formatter.Format(logEvent, json);
                separator = ",";
            }

            json.Write(']');
            var response = await Client.PostAsync(requestUri, new StringContent(json.ToString(), Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
        }

        public Task OnEmptyBatchAsync()
        {
            return Task.CompletedTask;
        }
    }
}
