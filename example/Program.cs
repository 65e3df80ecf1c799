using System;
using Plugin;
using Resto.Front.Api;

namespace Example
{
    /// <summary>
    /// Does the host's part: sets the host context, loads the plugin, unloads it on Enter.
    /// Arguments: terminal name, restaurant name, department code; without them the host has no
    /// operations and the load fails.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            PluginContext.Log = new ConsoleLog();
            if (args.Length >= 3)
            {
                PluginContext.Operations = new Host(
                    new Terminal { Id = Guid.NewGuid(), Name = args[0] },
                    new Restaurant { Name = args[1], DepartmentCode = args[2] });
            }

            var plugin = new EntryPoint();
            Console.ReadLine();
            plugin.Dispose();
        }
    }

    /// <summary>
    /// The host log: prints each line with its level.
    /// </summary>
    internal sealed class ConsoleLog : ILog
    {
        public void Info(string message) => Console.WriteLine("INFO  " + message);

        public void Warn(string message) => Console.WriteLine("WARN  " + message);

        public void Error(string message) => Console.WriteLine("ERROR " + message);

        public void Error(string message, Exception exception) =>
            Console.WriteLine("ERROR " + message + " (" + exception.GetType().Name + ")");
    }

    /// <summary>
    /// The host's terminal and restaurant.
    /// </summary>
    internal sealed class Host : IOperationService
    {
        private readonly Terminal _terminal;
        private readonly Restaurant _restaurant;

        public Host(Terminal terminal, Restaurant restaurant)
        {
            _terminal = terminal;
            _restaurant = restaurant;
        }

        public Terminal GetHostTerminal() => _terminal;

        public Restaurant GetHostRestaurant() => _restaurant;
    }
}
