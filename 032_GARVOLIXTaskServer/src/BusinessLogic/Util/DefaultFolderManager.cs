/*
 * Creates and registers a default archive record folder on the drive with the most free space,
 * when the node is configured for it and no default folder exists yet. Initialization reads the
 * archive settings and asks the folder browser for free bytes per drive. It rejects the drive if
 * it has fewer whole gigabytes than the configured default size; otherwise it creates a uniquely
 * named directory and saves the settings with the new folder added. Failures are logged and raised
 * as BusinessLogicException.
 */
using System;
using System.IO;
using System.Linq;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ServerBrowserDialog.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Util;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.Util
{
    /// <summary>
    /// Создать архивную директорию по умолчанию
    /// </summary>
    public class DefaultFolderManager : IDefaultFolderManager
    {
        /// <summary>
        /// Both dependencies are resolved from the IoC container when the manager is constructed,
        /// not when Initialization runs.
        /// </summary>
        private readonly IFolderBrowserImp _browserImp = IoCServiceServer.Instance.Get<IFolderBrowserImp>();
        private readonly IArchiveSettingsImp _archiveSettingsImp = IoCServiceServer.Instance.Get<IArchiveSettingsImp>();

        /// <summary>
        /// Создать архивную директорию по умолчанию если ее нету, или же необходимое количество свободного места для папки не соблюдается.
        /// </summary>        
        /// <exception cref="BusinessLogicException"></exception>
        public void Initialization()
        {
            // When the node option is off, nothing is checked or created.
            if (!ServerNodeParameters.Instance.CreateDefaultVideoDirectory)
                return;

            //Проверить, есть ли уже архивные папки
            var archiveSettings = _archiveSettingsImp.Get();
            // An existing default folder means the method leaves settings and disk unchanged.
            if (archiveSettings.DefaultRecordFolder != null)
                return;

            // Keys are drive names and values are free bytes. Max on an empty map throws
            // InvalidOperationException before the try block, so that error is not wrapped. On
            // ties, First picks the earliest drive in enumeration order.
            var freeSpaceOnDrives = _browserImp.GetFreeSpaceOnDrives();

            //Получить диск на котором больше всего свободного места            
            long driveSpace = freeSpaceOnDrives.Max(drive => drive.Value);

            //найдем букву диска по свободному месту (не оптимально, конечно, но сам диск другой информации не хранит)
            string rootDriveName = freeSpaceOnDrives.First(drive => drive.Value == driveSpace).Key;

            //Проверить, хватит ли нам свободного места на найденном диске. 
            long driveSpaceInGB = driveSpace / ServerNodeParameters.Instance.CommonParameters.BytesInGb;
            // Integer division drops the fraction. For example, if BytesInGb were 1,073,741,824,
            // then 150,000,000,000 free bytes gives 139, which fails a configured size of 140.
            if (driveSpaceInGB < ServerNodeParameters.Instance.CommonParameters.VideoDefaultDirectorySpace)
            {
                // The message carries the drive name and the truncated gigabyte count;
                // RaiseException throws, so no folder is created.
                RaiseException(String.Format(TaskServerResources.DefaultFolderManager_ErrorInsufficientlySpace,
                                             rootDriveName, driveSpaceInGB));
                return;
            }

            //Создать архивную папку
            try
            {
                if (archiveSettings.DefaultRecordFolder == null)
                {
                    // MaxSize is in bytes: the configured gigabyte size multiplied by BytesInGb.
                    // The directory is created on disk while this initializer runs, before Save.
                    var defaultRecordFolder = new MarshalRecordFolder(ServerNodeParameters.Instance.CurrentServer)
                                                  {
                                                      IsCreated = true,
                                                      Guid = Guid.NewGuid(),
                                                      MaxSize =
                                                          ServerNodeParameters.Instance.CommonParameters.
                                                          VideoDefaultDirectorySpace *
                                                          ServerNodeParameters.Instance.CommonParameters.BytesInGb,
                                                      Path = CreateDefaultArchiveFolder(rootDriveName),
                                                      IsDefault = true
                                                  };
                    archiveSettings.RecordFolders.Add(defaultRecordFolder);
                }
                // SetSavedOk runs only after Save returns, so a failed save leaves the settings
                // unmarked, and the catch below reports the failure.
                _archiveSettingsImp.Save(archiveSettings);
                archiveSettings.SetSavedOk();
            }
            catch(Exception ex)
            {
                // Covers directory creation and save failures. The message includes the original
                // message and stack trace, and RaiseException throws from inside the catch.
                RaiseException(String.Format(TaskServerResources.DefaultFolderManager_ErrorCreateDirectory,
                    ex.Message, ex.StackTrace));
            }
        }


        /// <summary>
        /// Logs before throwing, so the text is recorded even if a caller swallows the exception.
        /// </summary>
        private void RaiseException(string message)
        {
            Logger.Error(message);
            throw new BusinessLogicException(message);
        }


        /// <summary>
        /// Joins the drive name and the configured directory name. If that path exists, it tries "
        /// (1)", " (2)" and so on, and creates the first one that is missing. Example: if "X" and
        /// "X (1)" exist, then "X (2)" is created and returned.
        /// </summary>
        private string CreateDefaultArchiveFolder(string driveLetter)
        {
            var path = Path.Combine(driveLetter, ServerNodeParameters.Instance.CommonParameters.VideoDefaultNameDirectory);

            if (Directory.Exists(path))
            {
                //поиск папки вида "OsSystem (Номер)
                for (var i = 1; i < Int32.MaxValue; i++)
                {
                    var newPath = String.Concat(path, " (", i, ")");
                    if (!Directory.Exists(newPath))
                    {
                        path = newPath;
                        break;
                    }
                }
            }

            Directory.CreateDirectory(path);

            return path;
        }
    }
}
