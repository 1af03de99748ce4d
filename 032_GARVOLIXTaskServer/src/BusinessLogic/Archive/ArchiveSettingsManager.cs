using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive
{
	/// <summary>
	/// Предоставляет базовый доступ к ArchiveSettingsImp.
	/// </summary>
	internal class ArchiveSettingsManager : IArchiveSettingsManager
	{
		#region Fields
		/// <summary>
		/// Имплементация архива
		/// </summary>
		private readonly IArchiveSettingsImp _archiveSettingsImp;
		/// <summary>
		/// Перимент
		/// </summary>
		private readonly ISystemPerimeter _systemPerimeter;
		/// <summary>
		/// Лог
		/// </summary>
		private readonly ISystemLogFacade _systemLogFacade;
		/// <summary>
		/// Папка
		/// </summary>
	    private readonly IRecordFolderFacade _recordFolderFacade;
		#endregion

        #region Constructors
        /// <summary>
        /// Создает экземпляр данного класса.
        /// </summary>
        /// <param name="archiveSettingsImp">Имплементация настроек архива.</param>
        /// <param name="systemPerimeter">Действующие устройства системы</param>
	    /// <param name="systemLogFacade">Фасад работы с журналом сообщений сервера</param>
        /// <param name="recordFolderFacade">Фасад папок записи.</param>
        public ArchiveSettingsManager(IArchiveSettingsImp archiveSettingsImp, ISystemPerimeter systemPerimeter, ISystemLogFacade systemLogFacade, IRecordFolderFacade recordFolderFacade)
		{
		    _archiveSettingsImp = archiveSettingsImp;
			_systemPerimeter = systemPerimeter;
			_systemLogFacade = systemLogFacade;
			_recordFolderFacade = recordFolderFacade;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Добавляет обработчики событий для текущего класса.
		/// </summary>
		public void AddManagerHandlers()
		{
		}


        /// <summary>
        /// Проверяет, что все каталоги для архива доступны.
        /// </summary>
        /// <returns>Результат проверки.</returns>
        public bool AreAllRecordFoldersAvailable()
        {            
            // For a settings object with no record folders, All returns true.
            return _archiveSettingsImp.Get().RecordFolders.All(rf => rf.IsAccessible);
        }

        /// <summary>
        /// Обрабатывает каталоги архива к которым нет доступа.
        /// </summary>
        public void ProcessRecordFoldersAvailabilityErrors()
        {
            // The same settings object is passed to the re-creation step and checked afterwards,
            // so folders marked accessible there count as available below.
            var settings = _archiveSettingsImp.Get();
            TryRecreateInaccessibleFolders(settings);

            //проверяем, что есть доступные папки.
            if (!settings.RecordFolders.Any(rf => rf.IsAccessible))
            {
                Logger.Error(Resource.ArchiveSettingsManager_ThereNoArchiveFoldersAvailable);

                _systemLogFacade.AddLogRecord(DateTime.Now, SystemLogEventTypes.ArchiveErrorNoAccessibleRecordFolders, ContextDataHelper.GetClientLogin(), null,
                    null, null);
            }
        }

        /// <summary>
        /// Пытается заново создать недоступные каталоги архива.
        /// </summary>
        /// <param name="settings">Настройки, в которых нужно проверить и пересоздать каталоги.</param>
        private static void TryRecreateInaccessibleFolders(MarshalArchiveSettings settings)
        {
            // Only folders marked inaccessible are touched; CreateDirectory does nothing for a
            // path that already exists, so such a folder is simply marked accessible again.
            foreach (var folder in settings.RecordFolders.Where(x => !x.IsAccessible))
            {
                try
                {
                    Directory.CreateDirectory(folder.Path);
                    // The flag changes only in this in-memory settings object; nothing here saves
                    // it back.
                    folder.IsAccessible = true;
                    Logger.Error(Resource.ArchiveSettingsManager_DirectoryUnavailable, folder.Path);
                }
                catch (Exception ex)
                {
                    // A failure is logged per folder and the loop continues, so one bad path does
                    // not stop the others from being re-created.
                    Logger.Error(Resource.ArchiveSettingsManager_AttemptCreateAnewFailed, folder.Path, ex.Message);
                }
            }
        }
		#endregion
	}
}
