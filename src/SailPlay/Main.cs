using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.SailPlay
{
    public static class Main
    {
        /// <summary>
        /// Subscriptions pushed onto the stack are disposed by EntryPoint on unload; none is made yet.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType,
            string releaseVersion) =>
            Log.Information(
                "Run {ProjectName} {ReleaseVersion} ({ReleaseType}) on terminal {TerminalName} of {RestaurantName}",
                projectName, releaseVersion, releaseType, PluginContext.Terminal.Name,
                PluginContext.Restaurant.Name);

        public static void Stop() => Log.Information("Stop");
    }
}
