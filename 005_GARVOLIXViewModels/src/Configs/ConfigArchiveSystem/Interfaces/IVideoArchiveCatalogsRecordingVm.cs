/*
 * Contract for a disposable view-model that shows real and detached record folders as
 * ICollectionView views and a default-folder choice, filled by Initialization from archive
 * settings and a folder list, such as the List<IRecordFolderVm> that
 * IVideoArchiveCatalogsVm.Initialization returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces
{
    public interface IVideoArchiveCatalogsRecordingVm : IDisposable
    {
        bool IsLoading { get; set; }
        bool IsEdit { get; }
        ICollectionView RealRecordFolders { get; }
        ICollectionView DetachedRecordFolders { get; }
        IRecordFolderVm DefaultRecordFolderVm { get; set; }
        bool UseDefaultFolder { get; set; }

        void Initialization(clArchiveSettings settings, List<IRecordFolderVm> recordFolders);
        void PerimeterChanged(clDevice device, PerimeterState state);

        event EventHandler OnSelectedDefaultFolder;
        /// <summary>
        /// The isDelete flag tells the implementation whether the folder change is a removal.
        /// </summary>
        void ChangeFolder(IRecordFolderVm recordFolderVm, bool isDelete);
        void OnNodeStateChanged(bool isActive);
        void SetInitValues();
    }
}
