using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskClient.Tasks.Export;
using GARVOLIX.TaskClient.WcfOperator;
using GARVOLIX.ViewModels.DownloadArchive;

namespace GARVOLIX.ViewModels.TabCommandControls
{
    /// <summary>
    /// Headline archives
    /// </summary>
    public abstract class ArchiveDowloadedBase
    {
        /// <summary>
        /// Get channel names
        /// </summary>
        /// <param name="channels">Channels</param>
        /// <param name="channelGuids">Guid chennels</param>
        /// <returns>Channel names</returns>
        protected string GetChannelNames(List<clChannel> channels, List<Guid> channelGuids)
        {
            // The result is comma-separated. An unknown guid adds no name but still adds a
            // separator for the next entry, so guids A, unknown and C give "A,,C", while an
            // unknown first guid gives no leading comma.
            string result = string.Empty;
            foreach (Guid channelGuid in channelGuids)
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result += ",";
                }
                clChannel channel = channels.FirstOrDefault(ch => ch.Guid == channelGuid);
                if (channel != null)
                {
                    result += channel.Name;
                }
            }
            return result;
        }

        /// <summary>
        /// Run task
        /// </summary>
        /// <param name="task">Task</param>
        protected void RunAsyncOnOperatorSide(BizTask task)
        {
            // Hands the task to the operator facade without waiting for it.
            OperatorManager.GetOperatorFacade().RunAsyncTask(task);
        }

        /// <summary>
        /// Run in separate tasks
        /// </summary>
        /// <param name="info">info about download archives</param>
        /// <param name="channelsByServer">Guid channels</param>
        protected void RunInSeparateTasks<TMarshal>(DownloadArhiveInfoByFragment info,
             Dictionary<string, List<clChannel>> channelsByServer)
            where TMarshal : MarshalPackInfoFragments, new()
        {
            // Runs on a thread-pool thread, so the caller returns at once. Exceptions thrown there
            // are not observed by the caller.
            System.Threading.Tasks.Task.Factory.StartNew(
                () =>
                    {
                        //фрагмент задачи
                        foreach (var channel in channelsByServer)
                        {
                            //отправим задачу на выполнение
                            // One export task per server, as the event exports start theirs: the
                            // fragments of all the server's channels go in one pack.
                            var packInfo = new TMarshal
                            {
                                PackFragments = info.Fragments,
                                ChannelGuids = channel.Value.Select(ch => ch.Guid).ToList(),
                                ExportArchiveMode = info.Mode,
                                FileName = info.FileName,
                                OutputFormat = info.IsAvi ? "avi" : "rva",
                                CreateNewFileIfExist = true
                            };
                            RunAsyncOnOperatorSide(new ClientExportServerTask(channel.Key, packInfo, info.Path, null));
                        }
                    });
        }
    }
}
