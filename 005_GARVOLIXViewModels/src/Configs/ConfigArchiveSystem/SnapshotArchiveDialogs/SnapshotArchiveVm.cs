/*
 * Edits the folder where snapshots are stored and shows the free and total space of its drive.
 * Initialization must be called first: it keeps the archive settings used to reject record folders
 * and loads the current folder from ClientParameters. Browse raises OnFolderBrowserDialogShow so
 * the host can show the folder dialog, then checks the chosen path and takes it. Apply writes the
 * folder back to ClientParameters and is enabled only while it differs from the stored one.
 * CheckedFolderForSnapshot is a separate static helper that keeps asking for a folder until the
 * user cancels or picks one that is not a CD-ROM root.
 */
using System;
using System.Linq;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.FileSystemBrowser.Local;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.SnapshotArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.FileBrowserDialog.Local;
using System.Windows;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.SnapshotArchiveDialogs
{
  public class SnapshotArchiveVm : ViewModelBase, ISnapshotArchiveVm
  {
    private clArchiveSettings _archiveSettings;
    private string _snapshotDirectory;
    private long _availableSpace;
    private long _totalAvailableSpace;
    private DelegateCommand _applyCommand;
    private DelegateCommand _browseCommand;

    private void InitializationData()
    {
      SnapshotDirectory = ClientParameters.SnapShotFolder;
      // Long division by ClientParameters.BytesInGb rounds down, so free space of 2.5 times that
      // value shows as 2.
      AvailableSpace = (clFolder.GetFreeSpaceOnDrive(SnapshotDirectory))/ClientParameters.BytesInGb;
      TotalAvailableSpace = (clFolder.GetTotalSpaceOnDrive(SnapshotDirectory)) / ClientParameters.BytesInGb;
    }

    private bool CanApplyInternal()
    {
      // string.Equals compares ordinally and case-sensitively, so a path that differs only in
      // letter case counts as a change and enables Apply.
      return !string.Equals(SnapshotDirectory, ClientParameters.SnapShotFolder);
    }

    public bool CanApply
    {
      get { return CanApplyInternal(); }
    }
    
    private void ApplyInternal()
    {
      ClientParameters.SetSnapShotFolder(SnapshotDirectory);
    }

    public void Apply()
    {
      ApplyInternal();
    }

    private void BrowseInternal()
    {
      var viewModel = IoCServiceViewModels.Instance.Get<IFolderBrowserDialogLocalWindowVm>();
      IFolderBrowserDialogLocalControlVm vm = viewModel.FolderBrowserDialogControlVm;
      

      // The dialog is initialized before the event is raised, and SelectedPath is read as soon as
      // the event returns, so the path used is whatever the dialog holds at that point.
      vm.Initialization();
      if (OnFolderBrowserDialogShow != null)
      {
        OnFolderBrowserDialogShow(this, new FolderBrowserDialogEventArgs(viewModel));
      }

      if (!string.IsNullOrEmpty(vm.SelectedPath))
      {
        // A rejected path leaves the directory and the space figures unchanged.
        if (!ValidateFolderForSnapshot(vm.SelectedPath)) return;

        SnapshotDirectory = vm.SelectedPath;
        AvailableSpace = (clFolder.GetFreeSpaceOnDrive(vm.SelectedPath)) / ClientParameters.BytesInGb;
        TotalAvailableSpace = (clFolder.GetTotalSpaceOnDrive(vm.SelectedPath)) / ClientParameters.BytesInGb;
      }
    }

    private bool ValidateFolderForSnapshot(string selectedPath)
    {
      if (!clFolder.IsDirectoryWritable(selectedPath))
      {
        MessageBoxTask.RunTask(Resources.NotEnoughPrivileges);
        return false;
      }

      // Relies on Initialization having set _archiveSettings; the path comparison is exact and
      // case-sensitive.
      if (_archiveSettings.RecordFolders.Any(x => x.Path.Equals(selectedPath)))
      {
        MessageBoxTask.RunTask(Resources.ArchiveFolderSameAsSnapshotDirectory);
        return false;
      }
      return true;
    }

    public static bool CheckedFolderForSnapshot(out string selectedPath)
    {
      selectedPath = String.Empty;
      bool result = false;
      bool stop = false;
      var drives = System.IO.DriveInfo.GetDrives();
      while (!stop)
      {
        var folderBrowserFormResult = FolderBrowserTask.RunTask();
        selectedPath = folderBrowserFormResult.SelectedPath;
        var path = selectedPath;
        if (folderBrowserFormResult.DialogResultForm == DialogResultForm.Ok)
        {
          // Only a path equal to the root name of a CD-ROM drive, from the list taken once before
          // the loop, is refused; any other OK result ends the loop with true.
          result = !drives.Any(dr => dr.Name.Equals(path) && dr.DriveType == System.IO.DriveType.CDRom);
          stop = result;

        }
        else
        {
          // Cancel ends the loop with false, and selectedPath still holds what the dialog
          // returned.
          stop = true;
        }

        if (folderBrowserFormResult.DialogResultForm == DialogResultForm.Ok && !result)
        {
          System.Windows.MessageBox.Show(System.Windows.Application.Current.MainWindow,
                                                Resources.BaseLayoutController_NotSelectCD_driveForRecording,
                                               Resources.BaseLayoutController_Attention,
                                               MessageBoxButton.OK);
        }
      }
      
   
      return result;
    }

    public string SnapshotDirectory
    {
      get { return _snapshotDirectory; }
      set
      {
        _snapshotDirectory = value;
        RaisePropertyChanged(() => SnapshotDirectory);
      }
    }

    public long AvailableSpace
    {
      get { return _availableSpace; }
      set
      {
        _availableSpace = value;
        RaisePropertyChanged(() => AvailableSpace);
      }
    }

    public long TotalAvailableSpace
    {
      get { return _totalAvailableSpace; }
      set
      {
        _totalAvailableSpace = value;
        RaisePropertyChanged(() => TotalAvailableSpace);
      }
    }

    public DelegateCommand ApplyCommand
    {
      get
      {
        return _applyCommand ?? (_applyCommand = new DelegateCommand(ApplyInternal, CanApplyInternal));
      }
    }

    public DelegateCommand BrowseCommand
    {
      get
      {
        return _browseCommand ?? (_browseCommand = new DelegateCommand(BrowseInternal));
      }
    }

    public void Initialization(clArchiveSettings settings)
    {
      _archiveSettings = settings;
      InitializationData();
    }

    public event EventHandler<FolderBrowserDialogEventArgs> OnFolderBrowserDialogShow;
  }
}
