/*
 * Restarts a Windows service: Execute wraps the stored service name and process id in restart data
 * marked as a service and hands it to the inherited ExecuteProcess.
 */
using GARVOLIX.TaskServer.Core.Restart.Data;

namespace GARVOLIX.TaskServer.Core.Restart.Dispatcher
{
    public class RestartService : RestartProgramBase, IRestartProgram
    {
        public string _serviceName;
        public RestartService(int idProcess, string serviceName) : base(idProcess)
        {
            _serviceName = serviceName;
        }

        public void Execute()
        {            
            RestartData restardata = new RestartData("admin", "admin", true, _serviceName, _idProcess);
            ExecuteProcess(restardata);
        }
    }
}
