/*
 * Runs one synchronous synchronization from a source server to a list of destinations. It then
 * shows a single message naming every destination that failed, and shows nothing when all of them
 * succeed.
 */
namespace GARVOLIX.ViewModels.Configs
{
    using GARVOLIX.MarshalObjects.Tasks.Synchronization;
    using GARVOLIX.TaskClient.Tasks;
    using System.Collections.Generic;
    using System.Text;

    public class ServersSynchronizationHelper
    {
        public static void Synchronize(string sourceServerId, List<string> destServerIds)
        {
            var errors = new StringBuilder();
            var results = SynchronizationTask.RunSync(sourceServerId, destServerIds);

            foreach (SynchronizationServerResult result in results.SynchronizationServerResult)
            {
                if (!result.IsSuccess)
                {
                    // Example: failures on servers named A and C build "A, C", which is then
                    // formatted into the error resource.
                    if (errors.Length > 0)
                    {
                        errors.Append(", ");
                    }

                    errors.Append(result.DisplayName);
                }
            }

            if (errors.Length > 0)
            {
                var message = string.Format(Resources.ConfigSyncVm_SynchronizationError, errors);
                MessageBoxTask.RunTask(message, false);
            }
        }
    }
}
