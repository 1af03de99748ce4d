/*
 * Checks at startup whether the archive's record folders are reachable and returns readable error
 * texts. CheckAppForErrors reads the current archive settings and collects the folder errors; an
 * empty result means no problems were found.
 */
using System.Linq;
using System.Collections.Generic;
using System.Text;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemMaintenance.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemMaintenance
{
    class StartupManager : IStartupManager
    {
        private readonly IArchiveSettingsImp _archiveSettings;

        public StartupManager(IArchiveSettingsImp archiveSettings)
        {
            _archiveSettings = archiveSettings;
        }
        
        public IEnumerable<string> CheckAppForErrors()
        {
            var errors = new List<string>();

            errors.AddRange(GetRecordFoldersAvailabilityErrors(_archiveSettings.Get().RecordFolders));

            return errors;
        }

        /// <summary>
        /// Produces at most one message. There is none when every folder is accessible, which
        /// includes an empty list because All is true for no items. When some folders are
        /// reachable, one message gives the header line followed by each inaccessible path. When
        /// none is reachable, the fixed all-inaccessible text is used. Example: A accessible and B,
        /// C not gives the header, then B and C on separate lines.
        /// </summary>
        private static IEnumerable<string> GetRecordFoldersAvailabilityErrors(List<MarshalRecordFolder> recordFolders)
        {
            var errors = new List<string>();

            if (recordFolders.All(rf => rf.IsAccessible))//все папки доступны
                return errors;

            if (recordFolders.Any(rf => rf.IsAccessible))//доступна хотя бы одна папка
            {
                var errorBuilder = new StringBuilder();
                errorBuilder.AppendLine(TaskServerResources.SomeRecordFoldersNotAccessible);
                foreach (var recordFolder in recordFolders.Where(rf => !rf.IsAccessible))
                {
                    errorBuilder.AppendLine(recordFolder.Path);
                }
                errors.Add(errorBuilder.ToString());
            }
            else//недоступна ни одна из папок
            {
                errors.Add(TaskServerResources.AllRecordFoldersNotAccessible);
            }

            return errors;
        }
    }
}
