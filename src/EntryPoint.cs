/*
 * Starts and stops the plugin inside the POS host. The constructor configures the global Serilog
 * logger, initializes the plugin context and view session, then runs the plugin with the shared
 * subscriptions stack. Dispose undoes this: it stops the plugin, disposes subscriptions newest
 * first, shuts down the view session, then flushes Serilog.
 */
using Plugin.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Microsoft.Extensions.Configuration;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry.Serilog;
using SailPlayPlugin;
using Serilog;
using Serilog.Events;
using Serilog.Sinks.Http;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Handed to Run; as a stack, Dispose releases its items in reverse order of pushing.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            this.subscriptions = new Stack<IDisposable>();

            // A failure skips the remaining startup steps and goes to the host log, since Serilog
            // may not be configured yet; the constructor itself does not throw.
            try
            {
                InitializeComponents();

                ViewSession.Initialize();

                SailPlayPlugin.Plugin.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
                // Warning level passes the Sentry sink's event threshold, so the start is recorded
                // there as an event, not only as a breadcrumb.
                Log.Warning(
                    "Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName,
                    Consts.ReleaseVersion,
                    Consts.ReleaseType);
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            // The logger comes first so Serilog calls later in startup reach the configured sinks
            // instead of the default silent logger.
            InitializeLogger();
            SailPlayPlugin.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            // Every event carries the four release properties and is written to three sinks: the
            // HTTP endpoint, Sentry, and the host log through IikoSink.
            Log.Logger = new LoggerConfiguration().Enrich
                .WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Http(
                    Consts.ElkUrl,
                    queueLimitBytes: null)
                .WriteTo.Sentry(
                    options =>
                    {
                        options.Dsn = Consts.SentryDsn;
                        options.SendDefaultPii = true;
                        options.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                        options.MaxBreadcrumbs = 100;
                        options.Environment = Consts.ReleaseType;
                        options.Release = Consts.ReleaseVersion;
                        // Information and above are kept as breadcrumbs for later events; only
                        // Warning and above are sent as Sentry events.
                        options.MinimumBreadcrumbLevel = LogEventLevel.Information;
                        options.MinimumEventLevel = LogEventLevel.Warning;
                        options.DefaultTags.Add("ProjectName", Consts.ProjectName);
                        options.DefaultTags.Add("SourceName", Consts.SourceName);
                        options.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                        options.DefaultTags.Add("ReleaseType", Consts.ReleaseType);

                        AddIikoTags(options);
                    })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(SentrySerilogOptions options)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            options.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            options.DefaultTags.Add("TerminalName", terminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            options.DefaultTags.Add("RestaurantName", restaurant.Name);
            options.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        /// <summary>
        /// Actions performed before the plugin is ended
        /// </summary>
        public void Dispose()
        {
            // Each teardown step has its own try, so one failing step still lets the following
            // ones run.
            try
            {
                SailPlayPlugin.Plugin.Stop();
            }
            catch (InvalidComObjectException) { } // This skips the call if the plugin POS is no longer available
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Popping until empty disposes each item once, even when an earlier Dispose throws.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException) { } // This skips the call if the plugin POS is no longer available
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Closing comes after the other steps so anything they log through Serilog is still
            // flushed.
            Log.CloseAndFlush();

            // Written to the host log directly because Serilog is closed by now.
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
