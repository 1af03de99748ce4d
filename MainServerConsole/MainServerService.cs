using System;
using System.ServiceProcess;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Starters.MainNode;

namespace GARVOLIX.MainServerConsole
{
    /// <summary>
    /// The service host: start and stop hand over to the server's service starter.
    /// </summary>
    public class MainServerService : ServiceBase
    {
        public const string Name = "GARVOLIX Operator Server";

        public MainServerService()
        {
            ServiceName = Name;
            CanStop = true;
        }

        protected override void OnStart(string[] args)
        {
            ServiceAppStarter.Start(args);
        }

        protected override void OnStop()
        {
            Starter.Instance.OnStop();
        }
    }
}
