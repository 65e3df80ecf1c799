/*
 * Plugin entry point for the iiko front host. The constructor sets up the global Serilog logger,
 * initializes ViewSession and starts the SailPlay plugin with the subscription stack, and sends
 * any startup failure to the host log. Dispose reverses this: it stops the plugin, disposes the
 * subscriptions, shuts down ViewSession and flushes Serilog. Each of the first three steps has its
 * own try, so one failure does not block the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Sentry.Serilog;
using StackTraceMode = Sentry.StackTraceMode;

namespace Plugin
{
    /// <summary>
    /// Точка входа
    /// </summary>
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Handed to SailPlayPlugin.Plugin.Run; Dispose pops it until empty, so items are released
        /// in reverse of the order they were pushed.
        /// </summary>
        private readonly Stack<IDisposable> _subscriptions = new Stack<IDisposable>();

        #region Constructors

        /// <summary>
        /// Точка входа в плагин.
        /// </summary>
        public EntryPoint()
        {
            try
            {
                InitializeComponents();
                ViewSession.Initialize();
                SailPlayPlugin.Plugin.Run(_subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
                // Warning meets the Sentry minimum event level, so startup is sent as a Sentry
                // event and is not only kept as a breadcrumb.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName, Consts.ReleaseVersion, Consts.ReleaseType);
            }
            catch (Exception e)
            {
                // Uses the host log directly because the failure may come before or during Serilog
                // setup; the plugin object is still constructed.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Инициализация компонентов.
        /// </summary>
        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlayPlugin.PluginContext.Initialize();
        }

        /// <summary>
        /// Инициализация логгера.
        /// </summary>
        private static void InitializeLogger()
        {
            // Replaces the global Serilog logger; every event is enriched with four Consts values
            // and written to the HTTP endpoint, to Sentry and to the host sink.
            Log.Logger =
                new LoggerConfiguration()
                    .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                    .Enrich.WithProperty("SourceName", Consts.SourceName)
                    .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                    .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                    .WriteTo.Http(Consts.ElkUrl, queueLimitBytes: null)
                    .WriteTo.Sentry(item =>
                    {
                        item.Dsn = Consts.SentryDsn;
                        item.SendDefaultPii = true;
                        item.StackTraceMode = StackTraceMode.Enhanced;
                        item.MaxBreadcrumbs = 100;
                        item.Environment = Consts.ReleaseType;
                        item.Release = Consts.ReleaseVersion;
                        // Information and above become breadcrumbs (up to 100) and Warning and
                        // above become Sentry events, so an Information line logged before a
                        // Warning is attached to that Warning's event.
                        item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                        item.MinimumEventLevel = LogEventLevel.Warning;
                        item.DefaultTags.Add("ProjectName", Consts.ProjectName);
                        item.DefaultTags.Add("SourceName", Consts.SourceName);
                        item.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                        item.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
                        AddIikoTags(item);
                    })
                    .WriteTo.IikoSink()
                    .CreateLogger();
        }

        /// <summary>
        /// Reads the host terminal's id and name and the restaurant's name and department code, and
        /// adds them as default Sentry tags.
        /// </summary>
        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);

            var resto = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", resto.Name);
            item.DefaultTags.Add("DepartmentCode", resto.DepartmentCode);
        }

        #endregion

        #region Implementation of IFrontPlugin
        /// <inheritdoc />
        public void Dispose()
        {
            try
            {
                // The plugin is stopped before its subscriptions are disposed;
                // InvalidComObjectException is ignored here and in the loop below, and other
                // errors go to the host log.
                SailPlayPlugin.Plugin.Stop();
            }
            catch (InvalidComObjectException)
            {
                // ignored
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Each popped item is disposed in its own try, so one failing disposal does not leave
            // the rest undisposed.
            while (_subscriptions.Any())
            {
                try
                {
                    this._subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                    // ignored
                }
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

            // Flushes the Serilog sinks; the static logger no longer writes after this, so the
            // closing message goes straight to the host log.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
        #endregion
    }
}
