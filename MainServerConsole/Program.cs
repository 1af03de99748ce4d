using System;
using System.ServiceProcess;
using System.Threading;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Starters.MainNode;

namespace GARVOLIX.MainServerConsole
{
    /// <summary>
    /// GARVOLIX.MainServerConsole.exe: runs the main server as a console program (the program
    /// ConsoleAppStarter restarts), or, with "/service", as the service "GARVOLIX Operator Server".
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length > 0 && string.Equals(args[0], "/service", StringComparison.OrdinalIgnoreCase))
            {
                ServiceBase.Run(new MainServerService());
                return 0;
            }

            var stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopped.Set();
            };

            ConsoleAppStarter.Start(args);
            stopped.WaitOne();
            Starter.Instance.OnStop();
            return 0;
        }
    }
}
