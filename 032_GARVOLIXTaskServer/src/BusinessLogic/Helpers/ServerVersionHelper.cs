using System.Reflection;

namespace GARVOLIX.TaskServer.BusinessLogic.Helpers
{
    public class ServerVersionHelper
    {
        public static string GetVersion()
        {
            // This is the version of the assembly holding this helper, not of the calling
            // process's entry assembly.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
