/*
 * Restarts a console program: Execute wraps the stored path and process id in restart data marked
 * as not a service and hands it to the inherited ExecuteProcess.
 */
using GARVOLIX.TaskServer.Core.Restart.Data;

namespace GARVOLIX.TaskServer.Core.Restart.Dispatcher
{
    public class RestartConsole : RestartProgramBase, IRestartProgram
    {
        public string _path;

        public RestartConsole(int idProcess, string path) : base(idProcess)
        {
            _path = path;
        }

        public void Execute()
        {
            RestartData restardata = new RestartData("admin", "admin", false, _path, _idProcess);
            ExecuteProcess(restardata);
        }
    }
}
