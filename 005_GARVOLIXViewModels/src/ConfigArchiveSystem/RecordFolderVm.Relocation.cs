/*
 * Moves the channels selected in any folder of the shared folder list into this folder. It adds
 * each one to this folder's channel list and selection if it is not already there, and removes it
 * from the channel list of the folder it was selected in. CanRelocation enables the command only
 * when there is more than one folder and something is selected.
 */
using System.Linq;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem
{
    public partial class RecordFolderVm
    {
        /// <summary>
        ///     Изменяет места сохранения для выбранных каналов.
        ///     Только канал может храниться в одной папке одновременно.
        /// </summary>
        private void Relocation()
        {
            if (_recordFoldersVms == null)
            {
                return;
            }

            // The match is by reference, so the method does nothing unless this instance is itself
            // in the shared collection.
            var currentRecordFolder = _recordFoldersVms.FirstOrDefault(r => r == this);
            if (currentRecordFolder == null)
            {
                return;
            }

            foreach (var recordFolder in _recordFoldersVms)
            {
                var channelsList = recordFolder.SelectedChannels.ToList();
                foreach (var selectedChannel in channelsList)
                {
                    //Если данный канал уже сохраняется в текущей папке, то его не копируем
                    if (!currentRecordFolder.RecordFolder.Channels.Any(ch => ch.Equals(selectedChannel)))
                    {
                        currentRecordFolder.RecordFolder.SetEdited();
                        currentRecordFolder.RecordFolder.Channels.Add(selectedChannel);
                        currentRecordFolder.SelectedChannels.Add(selectedChannel);
                    }

                    // The source folder's channel list loses the channel, but its SelectedChannels
                    // collection is left as it was.
                    if (currentRecordFolder != recordFolder &&
                        recordFolder.SelectedChannels.Any(ch => ch.Equals(selectedChannel)))
                    {
                        recordFolder.RecordFolder.SetEdited();
                        recordFolder.RecordFolder.Channels.Remove(selectedChannel);
                    }
                }
            }
        }

        /// <summary>
        /// For example, with two folders and three channels selected in either one, the command is
        /// enabled; with a single folder it never is.
        /// </summary>
        private bool CanRelocation()
        {
            return _recordFoldersVms != null && _recordFoldersVms.Count > 1 &&
                   _recordFoldersVms.Any(r => r.SelectedChannels.Count > 0);
        }
    }
}
