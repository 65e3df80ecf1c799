using Resto.Front.Api;

namespace SailPlayPlugin
{
    /// <summary>
    /// What the module takes from the host.
    /// </summary>
    public static class PluginContext
    {
        /// <summary>
        /// The terminal the plugin runs on.
        /// </summary>
        public static Terminal Terminal { get; private set; }

        /// <summary>
        /// The restaurant of that terminal.
        /// </summary>
        public static Restaurant Restaurant { get; private set; }

        /// <summary>
        /// Takes the host terminal and restaurant; the host API must be usable.
        /// </summary>
        public static void Initialize()
        {
            Terminal = Resto.Front.Api.PluginContext.Operations.GetHostTerminal();
            Restaurant = Resto.Front.Api.PluginContext.Operations.GetHostRestaurant();
        }
    }
}
