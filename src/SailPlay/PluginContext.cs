using Resto.Front.Api;

namespace Plugin.SailPlay
{
    /// <summary>
    /// The host terminal and restaurant, read once from the front end when the plugin starts.
    /// </summary>
    public static class PluginContext
    {
        public static ITerminal Terminal { get; private set; }
        public static IRestaurant Restaurant { get; private set; }

        public static void Initialize()
        {
            Terminal = Resto.Front.Api.PluginContext.Operations.GetHostTerminal();
            Restaurant = Resto.Front.Api.PluginContext.Operations.GetHostRestaurant();
        }
    }
}
