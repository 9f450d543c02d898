/*
 * Starts the plugin when the host constructs it and tears it down in Dispose. Startup builds a
 * Serilog logger that writes to Sentry and to the host log, initializes the SailPlay context and
 * the view session, then calls Main.Run with the subscription stack that Dispose later empties.
 * Dispose runs in reverse: it stops Main, disposes the subscriptions newest first, shuts down the
 * view session, then flushes Serilog.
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
using Serilog.Events;
using Main = Plugin.SailPlay.Main;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// A stack, so Dispose releases subscriptions in reverse order of registration.
        /// </summary>
        private readonly Stack<IDisposable> _subscriptions;

        public EntryPoint()
        {
            _subscriptions = new Stack<IDisposable>();
            // Any startup failure is logged through the host log, since Serilog may not be set up
            // yet, and the constructor returns normally with whatever had already started.
            try
            {
                InitializeComponents();
                ViewSession.Initialize();
                Main.Run(_subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
                // Written at Warning so it clears Sentry's event threshold and is sent as an
                // event, not only as a breadcrumb.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName, Consts.ReleaseVersion, Consts.ReleaseType);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(options =>
                {
                    options.Dsn = Consts.SentryDsn;
                    options.SendDefaultPii = true;
                    options.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    options.MaxBreadcrumbs = 100;
                    options.Environment = Consts.ReleaseType;
                    options.Release = Consts.ReleaseVersion;
                    // Information and above is kept as breadcrumbs, at most 100, attached to later
                    // events; only Warning and above is sent as a Sentry event.
                    options.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    options.MinimumEventLevel = LogEventLevel.Warning;
                    options.DefaultTags.Add(nameof(Consts.ProjectName), Consts.ProjectName);
                    options.DefaultTags.Add(nameof(Consts.SourceName), Consts.SourceName);
                    options.DefaultTags.Add(nameof(Consts.ReleaseVersion), Consts.ReleaseVersion);
                    options.DefaultTags.Add(nameof(Consts.ReleaseType), Consts.ReleaseType);
                    // Queries the host terminal and restaurant; if that throws, Log.Logger is
                    // never assigned and the constructor's catch logs the error.
                    AddIikoTags(options);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions options)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            options.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            options.DefaultTags.Add("TerminalName", terminal.Name);
            var restaurant = PluginContext.Operations.GetHostRestaurant();
            options.DefaultTags.Add("RestaurantName", restaurant.Name);
            options.DefaultTags.Add(nameof(restaurant.DepartmentCode), restaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                // InvalidComObjectException is ignored without logging; any other exception is
                // logged and teardown continues.
                Main.Stop();
            }
            catch (InvalidComObjectException)
            {
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }

            while (_subscriptions.Any())
            {
                try
                {
                    // Pop runs before Dispose, so a subscription that throws is still removed and
                    // the loop always ends.
                    _subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                }
                catch (Exception ex)
                {
                    PluginContext.Log.Error(ex.Message, ex);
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

            // Flushing comes last so events logged during teardown are delivered; the final
            // message goes straight to the host log because Serilog is closed by then.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
