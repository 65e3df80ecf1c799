using System;
using System.Collections.Generic;
using Plugin;
using Serilog;

namespace SailPlayPlugin
{
    /// <summary>
    /// The plugin's module: run on load, stopped on unload.
    /// </summary>
    public static class Plugin
    {
        /// <summary>
        /// Starts the module; what it holds while running goes onto subscriptions, which the caller
        /// releases.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType,
            string releaseVersion)
        {
            subscriptions.Push(new Session());
            Log.Information(
                "{PluginName} started: project {ProjectName}, version {ReleaseVersion}, env {ReleaseType}, terminal {TerminalName}, restaurant {RestaurantName}",
                Consts.PluginName, projectName, releaseVersion, releaseType, PluginContext.Terminal.Name,
                PluginContext.Restaurant.Name);
        }

        /// <summary>
        /// Stops the module.
        /// </summary>
        public static void Stop()
        {
            Log.Information("{PluginName} stopped", Consts.PluginName);
        }

        /// <summary>
        /// The module's run, released by the caller after Stop.
        /// </summary>
        private sealed class Session : IDisposable
        {
            public void Dispose()
            {
                Log.Information("{PluginName} session released", Consts.PluginName);
            }
        }
    }
}
