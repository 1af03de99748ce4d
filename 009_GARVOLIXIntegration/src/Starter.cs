/*
 * Starts the integration WCF hosts when the server configuration enables them. The message and
 * service holders are filled first, so texts and services exist before any host accepts calls. TCP
 * and HTTP hosts then start from the same IntegrationServiceHolder, and the system perimeter is
 * loaded last.
 */
using System;
using GARVOLIX.Integration.Holders;
using GARVOLIX.Integration.WCF;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.NodePerimeter;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;
using GARVOLIX.TaskServer.Core.NodePerimeter;
using GARVOLIX.Utils.Logger;
using WcfStarter = GARVOLIX.Task.Core.Wcf.WcfStarter;

namespace GARVOLIX.Integration
{
    public class Starter
    {
        public virtual void Start()
        {         
            MainServerConfigurationSection configuration = GARVOLIX.TaskServer.IoCServiceServer.Instance.Get<IConfigServerImp>().GetCurrentConfiguration();

            // A missing configuration, or both transports disabled, only logs a message and
            // returns; no holder is filled and no host starts.
            if (configuration == null || (!configuration.TcpIntegration.IsEnabled && !configuration.HttpIntegration.IsEnabled))
            {
                LogWrite(Resource.IntegrationServiceDontStarted);
                return;
            }
            try
            {
                MessageRegister.FillMessageHolder();
                WcfRegister.FillWcfServiceHolder();
                if (configuration.TcpIntegration.IsEnabled)
                {
                    WcfStarter.StartHosts(IntegrationServiceHolder.Instance, configuration.TcpIntegration);
                    LogWrite(Resource.IntegrationServiceStartOnTCP);
                }
                if (configuration.HttpIntegration.IsEnabled)
                {
                    WcfStarter.StartHosts(IntegrationServiceHolder.Instance, configuration.HttpIntegration);
                    LogWrite(Resource.IntegrationServiceStartOnHTTP);
                }
                IntegrationSupport.Helpers.IoCServiceHelper.SystemPerimeter.Load(true);
            }
            catch (Exception ex)
            {
                // A failure is logged with its message only and is not rethrown. Hosts started
                // before the failure are not stopped here.
                LogWrite(Resource.IntegrationServiceStartError);
                LogWrite(ex.Message);
            }
        }

        /// <summary>
        /// Each message goes to both the logger and the console.
        /// </summary>
        private void LogWrite(string message)
        {
            Logger.Write(message);
            Console.WriteLine(message);
        }
    }
}
