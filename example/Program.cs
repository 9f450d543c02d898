using System;
using Resto.Front.Api;

namespace Example
{
    /// <summary>
    /// Plays the front end's part: loads the plugin, keeps it until a line is read, then unloads it.
    /// Arguments: terminal name, restaurant name, department code.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = new Operations(args);
            var plugin = new Plugin.EntryPoint();
            Console.ReadLine();
            plugin.Dispose();
        }

        private sealed class ConsoleLog : ILog
        {
            public void Error(string message) => Console.WriteLine("ERROR " + message);
            public void Error(string message, Exception exception) =>
                Console.WriteLine($"ERROR {message} [{exception.GetType().Name}: {exception.Message}]");
            public void Info(string message) => Console.WriteLine("INFO  " + message);
            public void Warn(string message) => Console.WriteLine("WARN  " + message);
        }

        /// <summary>
        /// The host terminal and restaurant in one, read from the arguments when the plugin asks.
        /// </summary>
        private sealed class Operations : IOperations, ITerminal, IRestaurant
        {
            private readonly string[] _args;

            public Operations(string[] args)
            {
                _args = args;
            }

            public Guid Id { get; } = Guid.NewGuid();
            public string Name => _args[0];
            string IRestaurant.Name => _args[1];
            public string DepartmentCode => _args[2];

            public ITerminal GetHostTerminal() => this;
            public IRestaurant GetHostRestaurant() => this;
        }
    }
}
